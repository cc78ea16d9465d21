/*
 * Checks that firing an event through the helper still reaches the second subscriber after the
 * first throws, and that the failure is logged under a fresh temporary folder.
 */
using System;
using System.IO;
using Utilities;
using Xunit;

namespace Tests
{
    public class UtilitiesTests
    {
        internal static string NewTempDirectory()
        {
            // A GUID in "N" form makes each folder unique, so tests never read each other's logs.
            string path = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Polls the condition every 100 ms until it holds or the tries are used up.
        /// </summary>
        internal static void WaitUntil(Func<bool> condition, int tries)
        {
            // A condition already true returns at once; with tries 5 and no success it sleeps five
            // times, then returns silently.
            for (int i = 0; i < tries && !condition(); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void FireCallsEverySubscriberAndLogsTheOneThatThrows()
        {
            string folder = NewTempDirectory();
            Logger logger = new Logger(folder, Logger.TypeOfLog.CommonLog);
            int calls = 0;
            GenericEventHandler<object, EventArgs> handler = (s, a) => { calls++; throw new InvalidOperationException("first subscriber failed"); };
            handler += (s, a) => calls++;

            EventsHelper.Fire(handler, logger, this, EventArgs.Empty);

            Assert.Equal(2, calls);
            // Reads every file under CommonLog, so the checks hold whatever the log file is named.
            string log = string.Join("", Array.ConvertAll(Directory.GetFiles(Path.Combine(folder, "CommonLog")), File.ReadAllText));
            Assert.Contains("[Error]", log);
            Assert.Contains("first subscriber failed", log);
        }
    }
}
