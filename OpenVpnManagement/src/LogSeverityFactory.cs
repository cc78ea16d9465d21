/*
 * Turns a string of severity letters from a log line into combined LogSeverity flags.
 */
namespace OpenVpnManagement
{
	internal static class LogSeverityFactory
	{
		public static LogSeverity GetLogSeverity(string severityText)
		{
			LogSeverity ls = LogSeverity.None;

			// Each letter ORs in its flag, so "IW" gives Information | Warning; characters without
			// a flag add nothing.
			foreach (char c in severityText)
			{
				switch (c)
				{
					case 'I':
						ls |= LogSeverity.Information;
						break;
					case 'F':
						ls |= LogSeverity.FatalError;
						break;
					case 'E':
						break;
					case 'W':
						ls |= LogSeverity.Warning;
						break;
					case 'N':
						ls |= LogSeverity.NonFatalError;
						break;
					case 'D':
						ls |= LogSeverity.Debug;
						break;
				}
			}
			
			return ls;
		}
	}
}
