/*
 * Writes trace, info, error and gift-card messages to dated text files. The trace, info and error
 * methods share one lock. Inside it, each call rebuilds the global log4net root logger through
 * ConfigureWithFile: all root appenders are removed and one size-rolling file appender is
 * attached, with its file name and layout chosen for that call. They then write through a logger
 * named by the newline string. Trace and info entries are written only when their GenericHandler
 * flags are set, while LogError has no such check. Gift-card messages skip log4net and are
 * appended straight to a file under the same lock.
 */
using System;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web.UI.WebControls;

namespace PelbeTo.Utility
{
    public static class ErrorLogging
    {
        /// <summary>
        /// Serializes every writer, because each log4net call swaps the shared root appender;
        /// without the lock one thread could redirect another's entry into the wrong file.
        /// </summary>
        private static readonly object LogLock = new object();

        public static void LogTrace(string trace)
        {
            if (GenericHandler.IsTraceEnabled)
            {
                lock (LogLock)
                {
                    // Reconfiguring before each write sends the entry to today's trace file with
                    // the debug layout, whichever file the previous call used.
                    ConfigureWithFile("TransactionTraceLog", Level.Debug);
                    ILog log = LogManager.GetLogger(Environment.NewLine);
                    log.Debug(trace);
                }
            }
        }

        public static void GiftCardOfferLog(string message)
        {
            // The name is the fixed prefix, an underscore and the local date as day, month and
            // year digits, so each new day starts a new file.
            var logName = string.Format("{0}_{1}.log", "GiftCardOfferLog", DateTime.Now.ToString("ddMMyyyy"));

            var file = System.IO.Path.Combine(ConfigurationManager.AppSettings["GiftCardOfferLog"], logName);

            var sb = new System.Text.StringBuilder();
            sb.AppendLine("----------------------------------------");
            sb.AppendLine(System.DateTime.Now.ToString());
            sb.AppendLine(message);

            lock (LogLock)
            {
                // Appending creates the file if it is missing; disposing the writer releases the
                // handle before the lock is released.
                using (StreamWriter writer = new StreamWriter(file, true))
                {
                    writer.Write(sb.ToString());
                    writer.Flush();
                }
            }
        }

        public static void LogInfo(string infoToLog)
        {
            if (GenericHandler.IsTransactionInfoLogEnabled)
            {
                lock (LogLock)
                {
                    ConfigureWithFile("TransactionLog", Level.Info);
                    ILog log = LogManager.GetLogger(Environment.NewLine);
                    log.Info(infoToLog);
                }
            }
        }

        public static void LogError(Exception ex)
        {
            lock (LogLock)
            {
                ConfigureWithFile("TransactionErrorLog", Level.Error);
                // Passing true asks for file and line information; the line and column come back
                // as zero when no debug symbols are available.
                StackTrace trace = new StackTrace(ex, true);
                // Frame zero is the innermost frame recorded in the exception's own trace,
                // normally the method where it was thrown.
                StackFrame frame = trace.GetFrame(0);
                var method = frame.GetMethod();
                string methodName = method.Name;
                Type declaringType = method.DeclaringType;
                int line = frame.GetFileLineNumber();
                int col = frame.GetFileColumnNumber();
                string stackTrace = ex.StackTrace != null ? ex.StackTrace : "Null";
                ILog log = LogManager.GetLogger(Environment.NewLine);
                string innerException = ex.InnerException != null ? ex.InnerException.Message : "Null";
                // Each label is padded with spaces to line up the resource pointer and value in
                // one column, and the full exception text is added at the end.
                log.Error(
                    "#Exception name:" + new string(' ', 49) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) +  ex.GetType().Name +
                    Environment.NewLine + "#Message:" + new string(' ', 59) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + ex.Message +
                    Environment.NewLine + "#Inner Exception:" + new string(' ', 50) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + innerException +
                    Environment.NewLine + "#Stack Trace:" + new string(' ', 50) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + stackTrace +
                    Environment.NewLine + "#Exception in class:" + new string(' ', 46) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + declaringType +
                    Environment.NewLine + "#Exception in function: " + new string(' ', 41) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + methodName +
                    Environment.NewLine + "#Exception at line number and column number: " + new string(' ', 6) + GenericHandler.GetResourceValue(DatawireReturnMessage.Pointer) + "Ln" + line + ", Col" + col +
                    Environment.NewLine + "# Full Exception:" + ex + Environment.NewLine);
            }
        }

        public static void ConfigureWithFile(string fileName, Level level)
        {
            Hierarchy repository = (Hierarchy)LogManager.GetRepository();
            // Setting the root level drops events below it, so the Debug level used for tracing
            // still passes info and error events.
            repository.Root.Level = level;
            // Removing earlier appenders keeps each entry in a single file rather than every file
            // configured so far.
            repository.Root.RemoveAllAppenders();
            repository.Root.AddAppender(CreateFileAppender(fileName, level));
            repository.Configured = true;
        }

        private static IAppender CreateFileAppender(string fileName, Level level)
        {
            // The invariant culture keeps the date as two-digit day, month and four-digit year
            // separated by dashes.
            string finalFileName = fileName + DateTime.Now.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + ".txt";
            // Plain concatenation, so LogFilePath must already end with a directory separator.
            string fileWithPath = GenericHandler.LogFilePath + finalFileName;
            // A missing setting becomes zero through Convert.ToInt32.
            int maxSizeRollBackup = Convert.ToInt32(ConfigurationManager.AppSettings["MaxSizeRollBackups"]);
            string maximumFileSize = Convert.ToString(ConfigurationManager.AppSettings["MaximumFileSize"]);

            RollingFileAppender appender = new RollingFileAppender
            {
                Name="RollingFileAppender",
                File = fileWithPath,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = maxSizeRollBackup,
                MaximumFileSize =  maximumFileSize
            };

            PatternLayout layOut = GetLayOut(level);
            appender.Layout = layOut;
            // ActivateOptions applies the properties set above and opens the file; the appender is
            // not ready to write before it runs.
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            return appender;
        }

        public static PatternLayout GetLayOut(Level level)
        {
            PatternLayout layOut = new PatternLayout();
            // Levels other than these three leave the layout with no conversion pattern set and
            // never activated.
            switch (level.Name)
            {
                case "ERROR":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(DatawireReturnMessage.LabelError);
                    layOut.ActivateOptions();
                    break;
                case "INFO":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(DatawireReturnMessage.TimeStamp);
                    layOut.ActivateOptions();
                    break;
                case "DEBUG":
                    layOut.ConversionPattern = GenericHandler.GetResourceValue(DatawireReturnMessage.LabelDebug);
                    layOut.ActivateOptions();
                    break;
            }
            return layOut;
        }

    }
}
