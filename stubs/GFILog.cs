// Stand-in for the logging library (GFILoggingUtils): formatted lines appended to <logName>.log
// beside the running program.
using System;
using System.IO;

namespace GFILoggingUtils
{
    public static class GFILog
    {
        private static string logPath;
        private static string module;

        public static void InitializeLogging(string logName, string moduleName)
        {
            logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logName + ".log");
            module = moduleName;
        }

        public static void LogInfo(string format, params object[] args)
        {
            if (null != logPath)
                File.AppendAllText(logPath, string.Format("{0:s} [{1}] {2}{3}", DateTime.Now, module, string.Format(format, args), Environment.NewLine));
        }
    }
}
