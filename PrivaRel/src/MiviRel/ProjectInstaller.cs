using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace MiviRel
{
   // Provides the project installer for the OBMENO_Web_Login_Agent_Service

   [RunInstaller(true)]
   public class ProjectInstaller : Installer
    {
      private System.ComponentModel.IContainer components;
      //Service Configuration
      private ServiceProcessInstaller serviceProcessInstaller1;
      private System.ServiceProcess.ServiceInstaller OBMENOWebAgentServiceInstaller;
        public ProjectInstaller()        {
            InitializeComponent();
        }
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Initializes the OBMENO_Web_Login_Agent_Service, and sets other settings required for continous running.
      /// </summary>

      private void InitializeComponent()
      {
         this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
         this.OBMENOWebAgentServiceInstaller = new System.ServiceProcess.ServiceInstaller();

         // 
         // serviceProcessInstaller1
         // 
         this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
         this.serviceProcessInstaller1.Password = null;
         this.serviceProcessInstaller1.Username = null;
         // 
         // OBMENOWebAgentServiceInstaller
         // 
         this.OBMENOWebAgentServiceInstaller.DelayedAutoStart = true;
         this.OBMENOWebAgentServiceInstaller.DisplayName = "OBMENO Web Login Agent Service";
         this.OBMENOWebAgentServiceInstaller.ServiceName = "OBMENOWebAgentService";
         this.OBMENOWebAgentServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 

            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.OBMENOWebAgentServiceInstaller});

        }

    }

}
