/*
 * Wraps an NLog logger so that each level method sends a message prefixed with the static UserMsg,
 * followed by "Log:" and the caller's text, to the matching NLog level. UserMsg is shared by every
 * instance, so setting it once changes the prefix of all later entries. Overloads with an
 * Exception pass it to NLog as the exception argument.
 */
using System;
using NLog;

namespace PririVio.SeqNlog
{
    public class Logger
    {
        /// <summary>
        /// Underlying NLog logger that receives every call made on this instance.
        /// </summary>
        private readonly NLog.Logger _logger;

        private Logger(NLog.Logger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// NLog matches its rules against this name, so the name decides which targets receive the
        /// entries.
        /// </summary>
        public Logger(string name) : this(LogManager.GetLogger(name))
        {
        }

        /// <summary>  
        /// 获取默认的 Logger 对象。  
        /// </summary>  
        public static Logger Default { get; private set; }

        static Logger()
        {
            // GetCurrentClassLogger names the logger after the class running this static
            // constructor, so Default logs under this class's full name.
            Default = new Logger(LogManager.GetCurrentClassLogger());
        }

        /// <summary>  
        /// 获取或设置用户信息。  
        /// </summary>  
        public static string UserMsg { get; set; }

        public void Debug(string msg, params object[] args)
        {
            // The parts are joined with no separator, so UserMsg "u1" and msg "start" give
            // "用户信息：u1Log:start".
            _logger.Debug($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        public void Debug(string msg, Exception err)
        {
            _logger.Debug(err, $"用户信息：{UserMsg}" + $"Log:{msg}");
        }

        public void Info(string msg, params object[] args)
        {
            _logger.Info($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        public void Info(string msg, Exception err)
        {
            _logger.Info(err, $"用户信息：{UserMsg}" + $"Log:{msg}");
        }

        public void Warn(string msg, params object[] args)
        {
            _logger.Warn($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        public void Warn(string msg, Exception err)
        {
            _logger.Warn(err, $"用户信息：{UserMsg}" + $"Log:{msg}");
        }

        public void Trace(string msg, params object[] args)
        {
            _logger.Trace($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        public void Trace(string msg, Exception err)
        {
            _logger.Trace(err, $"用户信息：{UserMsg}" + $"Log:{msg}");
        }

        public void Error(string msg, params object[] args)
        {
            _logger.Error($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public void Error(string msg, Exception err)
        {
            // This is the only overload that also appends the stack trace, and err must not be
            // null because its StackTrace is read.
            _logger.Error(err, $"用户信息：{UserMsg}" + $"Log:{msg}" + $"异常位置{err.StackTrace}");
        }

        public void Fatal(string msg, params object[] args)
        {
            _logger.Fatal($"用户信息：{UserMsg}" + $"Log:{msg}", args);
        }

        public void Fatal(string msg, Exception err)
        {
            _logger.Fatal(err, $"用户信息：{UserMsg}" + $"Log:{msg}");
        }
    }
}
