/*
 * Settings for starting one OpenVPN process and reaching its management interface.
 */
using System;

namespace OpenVpnManagement
{
    public class OpenVpnConfiguration
    {
        public string ConfigFile { get; set; }
        public string LogFile { get; set; }
        public string ManagementHost { get; set; }
        public int ManagementPort { get; set; }
        public string OpenVpnExecutable { get; set; }
        /// <summary>
        /// Read by Disconnect as the wait before a forced kill, counted in 10 ms polls, so 3000
        /// waits about 3 s.
        /// </summary>
        public int ProcessKillTimeout { get; set; }

        /// <summary>
        /// One labelled setting per line, for logging.
        /// </summary>
        public override string ToString()
        {
            return "OpenVPN Config File: " + ConfigFile + Environment.NewLine +
                "OpenVPN Log File: " + LogFile + Environment.NewLine +
                "Management Host: " + ManagementHost + Environment.NewLine +
                "Management Port: " + ManagementPort + Environment.NewLine +
                "OpenVPN Executable: " + OpenVpnExecutable + Environment.NewLine +
                "Process Kill Timeout: " + ProcessKillTimeout + Environment.NewLine;
        }
    }
}
