/*
 * Passes ILoggerFacade calls to one shared NLog logger, set up once in the static constructor from
 * an XML file under assets. Categories map to NLog levels, and the priority argument never reaches
 * NLog.
 */
using System;
using BelriTro.Models;
using NLog;
using NLog.Config;

namespace BelriTro.Droid.DependencyServices
{
	public class NLogLogger : ILoggerFacade
	{
		private static readonly ILogger _logger;

		static NLogLogger()
		{
			_logger = LogManager.GetCurrentClassLogger();
			LogManager.Configuration = new XmlLoggingConfiguration("assets/NLog.config");
			_logger = LogManager.GetCurrentClassLogger();
            // With the global threshold at Off, NLog discards every event whatever its level,
            // overriding the rules in the loaded configuration.
            LogManager.LogFactory.GlobalThreshold = LogLevel.Off;
        }

		private static LogLevel CategoryToLogLevel(Category category)
		{
			switch (category)
			{
				case Category.Debug:
					return LogLevel.Debug;
				case Category.Exception:
					return LogLevel.Error;
				case Category.Info:
					return LogLevel.Info;
				case Category.Warn:
					return LogLevel.Warn;
				default:
					return LogLevel.Off;
			}
		}

		// Note that Log() predefines the calling class, not the actual location of the Log() call.
		public void Log(string message, Category category, Priority priority)
		{
			_logger.Log(CategoryToLogLevel(category), message);
		}
	}
}
