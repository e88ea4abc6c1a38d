using System;
using System.IO;
using System.Runtime.CompilerServices;
namespace PrivaRel
{
   internal class Helper
   {
      public static bool allowLogging = false;
      private static long logMaxSize = 20971520L;
      /// <summary>
      /// The function to create a directory if the directory does not already exist
      /// </summary>
      /// <param name="dirPath">Path of the directory to be created</param>
      private static void createLogDirectory(string dirPath)
      {
         if (!Directory.Exists(dirPath))
            {
               Directory.CreateDirectory(dirPath);
            }
         }


         private static string DirPath = null;
         public static string LogFileName = null;

         static Helper()
         {
            try
            {
               if (string.IsNullOrWhiteSpace(Helper.DirPath))
               {
                  if (Environment.Is64BitOperatingSystem)
                     Helper.DirPath = "C:\\Program Files (x86)\\OBMENO\\OBMENO Login Service\\Logs";
                  else
                     Helper.DirPath = "C:\\Program Files\\OBMENO\\OBMENO Login Service\\Logs";

               }
               Helper.createLogDirectory(Helper.DirPath);
               Helper.LogFileName = Helper.DirPath + "\\OBMENOWebClientLog.txt";
               if (!File.Exists(Helper.LogFileName))
                     File.Create(Helper.LogFileName).Close();

               Helper.allowLogging = true;
            }
            catch
            {
            }
         }

         public static void LogTrace(string LogMessage)
         {
            try
            {
               if (!Helper.allowLogging)
                  return;
               Helper.LimitLogSize();
               using (StreamWriter streamWriter = new StreamWriter(Helper.LogFileName, true))
               {
                  streamWriter.Write(DateTime.Now.ToString() + " ");
                  streamWriter.Write(LogMessage.Replace("\r\n",""));
                  streamWriter.Write(Environment.NewLine);
                  streamWriter.Flush();
                  streamWriter.Close();
               }
            }
            catch (Exception)
            {
            }
         }

         private static void LimitLogSize()
         {
            FileInfo fileInfo = new FileInfo(Helper.LogFileName);
            if (fileInfo.Length <= Helper.logMaxSize)
               return;
               fileInfo.Delete();
               File.Create(Helper.LogFileName).Close();
            }
         }
   }
