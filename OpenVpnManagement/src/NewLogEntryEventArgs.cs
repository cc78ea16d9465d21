/*
 * Carries one log line from the OpenVPN process: its severity flags and message text.
 */
using System;

namespace OpenVpnManagement
{
	public class NewLogEntryEventArgs : EventArgs
	{
		public NewLogEntryEventArgs(LogSeverity logSeverity, string message)
		{
			LogSeverity = logSeverity;
			Message = message;
		}

		public LogSeverity LogSeverity { get; set; }

		public string Message { get; set; }
	}
}
