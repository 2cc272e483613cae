using System;
using taltaVel.ExceptionHandler;

namespace Example
{
    /// <summary>
    /// A host's part: it gets the logger and writes Info, Error and Fatal entries; App.config
    /// configures where and how.
    /// </summary>
    class Program
    {

        static void Main(string[] args)
        {

            Logger logger = Logger.GetLogHandler();

            foreach (string message in args)
            {
                logger.LogInfo(message);
            }

            try
            {
                throw new InvalidOperationException("The example failed on purpose.");
            }
            catch (InvalidOperationException exception)
            {
                logger.LogError("Caught an exception", exception);
            }

            logger.LogFatal("The example is stopping");

        }

    }
}
