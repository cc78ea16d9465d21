namespace Utilities.ServiceReferenceRunAsAdministratorElevation {
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ALMELIA.HiDrive.ServiceModel", ConfigurationName="ServiceReferenceRunAsAdministratorElevation.IRunAsAdministratorElevation")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IRunAsAdministratorElevation {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/IsServiceAvailable", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/IsServiceAvailableRe" +
            "sponse")]
        bool IsServiceAvailable();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_Start", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_StartResponse" +
            "")]
        bool Process_Start(out int processID, out string processName, System.Diagnostics.ProcessStartInfo startInfo, string securityID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_Kill", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_KillResponse" +
            "")]
        bool Process_Kill(int processID, string processName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_HasExited", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Process_HasExitedRes" +
            "ponse")]
        bool Process_HasExited(int processID, string processName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Drive_SetIcon", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Drive_SetIconResp" +
            "onse")]
        bool Drive_SetIcon(char device, string fileName, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Drive_ResetIcon", ReplyAction="http://ALMELIA.HiDrive.ServiceModel/IRunAsAdministratorElevation/Drive_ResetIconR" +
            "esponse")]
        bool Drive_ResetIcon(char device);
    }
}
