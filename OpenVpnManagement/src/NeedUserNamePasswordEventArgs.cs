/*
 * Carries a credential request to handlers, who fill UserName and Password or set Cancel;
 * LastLoginFailed says the previous attempt was rejected.
 */
using System;

namespace OpenVpnManagement
{
	public class NeedUserNamePasswordEventArgs : EventArgs
	{
		public NeedUserNamePasswordEventArgs()
		{
		}

		public NeedUserNamePasswordEventArgs(bool lastLoginFailed)
		{
			LastLoginFailed = lastLoginFailed;
		}

		public bool Cancel { get; set; }

		public bool LastLoginFailed { get; set; }

		public string Password { get; set; }

		public string UserName { get; set; }
	}
}
