using System;
using System.IO;

namespace IxneNia.CommonUtility
{
    public static class WLog
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Appends a line to the day's log file in the folder of the LogPath setting.
        /// </summary>
        public static void WriteLog(string message, string source)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationManager.AppSettings["LogPath"];
            lock (locker)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"), DateTime.Now.ToString("HH:mm:ss") + " [" + source + "] " + message + Environment.NewLine);
            }
        }
    }
}
