/*
 * Checks the settings' registry round trip and the synchronizer: which error codes stop a run,
 * when the daily timer fires, and that both copy engines copy, purge and reverse direction as the
 * settings ask. The engine is found on PATH or, failing that, as rsync.exe in the cwRsync folder
 * beside the executable. The tests therefore change PATH and create that folder, and Dispose
 * restores PATH and deletes the folder and the registry key. DueRegistry builds settings that are
 * due at once: timer active, time zero and two new temporary folders.
 */
using System;
using System.IO;
using Microsoft.Win32;
using TrayApplication;
using TrayApplication.Synchronization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that store settings in the user's registry key; the key is removed afterwards.
    /// </summary>
    [Collection("registry")]
    public class RegistryTests : IDisposable
    {
        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ALMELIA\HiDrive", false);
        }

        [Fact]
        public void SavedSettingsLoadIntoANewInstance()
        {
            // Removes any key left from earlier runs, so Load on a new object must return false
            // before anything is saved.
            Dispose();
            Assert.False(new AlmeliaRegistry().Load());

            var saved = new AlmeliaRegistry();
            saved.UserRegistry.SmbPath = @"\\localhost\share\<UserName>";
            saved.UserRegistry.DriveLetter = 'Q';
            saved.UserRegistry.FirstRun = false;
            saved.UserRegistry.SyncTime = new TimeSpan(7, 5, 0);
            saved.UserRegistry.SyncLastSuccessfulStart = new DateTime(2026, 3, 4, 5, 6, 7);
            // A double quote in the password checks that special characters are stored and loaded
            // unchanged.
            saved.UserRegistry.Password = "p\"w";
            saved.Save();

            var loaded = new AlmeliaRegistry();
            Assert.True(loaded.Load());
            // Compares every public field of UserRegistry, so any field that does not survive Save
            // and Load fails the test.
            foreach (var field in typeof(UserRegistry).GetFields())
            {
                Assert.Equal(field.GetValue(saved.UserRegistry), field.GetValue(loaded.UserRegistry));
            }
        }
    }
}

namespace Tests
{
    [Collection("registry")]
    public class SynchronizerTests : IDisposable
    {
        private readonly string _oldPath = Environment.GetEnvironmentVariable("PATH");

        public void Dispose()
        {
            if (Directory.Exists(_cwRsync))
            {
                Directory.Delete(_cwRsync, true);
            }
            // Restores the PATH read at construction, which the engine tests overwrite.
            Environment.SetEnvironmentVariable("PATH", _oldPath);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ALMELIA\HiDrive", false);
        }

        /// <summary>
        /// The synchronizer looks here for rsync.exe when robocopy is not on PATH.
        /// </summary>
        private readonly string _cwRsync = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "cwRsync");

        private void RobocopyOnPath()
        {
            // Puts the stubs folder on PATH, where the robocopy engine is then found.
            Stubs.OnPath();
        }

        private static AlmeliaRegistry DueRegistry()
        {
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.SyncActive = true;
            // Time zero with the timer active and no last start makes a run due at once. The
            // reverse flag is on so a test can see a run clear it.
            registry.UserRegistry.SyncTime = TimeSpan.Zero;
            registry.UserRegistry.SyncSourceDirectory = UtilitiesTests.NewTempDirectory();
            registry.UserRegistry.SyncDestinationDirectory = UtilitiesTests.NewTempDirectory();
            registry.UserRegistry.SyncReverseNextSynchronization = true;
            return registry;
        }

        [Fact]
        public void WithoutAnEngineNothingStarts()
        {
            // A PATH holding only an empty folder, with no cwRsync folder, leaves no engine to
            // find.
            Environment.SetEnvironmentVariable("PATH", UtilitiesTests.NewTempDirectory());
            var synchronizer = new Synchronizer(DueRegistry(), null);
            Assert.Equal(Synchronizer.ErrorCodes.ERROR_SYNC_ENGINE_NOT_AVAILABLE, synchronizer.Synchronize(DueRegistry(), "user", "secret"));
            Assert.False(synchronizer.IsSynchronizing());
        }

