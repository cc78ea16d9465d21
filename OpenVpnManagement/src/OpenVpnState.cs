/*
 * Connection states reported to callers; most are mapped from OpenVPN state names by
 * OpenVpnStateFactory.
 */
namespace OpenVpnManagement
{
	public enum OpenVpnState
	{
		NotConnected,
		Connecting,
		WaitingForInitialServerResponse,
		AuthenticatingWithServer,
		DownloadingConfigFromServer,
		AssigningIPAddress,
		AddingRoutes,
		Connected,
		Reconnecting,
		Exiting,
		ResolvingServer,
		FatalError
	}
}
