/*
 * Sends messages tagged with the program's own Level enum to one NLog logger created for this
 * class. The string overload maps each Level to the matching NLog level. The callback overload
 * builds the message first, and exceptions are logged at Error with their full text.
 */
using PririVio.ConsoleExportDocument.Common.Log;
using System;

namespace PririVio.ConsoleExportDocument.Common.Log
{
    /// <summary>
    /// 日志记录器
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// NLog
        /// </summary>
        private static readonly NLog.Logger Nlogger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The callback runs on every call, whatever NLog's level settings are, and a null message
        /// is dropped without logging.
        /// </summary>
        public static void Log(Level level, Func<string> messageCallback)
        {
            var message = messageCallback();
            if (message != null)
                Log(level, message);
        }

        /// <summary>
        /// 记录异常
        /// </summary>
        public static void LogException(Exception ex)
        {
            // ex.ToString is passed as a generator, so NLog builds the exception text only when
            // the Error level is enabled.
            Nlogger.Log(NLog.LogLevel.Error, new NLog.LogMessageGenerator(ex.ToString));
        }

        public static void Log(Level level, string message)
        {
            // Trace is the fallback for values outside the six cases, so a cast value such as
            // (Level)99 is logged at Trace.
            NLog.LogLevel logLevel = NLog.LogLevel.Trace;
            switch (level)
            {
                case Level.Trace:
                    logLevel = NLog.LogLevel.Trace;
                    break;
                case Level.Debug:
                    logLevel = NLog.LogLevel.Debug;
                    break;
                case Level.Info:
                    logLevel = NLog.LogLevel.Info;
                    break;
                case Level.Warn:
                    logLevel = NLog.LogLevel.Warn;
                    break;
                case Level.Error:
                    logLevel = NLog.LogLevel.Error;
                    break;
                case Level.Fatal:
                    logLevel = NLog.LogLevel.Fatal;
                    break;
            }

            Nlogger.Log(logLevel, message);
        }
    }
}
