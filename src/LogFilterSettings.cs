/*
 * Holds process-wide flags that say which log levels get written, read lazily from the application
 * settings. Each property getter calls InitLogSettings first, so the settings are parsed on the
 * first access and then cached in static fields.
 */
using System;

namespace taltaVel.ExceptionHandler
{
    class LogFilterSettings
    {

        private static bool initLogSettings = false;

        private static bool isInfo = false;
        private static bool isFatal = false;
        private static bool isError = false;


        /// <summary>
        /// The private constructor keeps instances from being made outside; all access goes through
        /// the static properties.
        /// </summary>
        private LogFilterSettings()
        {

            InitLogSettings();

        }

        private static void InitLogSettings()
        {

            // The flag makes parsing run once; later calls return the cached values.
            if (!initLogSettings)
            {
                try
                {
                    isInfo = Boolean.Parse(Properties.Settings.Default.logInfo);
                    isFatal = Boolean.Parse(Properties.Settings.Default.logFatal);
                    isError = Boolean.Parse(Properties.Settings.Default.logError);
                }
                catch
                {
                    // One bad setting turns all three levels on, even ones parsed before it; for
                    // example, logInfo "false" and logFatal "no" leave isInfo true.
                    isInfo = true;
                    isFatal = true;
                    isError = true;
                }

                initLogSettings = true;
            }

        }

        internal static bool IsInfoEnabled
        {
            get
            {
                InitLogSettings();
                return isInfo;
            }
        }

        internal static bool IsFatalEnabled
        {
            get
            {
                InitLogSettings();
                return isFatal;
            }
        }

        internal static bool IsErrorEnabled
        {
            get
            {
                InitLogSettings();
                return isError;
            }
        }

    }

}
