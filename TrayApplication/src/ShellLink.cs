using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TrayApplication
{
	/// <summary>
	/// A shell shortcut (.lnk file), written through the shell's IShellLink COM object. Creating it
	/// throws where there is no COM.
	/// </summary>
	public class ShellLink : IDisposable
	{
		public enum LinkDisplayMode
		{
			edmNormal = 1
		}

		[ComImport, Guid("00021401-0000-0000-C000-000000000046")]
		private class CShellLink
		{
		}

		/// <summary>
		/// IShellLinkW in its vtable order; the slots this class does not call take no arguments.
		/// </summary>
		[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
		private interface IShellLinkW
		{
			void GetPath();
			void GetIDList();
			void SetIDList();
			void GetDescription();
			void SetDescription();
			void GetWorkingDirectory();
			void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string dir);
			void GetArguments();
			void SetArguments();
			void GetHotkey();
			void SetHotkey();
			void GetShowCmd();
			void SetShowCmd(int showCmd);
			void GetIconLocation();
			void SetIconLocation();
			void SetRelativePath();
			void Resolve();
			void SetPath([MarshalAs(UnmanagedType.LPWStr)] string file);
		}

		private IShellLinkW _link = (IShellLinkW)new CShellLink();

		public string Target
		{
			set { _link.SetPath(value); }
		}

		public string WorkingDirectory
		{
			set { _link.SetWorkingDirectory(value); }
		}

		public LinkDisplayMode DisplayMode
		{
			set { _link.SetShowCmd((int)value); }
		}

		public void Save(string fileName)
		{
			((IPersistFile)_link).Save(fileName, true);
		}

		public void Dispose()
		{
			if (_link != null)
			{
				Marshal.ReleaseComObject(_link);
				_link = null;
			}
		}
	}
}
