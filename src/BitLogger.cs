/*
 * Writes timestamped, levelled text lines to log files, one appended line per call. Instance
 * loggers filter entries against their own threshold and write to their own file. The static
 * LogError path writes every call to a fixed file in the startup folder, and is also where
 * Initialize reports a failed delete. Each write opens, appends and closes the file, and any
 * failure while writing is swallowed, so the entry is lost silently.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

namespace melsadex.personal
{
    public class BitLogger
    {
        /// <summary>
        /// Shared by all instances and read only by the instance field initializer below, so
        /// setting Location changes the default file of loggers constructed afterwards, not of
        /// existing ones or of LogError.
        /// </summary>
        private static string _location = Application.StartupPath;
        #region logging levels

        /// <summary>
        /// File name used by the static LogError path, always placed under Application.StartupPath
        /// rather than Location.
        /// </summary>
        private static string _logCritical = "BitMonitor.log";
        /// <summary>
        /// Lower numbers are more severe, and an entry is written when its number is at most the
        /// logger's threshold. LOG_DEBUG is 11 and LOG_ALL is 10, so a logger set to LOG_ALL still
        /// skips debug entries.
        /// </summary>
        public enum LogLevels
        {
            [Description("DEBUG")]
            LOG_DEBUG = 11,
            [Description("ALL")]
            LOG_ALL = 10,
            [Description("PLUGIN INFO")]
            LOG_PLUGIN = 4,
            [Description("INFO")]
            LOG_INFO = 3,
            [Description("WARNING")]
            LOG_WARNING = 2,
            [Description("ERROR")]
            LOG_ERROR = 1,
            /// <summary>
            /// The most severe level, so a critical entry is written at every level.
            /// </summary>
            [Description("CRITICAL")]
            LOG_CRITICAL = 0
        };
        #endregion

        private LogLevels _logLevel = LogLevels.LOG_WARNING;
        private string _logFileName = _location + @"\BitMonitor.log";

        /// <summary>
        /// Only this constructor deletes an existing file at the default path, so each run starts a
        /// fresh log; the other constructors append to whatever is already there.
        /// </summary>
        public BitLogger()
        {
            Initialize();
        }

        public BitLogger(string logFileName)
        {
            _logFileName = logFileName;
        }

        public BitLogger(string logFileName, LogLevels level):this(logFileName)
        {
            _logLevel = level;
        }
        /// <summary>
        /// Matches enum member names case-insensitively, e.g. "log_info" gives LOG_INFO, while
        /// description text such as "INFO" or any unknown name falls back to LOG_WARNING; a null
        /// name throws.
        /// </summary>
        public static LogLevels GetLogLevels(string name)
        {
            if (name.ToUpper() == "LOG_CRITICAL")
                return LogLevels.LOG_CRITICAL;
            if (name.ToUpper() == "LOG_ERROR")
                return LogLevels.LOG_ERROR;
            if (name.ToUpper() == "LOG_WARNING")
                return LogLevels.LOG_WARNING;
            if (name.ToUpper() == "LOG_INFO")
                return LogLevels.LOG_INFO;
            if (name.ToUpper() == "LOG_PLUGIN")
                return LogLevels.LOG_PLUGIN;
            if (name.ToUpper() == "LOG_DEBUG")
                return LogLevels.LOG_DEBUG;
            if (name.ToUpper() == "LOG_ALL")
                return LogLevels.LOG_ALL;

            return LogLevels.LOG_WARNING;
        }
        public static string GetDescription(Enum value)
        {
            // The value must be a named member: for a number with no member, ToString yields
            // digits, GetField finds no field and fi is null.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
        public static void LogCriticalError(string logMessage, Exception e, string logClass, string logMethod)
        {
            // Unlike the instance overload, this always includes the inner exception and stack
            // trace; e must not be null.
            string exceptionMessage = string.Format("Exception message: {0}\nInnerException: {1}\nStackTrace: {2}\n", e.Message, e.InnerException, e.StackTrace);
            LogCriticalError(logMessage + "\n" + exceptionMessage, logClass, logMethod);
        }
        public static void LogError(string message)
        {
            try {
                DateTime t = DateTime.Now;
                string logLocation = Application.StartupPath + @"\" + _logCritical;
                string logTime = t.ToShortDateString() + " " + t.ToShortTimeString();
                string logMessage = string.Format("[{2}] [{0}]: {1}", GetDescription(LogLevels.LOG_ERROR), message, logTime);
                StreamWriter sw = new StreamWriter(logLocation, true);
                sw.WriteLine(logMessage);
                sw.Close();
            }
            catch(Exception) {
               
            }
        }

        public static void LogCriticalError(string logMessage, string logClass, string logMethod)
        {
            string message = string.Format("{0}.{1}(): {2}", logClass, logMethod, logMessage);
            LogError(message);
        }
        public void Initialize()
        {
            if (File.Exists(_logFileName))
            {
                try
                {
                    File.Delete(_logFileName);
                }
                catch (Exception e)
                {
                    LogCriticalError("Error accessing/deleting log file", e, "BitLogger", "Initialize");
                }
            }
        }

        public void LogMessage(LogLevels level, string logMessage, Exception e, string logClass, string logMethod)
        {
            string exceptionMessage = "";
            // Only LOG_ALL and LOG_DEBUG get the full detail, and any more severe level gets just
            // the message. e must not be null, as it is read outside the try block.
            if (level >= LogLevels.LOG_ALL)
            {
                exceptionMessage = string.Format("Exception message: {0}\nInnerException: {1}\nStackTrace: {2}\n", e.Message, e.InnerException, e.StackTrace);
            }
            else
            {
                exceptionMessage = string.Format("Exception message: {0}\n", e.Message);
            }
            LogMessage(level, logMessage + "\n" + exceptionMessage, logClass, logMethod);
        }
        public void LogMessage(LogLevels level, string logMessage, string logClass, string logMethod)
        {
            try
            {
                // Entries above the threshold are dropped here, before the file is touched.
                if (level <= _logLevel)
                {
                    DateTime t = DateTime.Now;
                    string logTime = t.ToShortDateString() + " " + t.ToShortTimeString();
                    string message = string.Format("[{4}] [{0}]: {1}.{2}(): {3}", GetDescription(level), logClass, logMethod, logMessage, logTime);
                    StreamWriter sw = new StreamWriter(_logFileName, true);
                    sw.WriteLine(message);
                    sw.Close();
                }
            }
            catch (Exception)
            {

            }
        }
        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }
        public LogLevels LogLevel
        {
            get
            {
                return _logLevel;
            }
            set
            {
                _logLevel = value;
            }
        }
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
    }
}
