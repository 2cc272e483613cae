/*
 * These tests run each scenario in a new AppDomain and then read the log files it left behind. Run
 * makes a temp folder and hands a settings string to the domain. ApplySettings writes that string
 * into Properties.Settings.Default inside the domain. The job then logs, and the domain is
 * unloaded. Only after that does the test inspect the .txt files, and Dispose removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace taltaVel.ExceptionHandler.Tests
{
    /// <summary>
    /// Each test logs through Logger in a new AppDomain whose settings are given their values for
    /// the run, so the switches that LogFilterSettings keeps start afresh.
    /// </summary>
    public class LoggerTests : IDisposable
    {

        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own 32-hex-digit
        /// folder. The field is not readonly because the pruning test moves it.
        /// </summary>
        private string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {

            // The SequenceWrapsAfterAThousand tests create the folder themselves. The recursive
            // delete also removes nested folders such as made\here.
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }

        }

        /// <summary>
        /// Settings come as "name=value;name=value"; logFileDirectory is the test's folder unless given.
        /// </summary>
        private void Run(string settings, CrossAppDomainDelegate job)
        {

            Directory.CreateDirectory(root);
            // The copied SetupInformation gives the new domain the same base directory and config
            // file, so Logger and its settings load there as they do here.
            var domain = AppDomain.CreateDomain(root, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The test's settings come after the default directory and are applied in order,
                // so a logFileDirectory given by the test overrides root.
                domain.SetData("settings", "logFileDirectory=" + root + ";" + settings);
                // The settings are applied inside the new domain before the job makes any logging
                // call there.
                domain.DoCallBack(ApplySettings);
                domain.DoCallBack(job);
            }
            finally
            {
                // The domain is unloaded in finally, so a throwing job does not leave it behind.
                AppDomain.Unload(domain);
            }

        }

        private static void ApplySettings()
        {

            // With empty settings the string is "logFileDirectory=<root>;". RemoveEmptyEntries
            // drops the empty piece after the trailing semicolon.
            foreach (var setting in ((string)AppDomain.CurrentDomain.GetData("settings")).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var nameAndValue = setting.Split('=');
                // Values are stored as the raw strings, which lets tests pass unparsable ones such
                // as maybe or abc.
                Properties.Settings.Default[nameAndValue[0]] = nameAndValue[1];
            }

        }

        private string[] ReadLog(string name)
        {

            return File.ReadAllLines(Path.Combine(root, name));

        }

        private string[] LogFiles()
        {

            // Only file names directly in the folder are listed, sorted as strings. So
            // dstLog.1000.txt sorts between dstLog.1.txt and dstLog.2.txt, and dstLog.txt sorts
            // last.
            return Directory.GetFiles(root, "*.txt").Select(Path.GetFileName).OrderBy(n => n).ToArray();

        }

        /// <summary>
        /// This method is static, so the delegate carries no test instance into the other domain.
        /// </summary>
        private static void LogFourErrors()
        {

            for (var i = 1; i <= 4; i++)
            {
                Logger.GetLogHandler().LogError("entry " + i);
            }

        }

        [Fact]
        public void LogErrorWritesTheMessageAndTheException()
        {

            Run("", () =>
            {
                try
                {
                    throw new InvalidOperationException("broken");
                }
                catch (Exception exception)
                {
                    Logger.GetLogHandler().LogError("failed", exception);
                }

                Logger.GetLogHandler().LogError("plain");
            });

            var lines = ReadLog("dstLog.txt");
            // The count is 11 lines. The exception entry takes 7: header, message, source,
            // exception message, a one-line stack trace, separator and a blank line. The plain
            // entry adds 4: header, message, separator and blank.
            Assert.Equal(11, lines.Length);
            Assert.StartsWith("Date Time : ", lines[0]);
            Assert.EndsWith(" -- Log Type : Error", lines[0]);
            // The source is the test assembly, because the exception is thrown from test code.
            Assert.Equal(new[] { "Message : failed", "Exception Source : ExceptionHandler.Tests", "Exception Message : broken" }, lines.Skip(1).Take(3));
            Assert.StartsWith("Stack Trace : ", lines[4]);
            Assert.Contains("LoggerTests", lines[4]);
            Assert.Equal(new[] { "---------------**---------------**---------------", " " }, lines.Skip(5).Take(2));
            Assert.EndsWith(" -- Log Type : Error", lines[7]);
            Assert.Equal(new[] { "Message : plain", "---------------**---------------**---------------", " " }, lines.Skip(8));

        }

        [Fact]
        public void LogInfoWritesAnInfoEntry()
        {

            Run("", () => Logger.GetLogHandler().LogInfo("hello"));

            var lines = ReadLog("dstLog.txt");
            Assert.EndsWith(" -- Log Type : Info", lines[0]);
            Assert.Equal("Message : hello", lines[1]);

        }

        [Fact]
        public void LogFatalWritesAFatalEntry()
        {

            Run("", () => Logger.GetLogHandler().LogFatal("stopping"));

            var lines = ReadLog("dstLog.txt");
            Assert.EndsWith(" -- Log Type : Fatal", lines[0]);
            Assert.Equal("Message : stopping", lines[1]);

        }

        /// <summary>
        /// In the first row logError is not set, yet Error is still written.
        /// </summary>
        [Theory]
        [InlineData("logInfo=false;logFatal=false", "Error")]
        [InlineData("logInfo=maybe;logError=false;logFatal=false", "Info Error Fatal")]
        public void SwitchesDecideWhichLevelsAreWritten(string settings, string written)
        {

            // A value that is not true or false switches all three levels on.
            Run(settings, () =>
            {
                Logger.GetLogHandler().LogInfo("Info");
                Logger.GetLogHandler().LogError("Error");
                Logger.GetLogHandler().LogFatal("Fatal");
            });

            var messages = ReadLog("dstLog.txt").Where(l => l.StartsWith("Message : ")).Select(l => l.Substring(10));
            Assert.Equal(written, string.Join(" ", messages));

        }

        [Fact]
        public void LogFileIsPlacedInTheExpandedDirectoryAndNamedFromTheSettings()
        {

            Environment.SetEnvironmentVariable("EXCEPTIONHANDLER_TEST_ROOT", root);
            // The test expects %EXCEPTIONHANDLER_TEST_ROOT% to be expanded, the missing made\here
            // folders to be created, and .txt to be appended to the name host.
            Run(@"logFileDirectory=%EXCEPTIONHANDLER_TEST_ROOT%\made\here;logFileName=host", () => Logger.GetLogHandler().LogFatal("placed"));

            Assert.Contains("Message : placed", File.ReadAllLines(Path.Combine(root, "made", "here", "host.txt")));

        }

        [Fact]
        public void FullFileRollsOverToTheNextSequence()
        {

            // A size of 1 is outgrown by one entry. Entry 1 goes to dstLog.txt, and each later
            // write first rolls the full file to the next number. Three rolls leave entry 3 in .3
            // and entry 4 in the base file. A count of 0 prunes nothing.
            Run("logFileSize=1;logFileCount=0", LogFourErrors);

            Assert.Equal(new[] { "dstLog.1.txt", "dstLog.2.txt", "dstLog.3.txt", "dstLog.txt" }, LogFiles());
            Assert.Contains("Message : entry 1", ReadLog("dstLog.1.txt"));
            Assert.Contains("Message : entry 3", ReadLog("dstLog.3.txt"));
            Assert.Contains("Message : entry 4", ReadLog("dstLog.txt"));

        }

        /// <summary>
        /// After a wrap the files from 1 upward are the newest and dstLog.1000.txt the oldest.
        /// </summary>
        [Theory]
        [InlineData(false, "0", "dstLog.1.txt dstLog.1000.txt dstLog.txt", "dstLog.1.txt")]
        [InlineData(true, "0", "dstLog.1.txt dstLog.1000.txt dstLog.2.txt dstLog.txt", "dstLog.2.txt")]
        [InlineData(true, "3", "dstLog.1.txt dstLog.2.txt dstLog.txt", "dstLog.2.txt")]
        public void SequenceWrapsAfterAThousand(bool wrapped, string count, string files, string newest)
        {

            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "dstLog.1000.txt"), "oldest");
            if (wrapped)
            {
                File.WriteAllText(Path.Combine(root, "dstLog.1.txt"), "wrapped");
            }
            File.WriteAllText(Path.Combine(root, "dstLog.txt"), "full");

            // Row one: only .1000 exists, so the full base wraps to .1. Row two: .1 is taken too,
            // so it becomes .2. Row three: count 3 prunes the oldest file, .1000.
            Run("logFileSize=1;logFileCount=" + count, () => Logger.GetLogHandler().LogError("entry"));

            Assert.Equal(files.Split(' '), LogFiles());
            Assert.Equal("full", File.ReadAllText(Path.Combine(root, newest)));
            Assert.Contains("Message : entry", ReadLog("dstLog.txt"));

        }

        [Fact]
        public void OldestRolledFilesArePrunedToTheCount()
        {

            // On tmpfs the base file, written last, is listed first, which once kept pruning from
            // finding the oldest rolled file.
            if (Directory.Exists("/dev/shm"))
            {
                // Dispose reads this moved root, so the /dev/shm folder is removed too.
                root = Path.Combine("/dev/shm", Path.GetFileName(root));
            }

            Run("logFileSize=1;logFileCount=3", () =>
            {
                LogFourErrors();
                LogFourErrors();
            });

            // Eight writes make seven rolls, .1 to .7. A count of 3 includes the base file, so
            // only .6 and .7 stay beside it, and the base holds the second batch's entry 4.
            Assert.Equal(new[] { "dstLog.6.txt", "dstLog.7.txt", "dstLog.txt" }, LogFiles());
            Assert.Contains("Message : entry 4", ReadLog("dstLog.txt"));

        }

        [Theory]
        [InlineData("logFileSize=abc;logFileCount=0", 1)]
        [InlineData("logFileSize=1;logFileCount=many", 4)]
        public void UnparsableSizeKeepsTheDefaultAndUnparsableCountTurnsPruningOff(string settings, int files)
        {

            // Row one: the default size fits four entries in one file. Row two: the base plus
            // three rolls stay unpruned, making four files.
            Run(settings, LogFourErrors);

            Assert.Equal(files, LogFiles().Length);

        }

    }
}
