/*
 * Maps an OpenVPN state name, matched exactly and case-sensitively, to an OpenVpnState.
 */
using System;

namespace OpenVpnManagement
{
	internal static class OpenVpnStateFactory
	{
		#region Methods (1)

		/// <summary>
		/// No name yields NotConnected or FatalError; the service sets those itself.
		/// </summary>
		public static OpenVpnState GetState(string stateText)
		{
			switch (stateText)
			{
				case "RESOLVE":
					return OpenVpnState.ResolvingServer;
				// Two names share Connecting, so a change between them raises no StateChanged.
				case "CONNECTING":
				case "TCP_CONNECT":
					return OpenVpnState.Connecting;
				case "WAIT":
					return OpenVpnState.WaitingForInitialServerResponse;
				case "AUTH":
					return OpenVpnState.AuthenticatingWithServer;
				case "GET_CONFIG":
					return OpenVpnState.DownloadingConfigFromServer;
				case "ASSIGN_IP":
					return OpenVpnState.AssigningIPAddress;
				case "ADD_ROUTES":
					return OpenVpnState.AddingRoutes;
				case "CONNECTED":
					return OpenVpnState.Connected;
				case "RECONNECTING":
					return OpenVpnState.Reconnecting;
				case "EXITING":
					return OpenVpnState.Exiting;
				default:
					// Other names throw; the receive handler ignores a state line that names one.
					throw new NotSupportedException("State text \"" + stateText + "\" is not supported");
			}
		}

		#endregion Methods
	}
}
