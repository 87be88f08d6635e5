/*
 * Wraps one NLog Logger behind leveled Write methods, gated by the public NoLog switch. The
 * constructor can load an NLog configuration from a path stored in AppDomain data. Instance lazily
 * creates a shared object named by the LoggerName app setting. Overloads taking eventId or param
 * put that value into the global LogManager configuration variable of the same name for a single
 * log call and then remove it, so layouts can render it for that event only.
 */
using NLog;
using System;
using System.Configuration;
using System.Configuration.Assemblies;
using System.IO;

namespace Pelsalio
{
    public class RenteVo : ILogger
    {
        private readonly Logger _logger;
        /// <summary>
        /// Backs Instance; created on first access and reused after that.
        /// </summary>
        private static RenteVo _instance;
        /// <summary>
        /// When true, every Write method returns without logging. WriteException(Exception, uint)
        /// still sets and removes its eventId variable.
        /// </summary>
        public bool NoLog;
        public RenteVo(string loggerName = "Default")
        {
            // A host can name a config file by setting NlogConfigPath in AppDomain data before
            // construction; the file's folder is then stored as APPBASE.
            object nlogConfigPath = AppDomain.CurrentDomain.GetData("NlogConfigPath");
            if (nlogConfigPath != null)
            {
                FileInfo fileInfo = new FileInfo(nlogConfigPath.ToString());

                AppDomain.CurrentDomain.SetData("APPBASE", fileInfo.Directory.FullName);
                // This replaces the global configuration, so each new RenteVo built while the path
                // is set reloads the file and drops earlier changes.
                NLog.LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration(nlogConfigPath.ToString());
            }

            // A null or empty name falls back to GetCurrentClassLogger, which names the logger
            // after this class. Instance passes the LoggerName setting, which is null when absent.
            _logger = string.IsNullOrEmpty(loggerName) ? LogManager.GetCurrentClassLogger() : LogManager.GetLogger(loggerName);
            NoLog = false;
        }

        public static RenteVo Instance
        {
            // The constructor runs only on first access, so NlogConfigPath is read then and not on
            // later calls.
            get { return _instance ?? (_instance = new RenteVo(ConfigurationManager.AppSettings["LoggerName"])); }
        }

        #region Write

        public void WriteInfo(string msg)
        {
            if (_logger != null && !NoLog) _logger.Info(msg);
        }

        public void WriteInfo(string msg, uint eventId)
        {
            if (_logger != null && !NoLog)
            {
                // For example, eventId 42 sets the variable to "42", so a layout using
                // ${var:eventId} renders 42 for this event. The removal keeps the value out of
                // later events.
                LogManager.Configuration.Variables["eventId"] = eventId.ToString();
                _logger.Info(msg);
                LogManager.Configuration.Variables.Remove("eventId");
            }
        }

        public void WriteInfo(string msg, string param)
        {
            if (_logger != null && !NoLog)
            {
                // Same set, log and remove pattern as the eventId overloads, here for a layout
                // using ${var:param}.
                LogManager.Configuration.Variables["param"] = param;
                _logger.Info(msg);
                LogManager.Configuration.Variables.Remove("param");
            }
        }

        public void WriteWarn(string msg)
        {
            if (_logger != null && !NoLog) _logger.Warn(msg);
        }

        public void WriteWarn(string msg, uint eventId)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["eventId"] = eventId.ToString();
                _logger.Warn(msg);
                LogManager.Configuration.Variables.Remove("eventId");
            }
        }

        public void WriteWarn(string msg, string param)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["param"] = param;
                _logger.Warn(msg);
                LogManager.Configuration.Variables.Remove("param");
            }
        }

        public void WriteException(Exception ex)
        {
            // Routes to the (string, Exception) overload with an empty message, so only the
            // exception carries content.
            WriteException("", ex);
        }

        public void WriteException(Exception ex, uint eventId)
        {
            // Set outside the NoLog check, so the variable is set and removed even when logging is
            // off.
            LogManager.Configuration.Variables["eventId"] = eventId.ToString();
            WriteException("", ex);
            LogManager.Configuration.Variables.Remove("eventId");
        }

        public void WriteException(string msg, string param)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["param"] = param;
                // No exception is attached here; msg is logged at Error level just as
                // WriteError(string, string) does.
                _logger.Error(msg);
                LogManager.Configuration.Variables.Remove("param");
            }
        }

        public void WriteException(string msg, Exception ex)
        {
            if (_logger != null && !NoLog) _logger.Error(ex, msg);
        }

        public void WriteException(string msg, Exception ex, uint eventId)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["eventId"] = eventId.ToString();
                _logger.Error(ex, msg);
                LogManager.Configuration.Variables.Remove("eventId");
            }
        }

        public void WriteException(string msg, Exception ex, string param)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["param"] = param;
                _logger.Error(ex, msg);
                LogManager.Configuration.Variables.Remove("param");
            }
        }

        public void WriteError(string msg)
        {
            if (_logger != null && !NoLog) _logger.Error(msg);
        }

        public void WriteError(string msg, uint eventId)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["eventId"] = eventId.ToString();
                _logger.Error(msg);
                LogManager.Configuration.Variables.Remove("eventId");
            }
        }

        public void WriteError(string msg, string param)
        {
            if (_logger != null && !NoLog)
            {
                LogManager.Configuration.Variables["param"] = param;
                _logger.Error(msg);
                LogManager.Configuration.Variables.Remove("param");
            }
        }

        public void WriteFatal(string msg)
        {
            if (_logger != null && !NoLog) _logger.Fatal(msg);
        }

        public void Flush()
        {
            // Flushes every target known to LogManager, not only this logger's, which also pushes
            // out writes held by async wrappers.
            LogManager.Flush();
        }

        #endregion
    }
}
