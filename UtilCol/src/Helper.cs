/*
 * Writes timestamped single-line messages to two append-only files: one for general traces, and
 * one for internal traces that are shortened by default. The static constructor picks both
 * directories by OS bitness, creates them and both files, and only then sets allowLogging. If
 * anything there throws, the exception is swallowed and allowLogging is not set, so later log
 * calls write nothing. Before each write, the target file is emptied once it exceeds the size cap.
 */
using System;
using System.IO;

namespace UtilCol
{
    public class Helper
    {
        #region Fields
        public static bool allowLogging = false;
        /// <summary>
        /// 20971520 bytes is 20 × 1024 × 1024, the length above which LimitLogSize empties a file.
        /// </summary>
        private static long logMaxSize = 20971520;
        private static string DirPath = null;
        private static string DirPath2 = null;
        public static string LogFileName = null;
        public static string LogFileName2 = null;

        #endregion

        #region Constructors

        static Helper()
        {
            try
            {

                if (String.IsNullOrWhiteSpace(DirPath))
                {

                    if (Environment.Is64BitOperatingSystem)
                    {
                        DirPath = @"C:\Program Files (x86)\MTS\OBMENO Web Login Service\Logs";
                    }
                    else
                    {
                        DirPath = @"C:\Program Files\OBMENO\OBMENO Web Login Service\Logs";
                    }
                }

                if (String.IsNullOrWhiteSpace(DirPath2))
                {
                    if (Environment.Is64BitOperatingSystem)
                    {
                        DirPath2 = @"C:\Program Files (x86)\MTS\OBMENO Web Login Service";
                    }
                    else
                    {
                        DirPath2 = @"C:\Program Files\OBMENO\OBMENO Web Login Service";
                    }
                }

                createLogDirectory(DirPath);
                createLogDirectory(DirPath2);

                LogFileName = DirPath + @"\MTSWebClientLog.txt";
                LogFileName2 = DirPath2 + @"\MTSWebClient.Dat";

                if (!File.Exists(LogFileName))
                {
                    // File.Create returns an open stream; closing it at once releases the handle
                    // so the later StreamWriter can open the file.
                    File.Create(LogFileName).Close();
                }

                if (!File.Exists(LogFileName2))
                {
                    File.Create(LogFileName2).Close();
                }

                // This is set last, so logging turns on only when every directory and file step
                // above succeeded.
                allowLogging = true;
            }
            catch
            {
            }
        }

        #endregion

        private static void createLogDirectory(String dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }

        public static void LogTrace(String LogMessage)
        {
            try
            {
                if (allowLogging)
                {
                    LimitLogSize(1);
                    using (StreamWriter sw = new StreamWriter(LogFileName, true))
                    {
                        sw.Write(DateTime.Now.ToString() + " ");
                        // Only CRLF pairs are removed, keeping each entry on one line; a lone \r
                        // or \n still passes through.
                        sw.Write(LogMessage.Replace("\r\n", ""));
                        sw.Write(Environment.NewLine);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception) { }
        }
        public static void LogTraceInternal(String LogMessage, bool hide = true)
        {
            try
            {
                // With hide true, a 25-character message keeps only its first 10 characters; a
                // null message throws here and is swallowed.
                if (hide && LogMessage.Length > 10)
                {
                    LogMessage = LogMessage.Substring(0, 10);
                }

                if (allowLogging)
                {
                    LimitLogSize(2);
                    using (StreamWriter sw = new StreamWriter(LogFileName2, true))
                    {
                        sw.Write(DateTime.Now.ToString() + " ");
                        sw.Write(LogMessage.Replace("\r\n", ""));
                        sw.Write(Environment.NewLine);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception) { }
        }

        private static void LimitLogSize(int fileNum = 1)
        {
            // A fileNum of 1 selects LogFileName; any other value selects LogFileName2.
            string filePath = fileNum == 1 ? LogFileName : LogFileName2;
            FileInfo fi = new FileInfo(filePath);
            // The check runs before the append, so a file can end up one message over the cap;
            // when it fires, the whole history is deleted.
            if (fi.Length > logMaxSize)
            {
                fi.Delete();
                File.Create(filePath).Close();
            }
        }
    }
}
