/*
 * Sends messages at six NLog levels to a logger named after the full name of the given type, so
 * each calling class gets its own logger. The static constructor runs once before the first call.
 * When NLog has loaded a configuration, it sets that configuration's rep_log variable to
 * ClassConst.rep_log.
 */
using System;
using NLog;

namespace BravaTor
{
    /// <summary>
    /// Journal sur NLog : un logger par type appelant. La configuration est le fichier
    /// ClassConst.FileConfigNlog (NLog.dll.nlog) livré à côté de NLog.dll ; il écrit dans ClassConst.rep_log.
    /// </summary>
    public static class LogSAT
    {
        static LogSAT()
        {
            // With no loaded configuration the variable is left unset.
            if (LogManager.Configuration != null)
                LogManager.Configuration.Variables["rep_log"] = ClassConst.rep_log;
        }

        public static void Trace(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Trace(message);
        }

        public static void Debug(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Debug(message);
        }

        public static void Info(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Info(message);
        }

        public static void Warn(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Warn(message);
        }

        public static void Error(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Error(message);
        }

        public static void Fatal(string message, Type source)
        {
            LogManager.GetLogger(source.FullName).Fatal(message);
        }

        public static void Fatal(string message, Exception ex, Type source)
        {
            // The exception goes to NLog as its own argument, separate from the message text, so
            // the layout can render it.
            LogManager.GetLogger(source.FullName).Fatal(ex, message);
        }
    }
}
