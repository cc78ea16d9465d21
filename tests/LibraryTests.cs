/*
 * Checks three helpers: the logger's rotation over a fixed set of files; the elevation helper's
 * process start behind a hash check, plus its lookup and kill; and the registry cleaner's removal
 * of drive icons. SupportTests joins the registry collection because it writes under the local
 * machine's drive icon key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Utilities;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void LoggerRotatesToTheOldestFileWhenTheCurrentOneIsFull()
        {
            string folder = UtilitiesTests.NewTempDirectory();
            // Three log files already exist right after construction, before anything is written.
            var logger = new Logger(folder, "Rotation", 3, 1);
            string logFolder = Path.Combine(folder, "Rotation");
            Assert.Equal(3, Directory.GetFiles(logFolder, "*.log").Length);

            // Sixty entries of more than 85 characters each, about 5 KB in all, fill the three
            // files several times over. The short sleep spaces the writes out in time.
            for (int i = 0; i < 60; i++)
            {
                logger.WriteEntry(Logger.TypeOfLogEntry.Information, "entry " + i + new string('x', 80));
                System.Threading.Thread.Sleep(5);
            }

            var files = Directory.GetFiles(logFolder, "*.log").Select(f => new FileInfo(f)).ToList();
            Assert.Equal(3, files.Count);
            // Each file stays below 1200 bytes, which allows one entry past 1000. Only entry 0
            // produces the text "entry 0x", so its absence shows the first file was overwritten,
            // while entry 59 survives.
            Assert.All(files, f => Assert.True(f.Length < 1000 + 200, f.Name + " " + f.Length));
            string all = string.Join("", files.Select(f => File.ReadAllText(f.FullName)));
            Assert.Contains("entry 59", all);
            Assert.DoesNotContain("entry 0x", all);
        }

        [Fact]
        public void ProcessStartsOnlyWithTheRightSecurityIdAndIsFoundByHasExitedAndKill()
        {
            var elevation = new RunAsAdministratorElevation();
            var startInfo = new ProcessStartInfo("/bin/sleep", "10") { UseShellExecute = false };
            int processID;
            string processName;

            // A hash that does not match /bin/sleep refuses the start and reports -1 and a null
            // name.
            Assert.False(elevation.Process_Start(out processID, out processName, startInfo, "0123456789ABCDEF0123456789ABCDEF"));
            Assert.Equal(-1, processID);
            Assert.Null(processName);

            // The swapped MD5 of the executable itself is the value that lets it start.
            Assert.True(elevation.Process_Start(out processID, out processName, startInfo, FileHash.ComputeMD5HashSwapped("/bin/sleep")));
            Assert.True(processID > 0);
            // Right after the start the name may still be the one before the exec.
            UtilitiesTests.WaitUntil(() => !elevation.Process_HasExited(processID, processName), 50);
            Assert.False(elevation.Process_HasExited(processID, processName));
            // The process is found for the kill by both its id and its name. The wait below allows
            // for the exit to lag behind the kill.
            Assert.True(elevation.Process_Kill(processID, processName));
            UtilitiesTests.WaitUntil(() => elevation.Process_HasExited(processID, processName), 50);
            Assert.True(elevation.Process_HasExited(processID, processName));
        }
    }

    [Collection("registry")]
    public class SupportTests
    {
        private const string DriveIcons = @"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons";

        [Fact]
        public void CleanAllRemovesTheDriveIconsMarkedAsTheProgramsOnly()
        {
            // Failed connections of other tests reset their drive icons from the finalizer.
            GC.Collect();
            // Waits until those finalizers have run, so they cannot change the drive icon keys in
            // the middle of this test.
            GC.WaitForPendingFinalizers();
            var elevation = new RunAsAdministratorElevation();
            // W gets an icon that points at this assembly through the helper, while V gets an icon
            // path written directly into the registry.
            Assert.True(elevation.Drive_SetIcon('W', typeof(SupportTests).Assembly.Location, 0));
            using (var foreign = Registry.LocalMachine.CreateSubKey(DriveIcons + @"\V\DefaultIcon"))
            {
                foreign.SetValue("", "other.ico,0");
            }

            // RegistryCleaner is looked up by name through reflection and CleanAll is called as a
            // static method with no arguments.
            typeof(TrayApplication.FormWork).Assembly.GetType("TrayApplication.Support.RegistryCleaner").GetMethod("CleanAll").Invoke(null, null);

            Assert.Null(Registry.LocalMachine.OpenSubKey(DriveIcons + @"\W"));
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(DriveIcons + @"\V"));
            // The foreign entry is removed by hand, since the cleaner leaves it in place.
            Registry.LocalMachine.DeleteSubKeyTree(DriveIcons + @"\V", false);
        }
    }
}
