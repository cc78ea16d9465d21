/*
 * A WCF client proxy for the elevation service, built on ClientBase. Each method forwards its
 * arguments unchanged to the matching operation on base.Channel and returns the service's answer.
 */
namespace Utilities.ServiceReferenceRunAsAdministratorElevation {
    
    
    /// <summary>
    /// Client proxy of the elevation service; its endpoint is configured in the program's App.config.
    /// </summary>
    public partial class RunAsAdministratorElevationClient : System.ServiceModel.ClientBase<IRunAsAdministratorElevation>, IRunAsAdministratorElevation {
        
        /// <summary>
        /// The parameterless ClientBase constructor takes the endpoint for this contract from
        /// configuration.
        /// </summary>
        public RunAsAdministratorElevationClient() {
        }
        
        /// <summary>
        /// Accessing base.Channel opens the channel on first use. A failed call surfaces as a WCF
        /// communication exception, not as false.
        /// </summary>
        public bool IsServiceAvailable() {
            return base.Channel.IsServiceAvailable();
        }
        
        /// <summary>
        /// processID and processName are filled from the service's reply and are passed back to
        /// Process_Kill and Process_HasExited.
        /// </summary>
        public bool Process_Start(out int processID, out string processName, System.Diagnostics.ProcessStartInfo startInfo, string securityID) {
            return base.Channel.Process_Start(out processID, out processName, startInfo, securityID);
        }
        
        public bool Process_Kill(int processID, string processName) {
            return base.Channel.Process_Kill(processID, processName);
        }
        
        public bool Process_HasExited(int processID, string processName) {
            return base.Channel.Process_HasExited(processID, processName);
        }
        
        public bool Drive_SetIcon(char device, string fileName, int index) {
            return base.Channel.Drive_SetIcon(device, fileName, index);
        }
        
        public bool Drive_ResetIcon(char device) {
            return base.Channel.Drive_ResetIcon(device);
        }
    }
}
