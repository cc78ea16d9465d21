using System;

namespace OpenVpnManagement
{
	/// <summary>
	/// Error is the failure that ended the connection, or null.
	/// </summary>
	public class DisconnectedEventArgs : EventArgs
	{
		public DisconnectedEventArgs()
			: this(null)
		{
		}
		
		internal DisconnectedEventArgs(Exception error)
		{
			Error = error;
		}

		public Exception Error { get; private set; }
	}
}
