/*
 * Line-based link to a host and port: SendLine writes text, and incoming lines and disconnection
 * arrive as events.
 */
using Utilities;

namespace OpenVpnManagement
{
	public interface ILowLevelConnection
	{
		void Connect(string address, int port);

		event GenericEventHandler<ILowLevelConnection, DisconnectedEventArgs> Disconnected;

		void Disconnect();

		event GenericEventHandler<ILowLevelConnection, ReceivedDataEventArgs> ReceivedData;
    	
		void SendLine(string data);
	}
}
