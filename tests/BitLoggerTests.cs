/*
 * Checks the logger's level filter, the layout of each entry, how much exception detail it writes,
 * what each constructor does to an existing file, the static critical-error helper and
 * case-insensitive level names. Most tests bind a logger to a fresh temp file and read its lines
 * back. Two tests work on the shared startup log instead.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace melsadex.personal.Tests
{
    // The default constructor, LogCriticalError and the main window all use BitMonitor.log in the
    // startup folder, so the tests run one at a time.
    public class BitLoggerTests
    {
        /// <summary>
        /// Application.StartupPath is the folder of the executable that started the process, so
        /// this is the test host's folder, not the project's.
        /// </summary>
        static readonly string StartupLog = Path.Combine(Application.StartupPath, "BitMonitor.log");

        /// <summary>
        /// GetTempFileName creates an empty file, so the lines read back are only those the
        /// callback wrote. Deleting the file afterwards keeps tests from seeing each other's
        /// entries.
        /// </summary>
        static string[] LogLines(BitLogger.LogLevels level, Action<BitLogger> log)
        {
            string file = Path.GetTempFileName();
            log(new BitLogger(file, level));
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        /// <summary>
        /// The exception is really thrown and caught so that its StackTrace is filled in; an
        /// exception that is only constructed has a null StackTrace.
        /// </summary>
        static Exception Thrown()
        {
            try { throw new InvalidOperationException("boom"); }
            catch (Exception e) { return e; }
        }

        [Fact]
        public void WritesEntriesAtOrBelowItsLevel()
        {
            // With the logger at WARNING, the WARNING and ERROR entries are written and the INFO
            // entry is dropped.
            string[] lines = LogLines(BitLogger.LogLevels.LOG_WARNING, logger =>
            {
                logger.LogMessage(BitLogger.LogLevels.LOG_WARNING, "message", "Class", "Method");
                logger.LogMessage(BitLogger.LogLevels.LOG_INFO, "skipped", "Class", "Method");
                logger.LogMessage(BitLogger.LogLevels.LOG_ERROR, "failed", "Class", "Method");
            });

            Assert.Equal(2, lines.Length);
            // Entry layout: a bracketed timestamp, the level name without its LOG_ prefix, then
            // Class.Method(): and the message.
            Assert.Matches(@"^\[.+\] \[WARNING\]: Class\.Method\(\): message$", lines[0]);
            Assert.Matches(@"^\[.+\] \[ERROR\]: Class\.Method\(\): failed$", lines[1]);
        }

        [Fact]
        public void CriticalLevelSkipsErrors()
        {
            // At CRITICAL even ERROR entries are dropped. Assert.Single below fails unless exactly
            // one line was written.
            string[] lines = LogLines(BitLogger.LogLevels.LOG_CRITICAL, logger =>
            {
                logger.LogMessage(BitLogger.LogLevels.LOG_CRITICAL, "down", "Class", "Method");
                logger.LogMessage(BitLogger.LogLevels.LOG_ERROR, "skipped", "Class", "Method");
            });

            Assert.Matches(@"^\[.+\] \[CRITICAL\]: Class\.Method\(\): down$", Assert.Single(lines));
        }

        [Fact]
        public void StackTraceOnlyAtAllAndDebug()
        {
            // Joined with newlines because an entry with an exception spans several lines. Both
            // loggers run at DEBUG, so only the entry's own level differs between the two calls.
            string all = string.Join("\n", LogLines(BitLogger.LogLevels.LOG_DEBUG, logger =>
                logger.LogMessage(BitLogger.LogLevels.LOG_ALL, "all", Thrown(), "Class", "Method")));
            string info = string.Join("\n", LogLines(BitLogger.LogLevels.LOG_DEBUG, logger =>
                logger.LogMessage(BitLogger.LogLevels.LOG_INFO, "info", Thrown(), "Class", "Method")));

            Assert.Contains("Exception message: boom", all);
            Assert.Contains("StackTrace:", all);
            Assert.Contains("Exception message: boom", info);
            Assert.DoesNotContain("StackTrace", info);
        }

        [Fact]
        public void DefaultConstructorDeletesOldLogWhileFileNameConstructorAppends()
        {
            // The old content written here must vanish: the default constructor is expected to
            // delete an existing BitMonitor.log.
            File.WriteAllText(StartupLog, "old\n");
            new BitLogger();
            Assert.False(File.Exists(StartupLog));

            string[] lines = LogLines(BitLogger.LogLevels.LOG_WARNING, logger =>
            {
                // Written after the logger is built. The logger must append rather than truncate,
                // leaving "old" as the first of two lines.
                File.WriteAllText(logger.LogFileName, "old\n");
                logger.LogMessage(BitLogger.LogLevels.LOG_WARNING, "new", "Class", "Method");
            });
            Assert.Equal(2, lines.Length);
            Assert.Equal("old", lines[0]);
        }

        [Fact]
        public void LogCriticalErrorWritesTimedErrorEntry()
        {
            // Removed first so that Single sees only this call's entry. The entry is expected at
            // ERROR level despite the method's name.
            File.Delete(StartupLog);
            BitLogger.LogCriticalError("message", "Class", "Method");

            Assert.Matches(@"^\[.+\] \[ERROR\]: Class\.Method\(\): message$", Assert.Single(File.ReadAllLines(StartupLog)));
            File.Delete(StartupLog);
        }

        [Fact]
        public void GetLogLevelsIgnoresCase()
        {
            Assert.Equal(BitLogger.LogLevels.LOG_INFO, BitLogger.GetLogLevels("log_info"));
            Assert.Equal(BitLogger.LogLevels.LOG_CRITICAL, BitLogger.GetLogLevels("Log_Critical"));
            // A name that matches no level falls back to LOG_WARNING.
            Assert.Equal(BitLogger.LogLevels.LOG_WARNING, BitLogger.GetLogLevels("verbose"));
        }
    }
}
