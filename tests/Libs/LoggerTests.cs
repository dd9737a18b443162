using System;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace PririVio.Tests.Libs
{
    public class LoggerTests
    {
        private static MemoryTarget AddMemoryTarget(string name)
        {
            var target = new MemoryTarget(name) { Layout = "${level}|${logger}|${message}" };
            var config = LogManager.Configuration ?? new LoggingConfiguration();
            config.AddTarget(target);
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, target, "PririVio.SeqNlog.*");
            LogManager.Configuration = config;
            return target;
        }

        [Fact]
        public void DefaultLoggerWritesUserAndFormattedMessage()
        {
            var target = AddMemoryTarget("libs-info");
            SeqNlog.Logger.UserMsg = "tester";

            SeqNlog.Logger.Default.Info("上传 {0} 个文件", 3);

            Assert.Contains("Info|PririVio.SeqNlog.Logger|用户信息：testerLog:上传 3 个文件", target.Logs);
        }

        [Fact]
        public void ErrorWithExceptionAppendsWhereItWasThrown()
        {
            var target = AddMemoryTarget("libs-error");
            Exception caught;
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception ex)
            {
                caught = ex;
            }

            SeqNlog.Logger.Default.Error("保存失败", caught);

            var line = target.Logs.Single(l => l.Contains("保存失败"));
            Assert.StartsWith("Error|", line);
            Assert.Contains("异常位置", line);
            Assert.Contains(nameof(ErrorWithExceptionAppendsWhereItWasThrown), line);
        }
    }
}
