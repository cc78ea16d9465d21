/*
 * Plays the management side of the tunnel with ManagementServer and checks how the VPN service and
 * its low-level connection respond. The tests cover the commands sent after a hold, the quoting of
 * credentials, the parsing of state and log lines into events, reaching a listener that starts
 * late, and the reports when the link ends. Each test uses its own temporary folder for
 * configuration and log paths. /bin/true serves as the executable, so only the lines the server
 * sends drive the service.
 */
using System.IO;
using System.Resources;
using OpenVpnManagement;
using TrayApplication;
using Utilities;
using Xunit;

namespace Tests
{
    public class OpenVpnTests
    {
        /// <summary>
        /// Uses the port the server actually bound.
        /// </summary>
        internal static OpenVpnConfiguration Configuration(ManagementServer server, string folder)
        {
            return Configuration(server.Port, folder);
        }

        private static OpenVpnConfiguration Configuration(int port, string folder)
        {
            // Host and port point at the test server on loopback, and the configuration and log
            // paths point into the test's own folder.
            return new OpenVpnConfiguration
            {
                ConfigFile = Path.Combine(folder, "client.ovpn"),
                LogFile = Path.Combine(folder, "openvpn.log"),
                ManagementHost = "127.0.0.1",
                ManagementPort = port,
                OpenVpnExecutable = "/bin/true",
                ProcessKillTimeout = 100
            };
        }

        [Fact]
        public void AssignIpStateReachesTheConnectionAsAssigningIPAddress()
        {
            string folder = UtilitiesTests.NewTempDirectory();
            var logger = new Logger(folder, Logger.TypeOfLog.WithSmbViaVpnLog);
            // Loads the program's message strings from its own assembly, the same resource the
            // window uses.
            var connection = new AlmeliaConnection(logger, logger, logger, new ResourceManager("TrayApplication.Resources.MessageStrings", typeof(AlmeliaConnection).Assembly));
            using (var server = new ManagementServer())
            {
                // Of these arguments, only the SMB path and the drive letter Z: are checked below,
                // through the log text.
                connection.StartConnection(ConnectionType.WithSmbViaVpn, Configuration(server, folder), "user", "secret", 0,
                    @"\\localhost\missing", "http://localhost/missing", "Z:", "", 0, "Drive", null);
                // An ASSIGN_IP state moves the connection on to mapping the SMB drive.
                server.Send(">STATE:1,ASSIGN_IP,,127.99.0.2,");
                string log = "";
                // Reads the logs every 100 ms, for up to about ten seconds, until the mapping
                // attempt appears.
                for (int i = 0; i < 100 && !log.Contains("Trying to connect SMB drive"); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    // Reads and joins every file in the log folder, so the search does not depend
                    // on which file holds the line.
                    log = string.Join("", System.Array.ConvertAll(Directory.GetFiles(Path.Combine(folder, "WithSmbViaVpnLog")), File.ReadAllText));
                }
                Assert.Contains("to AssigningIPAddress", log);
                Assert.Contains("Trying to connect SMB drive \"\\\\localhost\\missing\" to \"Z:\"", log);
            }
        }
            private static OpenVpnService StartService(ManagementServer server)
        {
            string folder = UtilitiesTests.NewTempDirectory();
            var service = new OpenVpnService(new Logger(folder, Logger.TypeOfLog.WithSmbViaVpnLog));
            service.StartConnect(Configuration(server, folder));
            return service;
        }

        [Fact]
        public async System.Threading.Tasks.Task ManagementPortThatListensAMomentLaterIsStillReached()
        {
            // Gets a free port from the system and releases it again, so the server can bind it
            // 1.5 seconds later while the service is already trying to reach it.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var late = System.Threading.Tasks.Task.Run(() => { System.Threading.Thread.Sleep(1500); return new ManagementServer(port); });
            string folder = UtilitiesTests.NewTempDirectory();

            // StartConnect is called before any listener exists on the port. The service must keep
            // trying until the delayed server accepts.
            new OpenVpnService(new Logger(folder, Logger.TypeOfLog.WithSmbViaVpnLog)).StartConnect(Configuration(port, folder));
            using (var server = await late)
            {
                server.Send(">HOLD:Waiting for hold release:0");
                // The first command after the hold arrives, which proves the connection was made.
                Assert.Equal("log on", server.Receive());
            }
        }

        /// <summary>
        /// Hold lines with no suffix, with :0 and with :1 must all get the same three replies in
        /// the same order.
        /// </summary>
        [Theory]
        [InlineData(">HOLD:Waiting for hold release")]
        [InlineData(">HOLD:Waiting for hold release:0")]
        [InlineData(">HOLD:Waiting for hold release:1")]
        public void HoldIsReleasedAfterLogAndStateAreTurnedOn(string holdLine)
        {
            using (var server = new ManagementServer())
            {
                StartService(server);
                server.Send(holdLine);
                Assert.Equal("log on", server.Receive());
                Assert.Equal("state on", server.Receive());
                Assert.Equal("hold release", server.Receive());
            }
        }

