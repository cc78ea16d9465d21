using System;

namespace OpenVpnManagement
{
	/// <summary>
	/// Error is always null here, since the public constructor passes null.
	/// </summary>
	public class DisconnectedEventArgs : EventArgs
	{
		public DisconnectedEventArgs()
			: this(null)
		{
		}
		
		private DisconnectedEventArgs(Exception error)
		{
			Error = error;
		}

		public Exception Error { get; private set; }
	}
}
