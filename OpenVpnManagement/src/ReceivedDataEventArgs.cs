/*
 * Holds one line of text read from the connection.
 */
using System;

namespace OpenVpnManagement
{
	public class ReceivedDataEventArgs : EventArgs
	{
		public ReceivedDataEventArgs(string data)
		{
			Data = data;
		}
		
		public string Data { get; private set; }
	}
}
