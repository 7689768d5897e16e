/*
 * Routes error, info and warning messages through a single log4net logger for the Logger type. The
 * static constructor fetches that logger once, before any method first runs.
 */
using log4net;
using System;

namespace Alpha.Advanced.Ratificacion.Services
{
    public static class Logger
    {
        static Logger()
        {
            Log = log4net.LogManager.GetLogger(typeof(Logger));
        }

        private static ILog Log { get; set; }

        public static void Error(object msg)
        {
            Log.Error(msg);
        }

        public static void Error(object msg, Exception ex)
        {
            Log.Error(msg, ex);
        }

        /// <summary>
        /// ex must not be null, because its Message becomes the log message and the exception
        /// itself is attached.
        /// </summary>
        public static void Error(Exception ex)
        {
            Log.Error(ex.Message, ex);
        }

        public static void Info(object msg)
        {
            Log.Info(msg);
        }

        public static void Warnin(object msg)
        {
            Log.Warn(msg);
        }
    }
}
