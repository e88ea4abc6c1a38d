using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

namespace SSLEnabler
{
    class Program
    {
        // Default service port
        static string servicePort = "60229";

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(String section, String key, String def, StringBuilder retVal, int size, String filePath);

        static IList<string> GetAllFirefoxProfilesPath(string firefoxConfigPath)
        {

            IList<string> firefoxProfilesFolderList = new List<string>();

            string firefoxConfigProfilesConfigFile = firefoxConfigPath + @"profiles.ini";

            if (File.Exists(firefoxConfigProfilesConfigFile))
            {
                for (int i = 0; i < 100; i++)
                {
                    string profileIsRelative = ReadIniValue(@firefoxConfigProfilesConfigFile, "Profile" + i, "IsRelative");

                    if (profileIsRelative.Equals("1"))
                    {
                        firefoxProfilesFolderList.Add(firefoxConfigPath + ReadIniValue(@firefoxConfigProfilesConfigFile, "Profile" + i, "Path"));
                    }
                    else if (profileIsRelative.Equals("0"))
                    {
                        firefoxProfilesFolderList.Add(ReadIniValue(@firefoxConfigProfilesConfigFile, "Profile" + i, "Path"));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                //Create Default
                if (!Directory.Exists(firefoxConfigPath))
                {
                    Directory.CreateDirectory(firefoxConfigPath);
                }

                string profilesConfigIni = "[General]#StartWithLastProfile=1# #[Profile0]#Name=default#IsRelative=1#Path=Profiles/OBMENOWebClientAgent.default";

                // Create Profile config File 
                File.Create(firefoxConfigProfilesConfigFile).Close();
                var lines = profilesConfigIni.Split('#');
                File.WriteAllLines(firefoxConfigProfilesConfigFile, lines);


                string certOverrideFileContent = "localhost:" + servicePort + "\tOID.2.16.840.1.101.3.4.2.1\tA9:56:0A:FA:FF:1C:7B:DE:D1:5D:4C:57:46:10:DF:77:AE:33:D4:5B:41:E1:81:A2:BF:93:6A:69:7F:20:2C:16\tU\tAAAAAAAAAAAAAAAQAAAAFhSI1LnKTg2STV7O2Eivsa8wFDESMBAGA1UEAxMJbG9j  YWxob3N0";

                string defaultProfileFolder = firefoxConfigPath + @"Profiles\OBMENOWebClientAgent.default";
                string certOverrideFile = firefoxConfigPath + @"Profiles\OBMENOWebClientAgent.default\cert_override.txt";

                if (!Directory.Exists(defaultProfileFolder))
                {
                    Directory.CreateDirectory(defaultProfileFolder);
                }

                File.WriteAllText(certOverrideFile, certOverrideFileContent);
            }

            return firefoxProfilesFolderList;
        }

        private static string ReadIniValue(String path, String section, string key)
        {
            StringBuilder tmp = new StringBuilder(500);

            GetPrivateProfileString(section, key, "", tmp, 500, path);

            return tmp.ToString();
        }

        /// <summary>
        /// This method will configure localhost:60229 into CERTIFICATE EXCEPTION Servers
        /// </summary>
        /// <returns></returns>
        public static bool ConfigureFirefoxExceptionServer()
        {
            string firefoxConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Mozilla\Firefox\";
            Console.WriteLine(firefoxConfigPath);

            #region Firefox

            string certOverideFileName = @"cert_override.txt";

            #region Add Certificate Exception to Mozilla Firefox Profile(s) 

            string content = "localhost:" + servicePort + "\tOID.2.16.840.1.101.3.4.2.1\tA3:A6:74:86:F7:E4:D4:54:88:20:F3:9C:56:43:AF:81:AE:20:1C:6E:4D:A8:A0:82:4D:27:87:B7:38:D7:6D:E6\tU\tAAAAAAAAAAAAAAAQAAAAFjOAhBGc0L+eTRQCq3XHYccwFDESMBAGA1UEAwwJbG9jYWxob3N0";

            IList<string> firefoxProfilesFolders = GetAllFirefoxProfilesPath(firefoxConfigPath);

            if (firefoxProfilesFolders == null || firefoxProfilesFolders.Count == 0)
            {
                Console.WriteLine("Mozilla profiles not detected");
                return false;
            }

            bool configResult = false;

            string[] lines = null;
            foreach (string firefoxProfileFolder in firefoxProfilesFolders)
            {
                bool dataExists = false;
                string certOverideFilePath = firefoxProfileFolder + @"\" + certOverideFileName;

                if (File.Exists(certOverideFilePath))
                {
                    try
                    {
                        lines = File.ReadAllLines(certOverideFilePath);

                        lines = lines.Where(p => !String.IsNullOrWhiteSpace(p)).ToArray();

                        string[] finalLines = null;
                        if (lines == null || lines.Count() == 0)
                        {
                            finalLines = new string[] { content };
                            dataExists = false;
                        }
                        else
                        {
                            finalLines = new string[lines.Length + 1];
                            Array.Copy(lines, finalLines, lines.Length);
                            for (int i = 0; i < lines.Length; i++)
                            {
                                if (lines[i].Contains(content))
                                {
                                    dataExists = true;
                                    break;
                                }
                                else
                                {
                                    dataExists = false;
                                }
                            }
                            if (!dataExists)
                            {
                                finalLines[finalLines.Length - 1] = content;
                            }
                        }

                        finalLines = finalLines.Where(p => !String.IsNullOrWhiteSpace(p)).ToArray();

                        if (finalLines.Count() > 0)
                        {
                            File.WriteAllLines(certOverideFilePath, finalLines);
                        }

                        configResult = true;


                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Add https://localhost:" + servicePort + "/ into Firefox Exception Server Certificates: Failed");
                        configResult = false;
                        break;
                    }
                }
                else
                {
                    File.WriteAllText(certOverideFilePath, content);
                }
            }

            if (configResult)
            {
                Console.WriteLine("Add https://localhost:" + servicePort + "/ into Firefox Exception Server Certificates: Success");
            }

            return configResult;

            #endregion

            #endregion
        }

        static void Main(string[] args)
        {
            try
            {
                ConfigureFirefoxExceptionServer();
            }
            catch(Exception)
            {
                string errorMsg = "Firefox Exception not applied";
                Console.WriteLine(errorMsg);
                UtilCol.Helper.LogTrace(errorMsg);
            }

            EnableHTTPS();
        }

        static bool IsBusy(int port)
        {
            TcpListener t = new TcpListener(port);
            t.Stop();
            IPGlobalProperties ipGlobalProp = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipendPts = ipGlobalProp.GetActiveTcpListeners();

            if (ipendPts == null || ipendPts.Length == 0)
                return false;

            for (int i = 0; i < ipendPts.Length; i++)
            {
                if (ipendPts[i].Port == port)
                    return true;
            }

            return false;
        }

        static bool IsPortAvailable(int port)
        {
            bool active = true;
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpConnections = properties.GetActiveTcpConnections();

            foreach (TcpConnectionInformation c in tcpConnections)
            {

                if (c.LocalEndPoint.Port == port)
                {
                    if (c.State == TcpState.TimeWait)
                        break;

                    active = false;
                    break;
                }
            }

            return active;
        }

        static void EnableHTTPS()
        {
            Console.WriteLine("Enable HTTPS: Begin");
            String result = "";

            result = Execute(String.Format("netsh http delete sslcert ipport=0.0.0.0:{0}", servicePort), 0);
            Console.WriteLine(result);
            UtilCol.Helper.LogTrace(result);

            result = Execute(String.Format("netsh http delete urlacl url=https://+:{0}/", servicePort), 0);
            Console.WriteLine(result);
            UtilCol.Helper.LogTrace(result);

            result = Execute(String.Format("netsh http add urlacl url=https://+:{0}/ user=Everyone", servicePort), 0);
            Console.WriteLine(result);
            UtilCol.Helper.LogTrace(result);

            string executingDLLPath = Assembly.GetExecutingAssembly().Location;
            string executingDLLDirectoryPath = Path.GetDirectoryName(executingDLLPath);

            UtilCol.Helper.LogTrace(result);

            String P12File = Path.Combine(executingDLLDirectoryPath, Https_CertName);

            UtilCol.Helper.LogTrace(P12File);

            result = Execute(String.Format("certutil -f -p {0} -importpfx \"{1}\"", Https_CertPassword, P12File), 0);
            Console.WriteLine(result);
            UtilCol.Helper.LogTrace(result);

            result = Execute("netsh http add sslcert ipport=0.0.0.0:" + servicePort + " certhash=8BDFC5479F87E88ADE4BDCB5982A9A13BC8BA979 appid={" + System.Guid.NewGuid() + "}", 0);
            Console.WriteLine(result);
            UtilCol.Helper.LogTrace(result);

            Console.WriteLine("Enable HTTPS: End");
            Console.WriteLine("Closing Console Window .........");
            Thread.Sleep(1000);
        }

        static string Https_CertName = "MTSHTTPSCertificate.pfx";
        static string Https_CertPassword = "PFX_PASSWORD_PLACEHOLDER";
        static string Https_CertHash = "\u200E\u200E8BDFC5479F87E88ADE4BDCB5982A9A13BC8BA979";

        /// <summary>
        /// Executes a shell command synchronously.
        /// </summary>
        /// <param name="command">string command</param>
        /// <returns>string, as output of the command.</returns>
        private static string Execute(string command, int seconds)
        {
            command = command.Replace("?", "");
            string output = ""; //the output text
            if (command != null && !command.Equals(""))
            {
                Process process = new Process(); //the process

                //build process command
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "cmd.exe";
                startInfo.Arguments = "/C " + command;

                //set options
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;

                startInfo.Verb = "runas";

                process.StartInfo = startInfo;

                try
                {
                    if (process.Start())
                    {
                        //return cmd output                    
                        if (seconds == 0) { //wait until process is completed
                            process.WaitForExit();
                        }
                        else
                        { //wait only for the given time...
                            process.WaitForExit(seconds);
                        }

                        output = process.StandardOutput.ReadToEnd();
                    }
                }
                catch (Exception) { output = null; }
                finally { if (process != null) { process.Close(); } }
            }

            return output; //terminated or completed process
        }
    }
}
