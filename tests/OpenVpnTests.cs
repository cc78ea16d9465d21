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
        internal static OpenVpnConfiguration Configuration(ManagementServer server, string folder)
        {
            return new OpenVpnConfiguration
            {
                ConfigFile = Path.Combine(folder, "client.ovpn"),
                LogFile = Path.Combine(folder, "openvpn.log"),
                ManagementHost = "127.0.0.1",
                ManagementPort = server.Port,
                OpenVpnExecutable = "/bin/true",
                ProcessKillTimeout = 100
            };
        }

        [Fact]
        public void AssignIpStateReachesTheConnectionAsAssigningIPAddress()
        {
            string folder = UtilitiesTests.NewTempDirectory();
            var logger = new Logger(folder, Logger.TypeOfLog.WithSmbViaVpnLog);
            var connection = new AlmeliaConnection(logger, logger, logger, new ResourceManager("TrayApplication.Resources.MessageStrings", typeof(AlmeliaConnection).Assembly));
            using (var server = new ManagementServer())
            {
                connection.StartConnection(ConnectionType.WithSmbViaVpn, Configuration(server, folder), "user", "secret", 0,
                    @"\\localhost\missing", "http://localhost/missing", "Z:", "", 0, "Drive", null);
                server.Send(">STATE:1,ASSIGN_IP,,127.99.0.2,");
                string log = "";
                for (int i = 0; i < 100 && !log.Contains("Trying to connect SMB drive"); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    log = string.Join("", System.Array.ConvertAll(Directory.GetFiles(Path.Combine(folder, "WithSmbViaVpnLog")), File.ReadAllText));
                }
                Assert.Contains("to AssigningIPAddress", log);
                Assert.Contains("Trying to connect SMB drive \"\\\\localhost\\missing\" to \"Z:\"", log);
            }
        }
    }
}
