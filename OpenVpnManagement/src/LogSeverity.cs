/*
 * Bit flags, so one log line can carry several severities.
 */
using System;

namespace OpenVpnManagement
{
	[Flags]
	public enum LogSeverity
	{
		None = 0,
		Information = 0x01,
		FatalError = 0x02,
		NonFatalError = 0x04,
		Warning = 0x08,
		Debug = 0x10
	}
}