        [Fact]
        public void CredentialsAreSentQuotedAndAFailedVerificationMarksTheNextRequest()
        {
            using (var server = new ManagementServer())
            {
                var requests = new System.Collections.Concurrent.BlockingCollection<bool>();
                var service = StartService(server);
                service.NeedUserNamePassword += (sender, args) =>
                {
                    requests.Add(args.LastLoginFailed);
                    args.UserName = "bo\"b";
                    args.Password = "se\\cret\n";
                };

                server.Send(">PASSWORD:Need 'Auth' username/password");
                // A double quote in a value is escaped with a backslash: bo"b is sent as "bo\"b".
                Assert.Equal("username \"Auth\" \"bo\\\"b\"", server.Receive());
                // A backslash is doubled and the trailing newline is dropped: se\cret plus newline
                // is sent as "se\\cret".
                Assert.Equal("password \"Auth\" \"se\\\\cret\"", server.Receive());
                bool lastLoginFailed;
                Assert.True(requests.TryTake(out lastLoginFailed, 10000));
                // A first request carries LastLoginFailed as false.
                Assert.False(lastLoginFailed);

                // After a failed verification, the next request for user name and password arrives
                // with LastLoginFailed set.
                server.Send(">PASSWORD:Verification Failed: 'Auth'");
                server.Send(">PASSWORD:Need 'Auth' username/password");
                Assert.True(requests.TryTake(out lastLoginFailed, 10000));
                Assert.True(lastLoginFailed);
            }
        }

        [Fact]
        public void StateLineChangesTheStateAndIsReported()
        {
            using (var server = new ManagementServer())
            {
                var changes = new System.Collections.Concurrent.BlockingCollection<StateChangedEventArgs>();
                var service = StartService(server);
                service.StateChanged += (sender, args) => changes.Add(args);

                // The three fields after CONNECTED come back in Description joined with
                // semicolons. A fresh service reports NotConnected as the old state.
                server.Send(">STATE:1797170500,CONNECTED,SUCCESS,127.99.0.2,127.0.0.1");
                StateChangedEventArgs change;
                Assert.True(changes.TryTake(out change, 10000));
                Assert.Equal(OpenVpnState.NotConnected, change.OldState);
                Assert.Equal(OpenVpnState.Connected, change.NewState);
                Assert.Equal("SUCCESS;127.99.0.2;127.0.0.1", change.Description);
                Assert.Equal(OpenVpnState.Connected, service.State);
            }
        }

        [Fact]
        public void TcpConnectStateIsConnectingAndLaterStatesStillArrive()
        {
            using (var server = new ManagementServer())
            {
                var changes = new System.Collections.Concurrent.BlockingCollection<StateChangedEventArgs>();
                var service = StartService(server);
                service.StateChanged += (sender, args) => changes.Add(args);

                // TCP_CONNECT becomes Connecting. Only three events are taken, yet the state has
                // already reached AssigningIPAddress, so the lines after TCP_CONNECT were still
                // processed.
                server.Send(">STATE:1797178407,TCP_CONNECT,,,,,,");
                server.Send(">STATE:1797178408,WAIT,,,,,,");
                server.Send(">STATE:1797178408,AUTH_PENDING,,,,,,");
                server.Send(">STATE:1797178409,ASSIGN_IP,,127.99.0.2,,,,");
                StateChangedEventArgs change;
                Assert.True(changes.TryTake(out change, 10000));
                Assert.Equal(OpenVpnState.Connecting, change.NewState);
                Assert.True(changes.TryTake(out change, 10000));
                Assert.True(changes.TryTake(out change, 10000));
                Assert.Equal(OpenVpnState.AssigningIPAddress, service.State);
            }
        }

        [Fact]
        public void ManagementConnectionReportsItsEndWhenClosedByEitherSide()
        {
            var ends = new System.Collections.Concurrent.BlockingCollection<DisconnectedEventArgs>();
            DisconnectedEventArgs end;
            using (var server = new ManagementServer())
            {
                var connection = new LowLevelConnection();
                var received = new System.Threading.ManualResetEventSlim();
                connection.ReceivedData += (sender, args) => received.Set();
                connection.Disconnected += (sender, args) => ends.Add(args);
                connection.Connect("127.0.0.1", server.Port);
                server.Send(">INFO:waiting");
                Assert.True(received.Wait(5000));
                // Closing from the client side, after data has arrived, must still raise
                // Disconnected.
                connection.Disconnect();
                Assert.True(ends.TryTake(out end, 5000));
            }
            // Second case: leaving the using block disposes the server and closes the socket from
            // the server side.
            using (var server = new ManagementServer())
            {
                var connection = new LowLevelConnection();
                connection.Disconnected += (sender, args) => ends.Add(args);
                connection.Connect("127.0.0.1", server.Port);
                server.Send(">INFO:waiting");
            }
            // Only the second end is still queued, because the first was taken above. Its error is
            // the IOException from the broken read.
            Assert.True(ends.TryTake(out end, 5000));
            Assert.IsType<IOException>(end.Error);
        }

        [Fact]
        public void LogLineKeepsTheCommasOfItsMessage()
        {
            using (var server = new ManagementServer())
            {
                var entries = new System.Collections.Concurrent.BlockingCollection<NewLogEntryEventArgs>();
                StartService(server).NewLogEntry += (sender, args) => entries.Add(args);

                // The message itself contains commas. Only the first two fields are split off, and
                // the message keeps its commas.
                server.Send(">LOG:1797178410,I,PUSH: Received control message: 'PUSH_REPLY,route-gateway 127.99.0.1,topology subnet'");
                NewLogEntryEventArgs entry;
                Assert.True(entries.TryTake(out entry, 10000));
                Assert.Equal("PUSH: Received control message: 'PUSH_REPLY,route-gateway 127.99.0.1,topology subnet'", entry.Message);
            }
        }
    }
}