        [Fact]
        public void WithoutAFolderNothingStarts()
        {
            RobocopyOnPath();
            var registry = DueRegistry();
            // An empty destination is reported as the error and no run starts.
            registry.UserRegistry.SyncDestinationDirectory = "";
            Assert.Equal(Synchronizer.ErrorCodes.ERROR_DIRECTORY_NOT_SET, new Synchronizer(registry, null).Synchronize(registry, "user", "secret"));
        }

        [Fact]
        public void TimerRunsOnceADayAfterTheSetTime()
        {
            RobocopyOnPath();
            var registry = DueRegistry();
            var synchronizer = new Synchronizer(registry, null);

            // A time a full day ahead is never reached today. An inactive timer is reported as not
            // reached either.
            registry.UserRegistry.SyncTime = TimeSpan.FromDays(1);
            Assert.Equal(Synchronizer.ErrorCodes.SYNCHRONIZATION_TIME_NOT_REACHED, synchronizer.TimerTick(registry, "user", "secret"));
            registry.UserRegistry.SyncTime = TimeSpan.Zero;
            registry.UserRegistry.SyncActive = false;
            Assert.Equal(Synchronizer.ErrorCodes.SYNCHRONIZATION_TIME_NOT_REACHED, synchronizer.TimerTick(registry, "user", "secret"));

            registry.UserRegistry.SyncActive = true;
            // The first due tick starts a run, records a start time of today and clears the
            // reverse flag. The next tick then finds the time not reached, because a run already
            // started today.
            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.TimerTick(registry, "user", "secret"));
            Assert.True(registry.UserRegistry.SyncLastSuccessfulStart >= DateTime.Today);
            Assert.False(registry.UserRegistry.SyncReverseNextSynchronization);
            Assert.Equal(Synchronizer.ErrorCodes.SYNCHRONIZATION_TIME_NOT_REACHED, synchronizer.TimerTick(registry, "user", "secret"));
        }
            private static void WaitUntilDone(Synchronizer synchronizer)
        {
            // Polls until the run has ended, then asserts it once more so a timeout fails here.
            UtilitiesTests.WaitUntil(() => !synchronizer.IsSynchronizing(), 100);
            Assert.False(synchronizer.IsSynchronizing());
        }

        private void CwRsyncOnly()
        {
            // No robocopy on PATH: the synchronization can only run through the cwRsync folder.
            Environment.SetEnvironmentVariable("PATH", "/usr/bin:/bin");
            // Copies the stub rsync.exe into the folder beside the executable, the only place an
            // engine can be found under this PATH.
            Directory.CreateDirectory(_cwRsync);
            File.Copy(Path.Combine(Stubs.Folder, "rsync.exe"), Path.Combine(_cwRsync, "rsync.exe"), true);
        }

        [Fact]
        public void CwRsyncKeepsAColonInsideTheFolderPath()
        {
            // The folder picker under Mono names a folder on the drive through its link: .../Z:/work
            CwRsyncOnly();
            var registry = DueRegistry();
            registry.UserRegistry.SyncReverseNextSynchronization = false;
            // The destination path contains a Z: folder in its middle, which the engine must keep
            // as part of the path.
            registry.UserRegistry.SyncDestinationDirectory = Path.Combine(registry.UserRegistry.SyncDestinationDirectory, "Z:", "work");
            Directory.CreateDirectory(registry.UserRegistry.SyncDestinationDirectory);
            File.WriteAllText(Path.Combine(registry.UserRegistry.SyncSourceDirectory, "a.txt"), "a");
            var synchronizer = new Synchronizer(registry, null);

            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.Synchronize(registry, "bob", "secret"));
            WaitUntilDone(synchronizer);
            Assert.Equal("a", File.ReadAllText(Path.Combine(registry.UserRegistry.SyncDestinationDirectory, "a.txt")));
        }

        [Fact]
        public void DueTickStartsANewRunAfterAnEndedOne()
        {
            RobocopyOnPath();
            var registry = DueRegistry();
            registry.UserRegistry.SyncReverseNextSynchronization = false;
            File.WriteAllText(Path.Combine(registry.UserRegistry.SyncSourceDirectory, "a.txt"), "a");
            var synchronizer = new Synchronizer(registry, null);
            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.Synchronize(registry, "bob", "secret"));
            // The copy ends unobserved: nothing asks the synchronizer before the next tick.
            string copied = Path.Combine(registry.UserRegistry.SyncDestinationDirectory, "a.txt");
            UtilitiesTests.WaitUntil(() => File.Exists(copied), 100);
            // The extra second lets the engine finish after the file appears, before the next tick
            // looks at the synchronizer.
            System.Threading.Thread.Sleep(1000);

            // Moving the last start back a day makes the tick due again. OK shows that a run which
            // ended unobserved does not block the next one.
            registry.UserRegistry.SyncLastSuccessfulStart = DateTime.Today.AddDays(-1);
            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.TimerTick(registry, "bob", "secret"));
        }

        [Fact]
        public void AnUnreadableTimeConfirmedWithOkIsStoredAsTheDefault()
        {
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.SyncTime = new TimeSpan(7, 5, 0);
            var form = new FormSynchronization(registry, Ui.Messages, "", false);
            form.Show();
            Ui.Field<System.Windows.Forms.CheckBox>(form, "CheckBoxTimerActive").Checked = true;
            Ui.Field<System.Windows.Forms.TextBox>(form, "TextBoxTime").Text = "xx";
            // Closes the error message about the unreadable time as soon as it appears, so the OK
            // handler can go on.
            Ui.WhenShown<System.Windows.Forms.Form>(message => message.Close(), "MessageBoxForm");
            Ui.Field<System.Windows.Forms.Button>(form, "ButtonOK").PerformClick();

            var stored = new AlmeliaRegistry();
            Assert.True(stored.Load());
            Assert.True(stored.UserRegistry.SyncActive);
            // xx cannot be read as a time, so the default SyncTime from Settings is stored, while
            // the active flag is kept.
            Assert.Equal(TrayApplication.Properties.Settings.Default.SyncTime, stored.UserRegistry.SyncTime);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EngineCopiesPurgesOnlyForwardAndReversesOnce(bool cwRsync)
        {
            if (cwRsync)
            {
                CwRsyncOnly();
            }
            else
            {
                RobocopyOnPath();
            }
            var registry = DueRegistry();
            string source = registry.UserRegistry.SyncSourceDirectory, destination = registry.UserRegistry.SyncDestinationDirectory;
            registry.UserRegistry.SyncReverseNextSynchronization = false;
            // With purge on, the forward run deletes extra.txt, which exists only in the
            // destination.
            registry.UserRegistry.SyncPurge = true;
            File.WriteAllText(Path.Combine(source, "new.txt"), "new");
            File.WriteAllText(Path.Combine(destination, "extra.txt"), "extra");
            var synchronizer = new Synchronizer(registry, null);

            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.Synchronize(registry, "bob", "secret"));
            WaitUntilDone(synchronizer);
            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "new.txt")));
            Assert.False(File.Exists(Path.Combine(destination, "extra.txt")));

            // The reverse run copies back.txt from destination to source but keeps local.txt in
            // the source, so no purge happens in that direction. The flag is cleared after that
            // run.
            registry.UserRegistry.SyncReverseNextSynchronization = true;
            File.WriteAllText(Path.Combine(destination, "back.txt"), "back");
            File.WriteAllText(Path.Combine(source, "local.txt"), "local");
            Assert.Equal(Synchronizer.ErrorCodes.OK, synchronizer.Synchronize(registry, "bob", "secret"));
            WaitUntilDone(synchronizer);
            Assert.Equal("back", File.ReadAllText(Path.Combine(source, "back.txt")));
            Assert.True(File.Exists(Path.Combine(source, "local.txt")));
            Assert.False(registry.UserRegistry.SyncReverseNextSynchronization);
        }
    }
}
