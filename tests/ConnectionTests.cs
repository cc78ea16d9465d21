/*
 * Tests drive AlmeliaConnection and check its sequence of state events against the drive letter
 * and registry keys it touches. Each event handler adds a state string to a BlockingCollection,
 * and Next takes them one at a time with a timeout. This makes the order of events part of every
 * assertion. The "registry" collection keeps these tests from running in parallel with others in
 * that collection. Each test points DRIVE_ROOT at a new temporary directory holding a
 * localhost/drive tree before it connects.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using TrayApplication;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Connects through AlmeliaConnection and NetworkConnection on the drive-mapping stand-in.
    /// </summary>
    [Collection("registry")]
    public class ConnectionTests
    {
        /// <summary>
        /// The HKLM DriveIcons key for letter Y must exist while connected and be gone after
        /// disconnect.
        /// </summary>
        private const string DriveIcons = @"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons\Y";
        /// <summary>
        /// A MountPoints2 entry for an unrelated share; connecting must not give it a _LabelFromReg
        /// value, and disconnecting must not delete it.
        /// </summary>
        private const string OtherShare = @"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2\##localhost#other";

        /// <summary>
        /// The same logger is passed for all three logger parameters. NotConnected appends
        /// ErrorDescription, so a normal close, which has a null description, records "NotConnected
        /// " with a trailing space.
        /// </summary>
        private static AlmeliaConnection NewConnection(BlockingCollection<string> states)
        {
            var logger = new Logger(UtilitiesTests.NewTempDirectory(), Logger.TypeOfLog.WithWebDavLog);
            var connection = new AlmeliaConnection(logger, logger, logger, Ui.Messages);
            connection.Connecting += (s, a) => states.Add("Connecting");
            connection.Connected += (s, a) => states.Add("Connected");
            connection.Reconnecting += (s, a) => states.Add("Reconnecting");
            connection.Disconnecting += (s, a) => states.Add("Disconnecting");
            connection.NotConnected += (s, a) => states.Add("NotConnected " + a.ErrorDescription);
            return connection;
        }

        private static string Next(BlockingCollection<string> states)
        {
            string state;
            // Waits up to 10000 ms and fails the test if no event arrives. Trim turns
            // "NotConnected " into "NotConnected".
            Assert.True(states.TryTake(out state, 10000), "no state reported");
            return state.Trim();
        }

        private static void Connect(AlmeliaConnection connection, string webDavPath, string driveLetter)
        {
            // Fixed WebDav connection as user bob. The last argument is the folder the first test
            // expects to be opened, Y:/users/bob/.
            connection.StartConnection(ConnectionType.WithWebDav, null, "bob", "secret", 0, @"\\localhost\drive", webDavPath,
                driveLetter, typeof(FormWork).Assembly.Location, 0, "Drive", @"users\bob\");
        }

        [Fact]
        public void ConnectMapsTheDriveAndSetsItsIconDisconnectRemovesBoth()
        {
            // Deleted and recreated so the key starts empty; false avoids an exception when it is
            // absent.
            Registry.CurrentUser.DeleteSubKeyTree(OtherShare, false);
            Registry.CurrentUser.CreateSubKey(OtherShare).Close();
            string root = UtilitiesTests.NewTempDirectory();
            // This tree is what must appear under the mapped letter.
            Directory.CreateDirectory(Path.Combine(root, "localhost/drive/users/bob"));
            Environment.SetEnvironmentVariable("DRIVE_ROOT", root);
            // OPEN_LOG names the file that is later read to see which folder was opened.
            Environment.SetEnvironmentVariable("OPEN_LOG", Path.Combine(root, "opened.txt"));
            Stubs.OnPath();
            var states = new BlockingCollection<string>();
            var connection = NewConnection(states);

            Connect(connection, "http://localhost/drive", "Y:");
            Assert.Equal("Connecting", Next(states));
            Assert.Equal("Connected", Next(states));
            Assert.True(Directory.Exists("Y:/users/bob"));
            using (RegistryKey icon = Registry.LocalMachine.OpenSubKey(DriveIcons))
            {
                Assert.NotNull(icon);
            }
            string opened = Path.Combine(root, "opened.txt");
            // Waits for the trailing newline so the file is read only once it is fully written.
            UtilitiesTests.WaitUntil(() => File.Exists(opened) && File.ReadAllText(opened).EndsWith("\n"), 50);
            Assert.Equal("Y:/users/bob/", File.ReadAllText(opened).Trim());
            using (RegistryKey other = Registry.CurrentUser.OpenSubKey(OtherShare))
            {
                Assert.Null(other.GetValue("_LabelFromReg"));
            }

            // A second connection to the letter in use fails and leaves the drive as it is.
            var second = NewConnection(states);
            Connect(second, "http://localhost/drive", "Y:");
            Assert.Equal("Connecting", Next(states));
            // The failing attempt reports a description starting with the code 85 and a colon.
            Assert.StartsWith("NotConnected 85: ", Next(states));
            GC.Collect();
            // Forces finalizers of the failed connection to run now, so the checks below would
            // catch a finalizer that removes the first connection's drive or icon.
            GC.WaitForPendingFinalizers();
            Assert.True(Directory.Exists("Y:/users/bob"));
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(DriveIcons));

            connection.StartDisconnect();
            Assert.Equal("Disconnecting", Next(states));
            Assert.Equal("NotConnected", Next(states));
            Assert.Equal(ConnectionState.NotConnected, connection.CurrentState);
            Assert.False(Directory.Exists("Y:/users/bob"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(DriveIcons));
            // The unrelated share's key must survive the disconnect. It is deleted afterwards so
            // the registry is left as it was found.
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(OtherShare));
            Registry.CurrentUser.DeleteSubKeyTree(OtherShare);
        }

        /// <summary>
        /// Holds what the workers post until the test runs it, as a busy window thread would.
        /// </summary>
        private sealed class HeldContext : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Posted callbacks wait here, in order, until the test takes them.
            /// </summary>
            private readonly BlockingCollection<Action> _posted = new BlockingCollection<Action>();

            /// <summary>
            /// Posting only queues the callback, so nothing sent to this context runs until the
            /// test calls Next and invokes the result.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback callback, object state)
            {
                _posted.Add(() => callback(state));
            }

            internal Action Next()
            {
                Action posted;
                Assert.True(_posted.TryTake(out posted, 10000), "nothing posted");
                return posted;
            }
        }

        [Fact]
        public void DisconnectBeforeTheConnectResultArrivesStillRemovesTheDrive()
        {
            string root = UtilitiesTests.NewTempDirectory();
            Directory.CreateDirectory(Path.Combine(root, "localhost/drive"));
            Environment.SetEnvironmentVariable("DRIVE_ROOT", root);
            var states = new BlockingCollection<string>();
            var connection = NewConnection(states);
            var context = new HeldContext();
            // Installed on the test thread so callbacks the connection posts through the current
            // context are held back.
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                Connect(connection, "http://localhost/drive", "W:");
                Assert.Equal("Connecting", Next(states));
                // The connect result is held and not yet run, but the drive W: already exists.
                Action connected = context.Next();
                Assert.True(Directory.Exists("W:"));

                // The disconnect starts while the connect result is still pending.
                connection.StartDisconnect();
                Assert.Equal("Disconnecting", Next(states));
                // The disconnect worker is waiting for the connect worker when its result arrives.
                System.Threading.Thread.Sleep(1000);
                // Runs the held connect result, then the disconnect's posted result. Only after
                // both has the drive gone and NotConnected been reported.
                connected();
                context.Next()();
                Assert.Equal("NotConnected", Next(states));
                Assert.False(Directory.Exists("W:"));
            }
            finally
            {
                // Cleared so later tests on this thread do not post into a queue nobody empties.
                System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            }
        }

        [Fact]
        public void VpnReconnectMapsTheDriveAgainAndEndsConnected()
        {
            string root = UtilitiesTests.NewTempDirectory();
            Directory.CreateDirectory(Path.Combine(root, "localhost/drive"));
            Environment.SetEnvironmentVariable("DRIVE_ROOT", root);
            var states = new BlockingCollection<string>();
            var connection = NewConnection(states);
            // Disposing the management server at the end of the block closes it even when an
            // assertion fails.
            using (var server = new ManagementServer())
            {
                // VPN with SMB: an empty icon path and a null folder, so no folder is opened.
                connection.StartConnection(ConnectionType.WithSmbViaVpn, OpenVpnTests.Configuration(server, root), "bob", "secret", 0,
                    @"\\localhost\drive", "http://localhost/drive", "U:", "", 0, "Drive", null);
                Assert.Equal("Connecting", Next(states));
                // An ASSIGN_IP state line is expected to produce Connected.
                server.Send(">STATE:1,ASSIGN_IP,,127.99.0.2,");
                Assert.Equal("Connected", Next(states));

                // A WAIT state line is expected to produce Reconnecting; the next ASSIGN_IP must
                // map the drive again.
                server.Send(">STATE:2,WAIT,,,");
                Assert.Equal("Reconnecting", Next(states));
                server.Send(">STATE:3,ASSIGN_IP,,127.99.0.2,");
                Assert.Equal("Connected", Next(states));
                Assert.True(Directory.Exists("U:"));

                connection.StartDisconnect();
                Assert.Equal("Disconnecting", Next(states));
                Assert.Equal("NotConnected", Next(states));
                Assert.False(Directory.Exists("U:"));
            }
        }

        [Fact]
        public void AMissingPathEndsNotConnectedWithItsMessage()
        {
            Environment.SetEnvironmentVariable("DRIVE_ROOT", UtilitiesTests.NewTempDirectory());
            var states = new BlockingCollection<string>();
            var connection = NewConnection(states);

            // The missing folder under DRIVE_ROOT makes the connection end NotConnected, with the
            // error text passed through as the description.
            Connect(connection, "http://localhost/missing", "X:");
            Assert.Equal("Connecting", Next(states));
            Assert.Equal("NotConnected The network path was not found.", Next(states));
            Assert.Equal(ConnectionState.NotConnected, connection.CurrentState);
        }
    }
}
