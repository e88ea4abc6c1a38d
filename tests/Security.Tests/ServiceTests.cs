using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using MiviRel;
using PrivaRel;
using Xunit;

namespace Security.Tests
{
   public class ServiceTests
   {
      /// <summary>
      /// Calls the service's OnStart and OnStop as the service host does.
      /// </summary>
      private class HostedService : Service1
      {
         public void StartService()
         {
            OnStart(new string[0]);
         }

         public void StopService()
         {
            OnStop();
         }
      }

      private static bool Connects()
      {
         using (TcpClient client = new TcpClient())
         {
            try
            {
               client.Connect(IPAddress.Loopback, 60229);
               return true;
            }
            catch (SocketException)
            {
               return false;
            }
         }
      }

      private static string LogWrittenBy(Action action)
      {
         long before = new FileInfo(Helper.LogFileName).Length;
         action();
         return File.ReadAllText(Helper.LogFileName).Substring((int) before);
      }

      [Fact]
      public void ServiceListensOnItsPortUntilStoppedAndLogsBoth()
      {
         HostedService service = new HostedService();
         bool connectedWhileRunning = false;

         string log = LogWrittenBy(() =>
         {
            service.StartService();
            connectedWhileRunning = Connects();
            service.StopService();
         });

         Assert.True(connectedWhileRunning);
         Assert.False(Connects());
         Assert.Contains("OBMENO Web Client Agent is starting..", log);
         Assert.Contains("OBMENO Web Client Agent is going to stop..", log);
      }

      [Fact]
      public void StartOnATakenPortLogsTheError()
      {
         TcpListener taken = new TcpListener(IPAddress.Any, 60229);
         taken.Start();
         HostedService service = new HostedService();
         try
         {
            string log = LogWrittenBy(service.StartService);

            Assert.Contains(" OnStart:", log);
         }
         finally
         {
            service.StopService();
            taken.Stop();
         }
      }

      [Fact]
      public void InstallerSetsUpTheAgentServiceAsLocalSystemWithDelayedAutomaticStart()
      {
         ProjectInstaller installer = new ProjectInstaller();

         ServiceInstaller service = installer.Installers.OfType<ServiceInstaller>().Single();
         Assert.Equal("OBMENOWebAgentService", service.ServiceName);
         Assert.Equal(ServiceStartMode.Automatic, service.StartType);
         Assert.True(service.DelayedAutoStart);
         Assert.Equal(ServiceAccount.LocalSystem, installer.Installers.OfType<ServiceProcessInstaller>().Single().Account);
      }
   }
}
