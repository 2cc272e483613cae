/*
 * Captures one log record when it is constructed and renders it as a multi-line text block. The
 * constructor copies the message and level and, if an exception is given, that exception's
 * message, source and stack trace. GetFormattedLogEntry then builds a header with the local time
 * and level, adds a labelled line for each non-empty field, and ends with a separator line and a
 * line holding one space.
 */
using System;
using System.Text;

namespace taltaVel.ExceptionHandler
{
    class LogEntry
    {

        private DateTime dateTime;
        private LogType logType;
        private String customMessage = string.Empty;
        private String exceptionMessage = string.Empty;
        private String source = string.Empty;
        private String stacktrace = string.Empty;

        internal LogEntry(string message, Exception exception, LogType logType)
        {

            // The time is local and is taken when the entry is built, not when it is written, so
            // any wait for the writer's file lock does not shift it.
            this.dateTime = DateTime.Now;
            this.customMessage = message;
            this.logType = logType;


            // With no exception the three exception fields keep their empty defaults, and
            // formatting skips them.
            if (exception != null)
            {
                this.exceptionMessage = exception.Message;
                this.source = exception.Source;
                this.stacktrace = exception.StackTrace;
            }

        }

        internal string GetFormattedLogEntry()
        {

            StringBuilder formattedLogEntry = new StringBuilder();

            formattedLogEntry.AppendLine("Date Time : " + this.dateTime.ToString() + " -- Log Type : " + this.logType);

            // Null or empty fields are left out, so an entry with no message and no exception is
            // only the header and the separator.
            if (!String.IsNullOrEmpty(this.customMessage))
                formattedLogEntry.AppendLine("Message : " + this.customMessage);

            if (!String.IsNullOrEmpty(this.source))
                formattedLogEntry.AppendLine("Exception Source : " + this.source);

            if (!String.IsNullOrEmpty(this.exceptionMessage))
                formattedLogEntry.AppendLine("Exception Message : " + this.exceptionMessage);

            if (!String.IsNullOrEmpty(this.stacktrace))
                formattedLogEntry.AppendLine("Stack Trace : " + this.stacktrace);

            formattedLogEntry.AppendLine("---------------**---------------**---------------");
            formattedLogEntry.AppendLine(" ");

            return formattedLogEntry.ToString();

        }

    }

}
