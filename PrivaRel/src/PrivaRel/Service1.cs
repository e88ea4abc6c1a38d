using System;
using System.ComponentModel;
using System.ServiceProcess;
using OBMENOWebLoginService;

namespace PrivaRel
{
   /// <summary>
   ///  Windows service that starts and stops the web login service
   /// </summary>
   public class Service1 : ServiceBase
    {
      private IContainer components;
      /// <summary>
      /// Initializes a new instance of the Service1 class.
      /// </summary>
      public Service1()        {
            InitializeComponent();
        }
      /// <summary>
      /// Start the Agent Service. If any exceptions, logs will be capture in trace log file
      /// </summary>
      protected override void OnStart(string[] args)
        {
         try
         {
            Helper.LogTrace("OBMENO Web Client Agent is starting..");
            OBMENOWebLoginService.serverConfig.startService();
         }
         catch (Exception eStartService)
         {
            Helper.LogTrace("OnStart:" + eStartService.Message);
         }
      }
      /// <summary>
      /// Stop the Service. If any exceptions, logs will be capture in trace log file.
      /// </summary>
      protected override void OnStop()
        {
            try
            {
                Helper.LogTrace("OBMENO Web Client Agent is going to stop..");
                OBMENOWebLoginService.serverConfig.stopService();
            }
            catch (Exception eStopService)
            {
                Helper.LogTrace("OnStop:" + eStopService.Message);
            }
        }
      /// <summary>
      /// Clean up any resources.
      /// </summary>
      protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
      private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
