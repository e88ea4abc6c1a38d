using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Security.Tests
{
   /// <summary>
   /// Runs the built SSLEnabler.exe as the README does: through stubs/run, with MONO_IOMAP=all, in a new HOME.
   /// </summary>
   public class SSLEnablerTests : IDisposable
   {
      private const string LocalhostLine = "localhost:60229\t";
      private readonly string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

      public void Dispose()
      {
         Directory.Delete(home, true);
      }

      private string RunSSLEnabler()
      {
         string directory = AppDomain.CurrentDomain.BaseDirectory;
         while (!File.Exists(Path.Combine(directory, "stubs", "run")))
         {
            directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
         }

         ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(directory, "stubs", "run"),
            "mono \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SSLEnabler.exe") + "\"");
         startInfo.UseShellExecute = false;
         startInfo.RedirectStandardOutput = true;
         startInfo.WorkingDirectory = home;
         startInfo.EnvironmentVariables["HOME"] = home;
         startInfo.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
         startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";

         using (Process process = Process.Start(startInfo))
         {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
         }
      }

      private string FirefoxFolder(string name)
      {
         return Directory.CreateDirectory(Path.Combine(home, ".config", "Mozilla", "Firefox", name)).FullName;
      }

      [Fact]
      public void AddsTheExceptionOnceToEveryListedProfile()
      {
         string otherSite = "example.org:443\tOID.2.16.840.1.101.3.4.2.1\tAA:BB\tU\tAAAA";
         string relativeOverrides = Path.Combine(FirefoxFolder("Profiles/one.default"), "cert_override.txt");
         File.WriteAllText(relativeOverrides, otherSite + "\n");
         string absoluteFolder = Directory.CreateDirectory(Path.Combine(home, "elsewhere", "two.default")).FullName;
         File.WriteAllLines(Path.Combine(FirefoxFolder(""), "profiles.ini"), new[] {
            "[General]", "StartWithLastProfile=1", "",
            "[Profile0]", "Name=one", "IsRelative=1", "Path=Profiles/one.default", "",
            "[Profile1]", "Name=two", "IsRelative=0", "Path=" + absoluteFolder });

         Assert.Contains("Firefox Exception Server Certificates: Success", RunSSLEnabler());
         RunSSLEnabler();

         string[] relativeLines = File.ReadAllLines(relativeOverrides);
         Assert.Contains(otherSite, relativeLines);
         Assert.Single(relativeLines, line => line.StartsWith(LocalhostLine));
         Assert.Single(File.ReadAllLines(Path.Combine(absoluteFolder, "cert_override.txt")), line => line.StartsWith(LocalhostLine));
      }

      [Fact]
      public void CreatesADefaultProfileWhenFirefoxHasNone()
      {
         string output = RunSSLEnabler();

         Assert.Contains("Mozilla profiles not detected", output);
         Assert.True(File.Exists(Path.Combine(FirefoxFolder(""), "profiles.ini")));
         string overrides = Path.Combine(FirefoxFolder("Profiles/OBMENOWebClientAgent.default"), "cert_override.txt");
         Assert.StartsWith(LocalhostLine, File.ReadAllText(overrides));
      }

      [Fact]
      public void EnablesHttpsAndRedoesItOnTheNextRun()
      {
         string thumbprint = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MTSHTTPSCertificate.pfx"), "PFX_PASSWORD_PLACEHOLDER").Thumbprint;

         string first = RunSSLEnabler();
         Assert.Contains("Added urlacl url=https://+:60229/", first);
         Assert.Contains(thumbprint, first);
         Assert.Contains("Imported ", first);
         Assert.Contains("Added sslcert ipport=0.0.0.0:60229", first);

         string second = RunSSLEnabler();
         Assert.Contains("Deleted sslcert ipport=0.0.0.0:60229", second);
         Assert.Contains("Deleted urlacl url=https://+:60229/", second);
      }
   }
}
