/*
 * Gives the public entry point: one lazily created instance whose methods pass a message, an
 * optional exception and a level to LogWriter.Write. Each overload pair differs only in passing
 * null or the exception, which decides whether exception details appear in the entry.
 */
using System;

namespace taltaVel.ExceptionHandler
{
    public class Logger
    {

        private static Logger instance = null;
        private static readonly object instanceLock = new object();

        /// <summary>
        /// A private constructor leaves GetLogHandler as the only way to get an instance.
        /// </summary>
        private Logger()
        {

        }

        public static Logger GetLogHandler()
        {

            // The lock makes sure that concurrent first calls create only one instance.
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
            }

            return instance;

        }

        public void LogError(string message)
        {

            LogWriter.Write(message, null, LogType.Error);

        }

        public void LogError(string message, Exception exception)
        {

            LogWriter.Write(message, exception, LogType.Error);

        }

        public void LogInfo(string message)
        {

            LogWriter.Write(message, null, LogType.Info);

        }

        public void LogInfo(string message, Exception exception)
        {

            LogWriter.Write(message, exception, LogType.Info);

        }

        public void LogFatal(string message)
        {

            LogWriter.Write(message, null, LogType.Fatal);

        }

        public void LogFatal(string message, Exception exception)
        {

            LogWriter.Write(message, exception, LogType.Fatal);

        }

    }
}
