// Stand-in for HP.Vision.Utils.Logging, the maker's logger, and its LogTypes.Enumerations: only the members CommonBL uses.
using System;
using System.IO;

namespace HP.Vision.Utils.Logging
{
    /// <summary>
    /// Severity digit of a return code.
    /// </summary>
    public enum LogSeverity
    {
        Test = 3,
        Normal = 4,
        Debug = 5,
        Warn = 7,
        Error = 8
    }

    public class LogItem
    {
        public string LogMessage { get; set; } = string.Empty;

        /// <summary>
        /// The full 9-digit return code, as text.
        /// </summary>
        public string ReturnCode { get; set; } = string.Empty;
    }

    public class LoggerEventSvc
    {
    }

    public interface ILogger
    {
        void SetLogFileName(string fileName);
        string GetLogFileName();
        void SetLogSeverity(int severity);
        LogSeverity SystemSeverityLevel();
        int ConvertSeverityAndRtnCodeToFullReturnCode(LogSeverity severity, long code);
        int GetSeverityFromReturnCode(int returnCode);
        LogItem Error(long code, string message, int reserved = 0);
        LogItem Warn(long code, string message, int reserved = 0);
        LogItem Normal(long code, string message, int reserved = 0);
        LogItem Test1(long code, string message, int reserved = 0);
        LogItem Dbg1(long code, string message, int reserved = 0);
        LogItem Dbg2(long code, string message, int reserved = 0);
        LogItem Dbg3(long code, string message, int reserved = 0);
    }

    /// <summary>
    /// Appends one line a message to its log file. A return code is the severity digit,
    /// then the component code, then the 6-digit code: SCCNNNNNN.
    /// </summary>
    public class LoggerEngine : ILogger
    {
        private static readonly object fileLock = new object();
        private readonly string component;
        private readonly int componentCode;
        private string logFileName;
        private int logSeverity;

        public LoggerEngine(string componentName, string logFileName, int componentCode)
        {
            component = componentName;
            this.logFileName = logFileName;
            this.componentCode = componentCode;
        }

        public void SetLogFileName(string fileName)
        {
            logFileName = fileName;
        }

        public string GetLogFileName()
        {
            return logFileName;
        }

        public void SetLogSeverity(int severity)
        {
            logSeverity = severity;
        }

        public LogSeverity SystemSeverityLevel()
        {
            return (LogSeverity)logSeverity;
        }

        public int ConvertSeverityAndRtnCodeToFullReturnCode(LogSeverity severity, long code)
        {
            return (int)((int)severity * 100000000L + componentCode + code);
        }

        public int GetSeverityFromReturnCode(int returnCode)
        {
            return returnCode / 100000000;
        }

        public LogItem Error(long code, string message, int reserved = 0) { return Write(LogSeverity.Error, code, message); }
        public LogItem Warn(long code, string message, int reserved = 0) { return Write(LogSeverity.Warn, code, message); }
        public LogItem Normal(long code, string message, int reserved = 0) { return Write(LogSeverity.Normal, code, message); }
        public LogItem Test1(long code, string message, int reserved = 0) { return Write(LogSeverity.Test, code, message); }
        public LogItem Dbg1(long code, string message, int reserved = 0) { return Write(LogSeverity.Debug, code, message); }
        public LogItem Dbg2(long code, string message, int reserved = 0) { return Write(LogSeverity.Debug, code, message); }
        public LogItem Dbg3(long code, string message, int reserved = 0) { return Write(LogSeverity.Debug, code, message); }

        private LogItem Write(LogSeverity severity, long code, string message)
        {
            var item = new LogItem
            {
                LogMessage = message,
                ReturnCode = ConvertSeverityAndRtnCodeToFullReturnCode(severity, code).ToString()
            };
            lock (fileLock)
            {
                File.AppendAllText(logFileName, string.Format("{0:o} {1} {2} {3} {4}{5}",
                    DateTime.UtcNow, component, severity, item.ReturnCode, message, Environment.NewLine));
            }
            return item;
        }
    }
}

namespace LogTypes.Enumerations
{
    public enum LogTypes : uint
    {
        LOGALWAYS = 0
    }

    /// <summary>
    /// Severity digits of return codes, one digit each.
    /// </summary>
    public enum Severity
    {
        SEVERITY_LOGALWAYS = 0,
        SEVERITY_TOOLSTATUS = 1,
        SEVERITY_TOOLPASS = 2,
        SEVERITY_TOOLINFO = 3,
        SEVERITY_TOOLSKIP = 4,
        SEVERITY_TOOLTRACE = 5,
        SEVERITY_TOOLVERBOSE = 6,
        SEVERITY_TOOLWARN = 7,
        SEVERITY_ERROR = 8
    }
}
