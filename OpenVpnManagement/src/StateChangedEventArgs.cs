/*
 * Describes a state transition; Description holds semicolon-joined fields of a state line, a log
 * message, or empty text.
 */
using System;

namespace OpenVpnManagement
{
	public class StateChangedEventArgs : EventArgs
	{
		public StateChangedEventArgs(OpenVpnState oldState, OpenVpnState newState, string description)
		{
			OldState = oldState;
			NewState = newState;
			Description = description;
		}
		
		public string Description { get; set; }

		public OpenVpnState NewState { get; private set; }

		public OpenVpnState OldState { get; private set; }
	}
}
