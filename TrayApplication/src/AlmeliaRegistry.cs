/*
 * UserRegistry holds the user's settings as public fields, each starting from Settings.Default or
 * a literal, and AlmeliaRegistry stores them in the registry by reflection. Each public field
 * becomes one string value under a key in HKEY_CURRENT_USER, named after the field and converted
 * with the type's TypeDescriptor converter in the invariant culture. Load only overwrites fields
 * that have a stored string value, and Save writes every field. Adding a field to UserRegistry
 * therefore makes it persisted with no other change, while renaming one leaves its old stored
 * value unread.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;
using TrayApplication.Properties;

namespace TrayApplication
{
	/// <summary>
	/// The user's settings, with their defaults.
	/// </summary>
	public class UserRegistry
	{
		public bool CardReaderLogin = Settings.Default.CardReaderLogin;
		public char DriveLetter = Settings.Default.DriveLetter;
		/// <summary>
		/// The only default here that is not a literal or a Settings value is this true, and a
		/// stored "False" replaces it on Load.
		/// </summary>
		public bool FirstRun = true;
		public string Language = CultureInfo.CurrentCulture.Name;
		public bool OpenFolderAfterLogin = Settings.Default.OpenFolderAfterLogin;
		public string Password = Settings.Default.Password;
		public string RsyncSshPath = "<UserName>@localhost:";
		public bool ShowState = Settings.Default.ShowState;
		public string SmbPath = Settings.Default.SmbPath;
		public bool SyncActive;
		public string SyncCwRsyncArguments = "-rtv -e \"plink -batch -pw <Password>\"";
		public string SyncDestinationDirectory = string.Empty;
		public DateTime SyncLastSuccessfulStart = Settings.Default.SyncLastSuccessfulStart;
		public bool SyncLogging;
		public bool SyncOutput;
		public bool SyncPurge;
		public bool SyncReverseNextSynchronization;
		public string SyncRobocopyArguments = "/E /R:1 /W:1";
		public string SyncSourceDirectory = string.Empty;
		public TimeSpan SyncTime = Settings.Default.SyncTime;
		public string UserName = Settings.Default.UserName;
		public string WebDavPath = Settings.Default.WebDavPath;
	}

	/// <summary>
	/// Loads and saves the user's settings in HKEY_CURRENT_USER, one value per member of UserRegistry.
	/// </summary>
	public class AlmeliaRegistry
	{
		/// <summary>
		/// Relative to HKEY_CURRENT_USER, so each Windows user has separate settings.
		/// </summary>
		private const string KeyName = @"Software\ALMELIA\HiDrive";

		public AlmeliaRegistry()
		{
			UserRegistry = new UserRegistry();
		}

		/// <summary>
		/// Load writes into whatever instance this holds at the time, and Save reads from it.
		/// </summary>
		public UserRegistry UserRegistry { get; set; }

		/// <summary>
		/// Reads the stored settings; members without a stored value keep their defaults.
		/// </summary>
		/// <returns><c>false</c> if no settings are stored yet.</returns>
		public bool Load()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
			{
				// A missing key and a key with no values both count as nothing stored, and every
				// field keeps its default.
				if (key == null || key.ValueCount == 0)
				{
					return false;
				}
				// Every field of UserRegistry is a public instance field, so each one is visited,
				// and both Load and Save walk the same set.
				foreach (FieldInfo field in typeof(UserRegistry).GetFields())
				{
					// A value of any other registry kind reads as null here and is skipped; Save
					// always writes strings.
					string value = key.GetValue(field.Name) as string;
					if (value != null)
					{
						// Text is parsed back by the field's converter, so "True" becomes true and
						// "Z" becomes the char 'Z'. Unparseable text throws out of Load, and
						// fields set earlier in the loop stay changed.
						field.SetValue(UserRegistry, TypeDescriptor.GetConverter(field.FieldType).ConvertFromInvariantString(value));
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Writes all settings.
		/// </summary>
		public void Save()
		{
			// Opens the key for writing and creates it on first save.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
			{
				foreach (FieldInfo field in typeof(UserRegistry).GetFields())
				{
					string value = TypeDescriptor.GetConverter(field.FieldType).ConvertToInvariantString(field.GetValue(UserRegistry));
					// Stored as REG_SZ, the only kind Load reads back.
					key.SetValue(field.Name, value, RegistryValueKind.String);
				}
			}
		}
	}
}
