/*
 * Filters log requests by level, formats them and appends them to a text file that rolls over by
 * size. Write checks the level's flag in LogFilterSettings and, if the level is enabled, passes
 * the LogEntry text to FileHandler. Under one static lock, FileHandler builds the path from the
 * settings. When the current file has reached the size limit, it renames that file to a numbered
 * name taken from GetSequence, which first deletes the oldest numbered files to stay within the
 * configured count. FileHandler then appends the text to the base file, creating the directory if
 * it is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace taltaVel.ExceptionHandler
{
    /// <summary>
    /// Level of an entry; each value has its own enable flag in LogFilterSettings.
    /// </summary>
    enum LogType
    {

        Info,
        Error,
        Fatal

    }

    class LogWriter
    {

        /// <summary>
        /// Serializes rollover and append across threads in this process, so two writers cannot
        /// both rename the same full file.
        /// </summary>
        private static readonly object fileLock = new object();

        internal static void Write(string message, Exception exception, LogType logType)
        {

            // A value outside these three cases writes nothing.
            switch (logType)
            {

                case LogType.Error:
                    if (LogFilterSettings.IsErrorEnabled)
                    {
                        FileHandler(new LogEntry(message, exception, logType).GetFormattedLogEntry());
                    }
                    break;
                case LogType.Fatal:
                    if (LogFilterSettings.IsFatalEnabled)
                    {
                        FileHandler(new LogEntry(message, exception, logType).GetFormattedLogEntry());
                    }
                    break;
                case LogType.Info:
                    if (LogFilterSettings.IsInfoEnabled)
                    {
                        FileHandler(new LogEntry(message, exception, logType).GetFormattedLogEntry());
                    }
                    break;
            }

        }

        private static void FileHandler(String contents)
        {

            lock (fileLock)
            {
                if (!String.IsNullOrEmpty(contents))
                {
                    // Any exception from reading settings, creating the directory, renaming or
                    // appending is swallowed, so logging never throws to the caller and that entry
                    // is lost.
                    try
                    {

                        String logFileName = Properties.Settings.Default.logFileName;
                        String directoryName = Environment.ExpandEnvironmentVariables(Properties.Settings.Default.logFileDirectory);
                        // The directory and name are joined with a backslash and a fixed .txt
                        // extension; with the default name this gives the directory path followed
                        // by \dstLog.txt.
                        String path = directoryName + @"\" + logFileName + ".txt";

                        if (File.Exists(path))
                        {
                            // The size check runs only when the file exists; a missing file is
                            // created by the append below, after its directory has been made.
                            if (IsCreateNewFile(path))
                            {
                                var sequence = GetSequence(directoryName, logFileName, ".txt");
                                // The full file is renamed to name.N.txt, where N is one more than
                                // the value GetSequence returns; for example, a highest existing
                                // dstLog.3.txt gives dstLog.4.txt. The base name is then free, so
                                // the append below starts a new file.
                                File.Move(path, directoryName + @"\" + logFileName + "." + ++sequence + ".txt");
                            }
                        }
                        else
                        {
                            if (!Directory.Exists(directoryName))
                            {
                                Directory.CreateDirectory(directoryName);
                            }
                        }

                        // Every append goes to the base file; numbered files only come from the
                        // rename above.
                        File.AppendAllText(path, contents);

                    }
                    catch
                    {
                        // Do nothing, relax!
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sequence of the newest rolled file, deleting the oldest first when the
        /// count limit is reached.
        /// </summary>
        private static int GetSequence(string directoryName, string fileName, string extension)
        {
            var maxFilesCount = 0;
            // A missing or non-numeric count leaves zero, which turns off deletion below.
            int.TryParse(Properties.Settings.Default.logFileCount, out maxFilesCount);

            // The wildcard also matches the base name.txt, so files.Length counts the base file
            // along with the numbered ones.
            var files = Directory.GetFiles(directoryName, string.Format("{0}*{1}", fileName, extension));
            var lastSequence = 0;
            var firstSequence = 0;
            var sequences = new HashSet<int>();

            // Only names with digits between the name and the extension match, so the base file
            // contributes no sequence.
            var regEx = new Regex(string.Format(@"{0}\.(?<sequence>\d+){1}", fileName, extension));

            if (files.Length > 0)
            {
                // The seed for the lowest sequence comes from the first listed file; if that is
                // the base file the seed stays zero until the loop meets a rolled file.
                var match = regEx.Match(files[0]);
                if (match.Success)
                {
                    if (!int.TryParse(match.Groups["sequence"].Value, out firstSequence))
                    {
                        firstSequence = 0;
                    }
                }
            }

            for (int i = 0; i < files.Length; i++)
            {
                var match = regEx.Match(files[i]);
                if (match.Success)
                {
                    var currSequence = 0;
                    if (int.TryParse(match.Groups["sequence"].Value, out currSequence))
                    {
                        // The set records every numbered file so the wrap search below can find
                        // where the run starting at 1 ends.
                        sequences.Add(currSequence);

                        if (currSequence > lastSequence)
                        {
                            lastSequence = currSequence;
                        }

                        // This keeps firstSequence at the lowest numbered file seen; zero means
                        // none has been seen yet.
                        if (firstSequence == 0 || currSequence < firstSequence)
                        {
                            firstSequence = currSequence;
                        }
                    }
                }
            }

            // After a wrap the rolled files from 1 upward are the newest, so the next sequence
            // follows them and the oldest is the first rolled file above them.
            var wrappedSequence = 0;
            if (lastSequence == 1000)
            {
                // Example: with files 4 to 1000 plus 1 and 2 present, the run from 1 ends at 2,
                // and the search for the oldest starts at 3 and stops at 4.
                while (sequences.Contains(wrappedSequence + 1))
                {
                    wrappedSequence++;
                }

                if (wrappedSequence > 0 && wrappedSequence < 1000)
                {
                    firstSequence = wrappedSequence + 1;
                    while (!sequences.Contains(firstSequence))
                    {
                        firstSequence++;
                    }
                }
            }

            // Example: a count of 5 and files base, 1, 2, 3, 4 make five matches, so the loop runs
            // once and deletes name.1.txt. The returned 4 then renames the base file to
            // name.5.txt, and the new base file keeps the total at five.
            if (maxFilesCount > 0 && files.Length > 0 && files.Length >= maxFilesCount)
            {
                var requiredCount = files.Length;
                var jump = 0;
                while (maxFilesCount <= requiredCount)
                {
                    var searchFileName = new StringBuilder();
                    searchFileName.Append(directoryName);
                    searchFileName.Append(@"\");
                    searchFileName.Append(fileName);
                    searchFileName.Append(".");
                    // Deletion walks upward from the oldest sequence; a missing number still uses
                    // up one pass of the loop.
                    searchFileName.Append(firstSequence + jump);
                    searchFileName.Append(extension);
                    requiredCount--;
                    if (File.Exists(searchFileName.ToString()))
                    {
                        File.Delete(searchFileName.ToString());
                    }

                    jump++;
                }
            }

            // Sequence wraps after 1000 so the next rollover uses the first free sequence from 1.
            if (lastSequence == 1000)
            {
                // Returning the top of the run from 1 makes FileHandler continue after it; for
                // example, a run ending at 2 produces name.3.txt.
                lastSequence = wrappedSequence;
            }

            return lastSequence;

        }

        /// <summary>
        /// Returns true once the file is at least the configured size in bytes, so a file exactly
        /// at the limit rolls over. With the default setting, rollover happens at 100000 bytes.
        /// </summary>
        private static bool IsCreateNewFile(string path)
        {
            // default 1000 bytes
            var filesize = 1000;
            // A failed parse sets filesize to zero, so the default is put back.
            if (!int.TryParse(Properties.Settings.Default.logFileSize, out filesize))
            {
                filesize = 1000;
            }

            if (!string.IsNullOrEmpty(path))
            {
                var fileInfo = new FileInfo(path);
                if (fileInfo != null && fileInfo.Length >= filesize)
                {
                    return true;
                }
            }

            return false;
        }

    }
}
