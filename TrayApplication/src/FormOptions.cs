/*
 * Edits the per-user settings held in Registry.UserRegistry: the SMB and WebDAV paths, the drive
 * letter, stored credentials, language, card reader login, the state display mode and an autostart
 * shortcut. On load, FillDropDown builds the drive and language lists before FillForm, because
 * FillForm selects entries by searching those lists. Controls get registry values, or
 * Settings.Default values where the registry is empty. Save and OK write the controls back through
 * FillProperties and Registry.Save. Reset copies the defaults picked in a FormOptionsReset dialog
 * into the registry, saves, and refills the form. Autostart is a shortcut file in the startup
 * folder, found by its file name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using TrayApplication.Properties;
using Utilities;

namespace TrayApplication
{
	public partial class FormOptions : Form
	{
		public AlmeliaRegistry Registry { get; set; }
		/// <summary>
		/// Set to true whenever a save or reset has written the registry; nothing here sets it back
		/// to false.
		/// </summary>
		public bool Submitted;
		private ResourceManager _resourceManager;
		/// <summary>
		/// When false, the WebDAV field is hidden and the reset dialog is told not to reset that
		/// path.
		/// </summary>
		private bool _webDavAvailable = true;

		public FormOptions(AlmeliaRegistry registry, ResourceManager resourceManager, bool webDavAvailable)
		{
			Registry = registry;
			_resourceManager = resourceManager;
			_webDavAvailable = webDavAvailable;

			InitializeComponent();
		}

		private void FormOptions_Load(object sender, EventArgs e)
		{
			try
			{
				FillDropDown();
				FillForm();
				// Hidden WebDAV controls are still filled and still read by FillProperties, so the
				// stored path is written back on save.
				if (!_webDavAvailable)
				{
					LabelCaptionWebDavPath.Enabled = false;
					LabelCaptionWebDavPath.Visible = false;
					TextBoxWebDavPath.Enabled = false;
					TextBoxWebDavPath.Visible = false;				
				}
				
				// FillForm has already checked this box, and hiding it does not change Checked, so
				// a save keeps writing true.
				if ( Registry.UserRegistry.CardReaderLogin )
				{
					CheckBoxCardReaderLogin.Enabled = false;
					CheckBoxCardReaderLogin.Visible = false;
				}
			}
			catch (Exception ex)
			{
				// Any failure while filling is shown as text, and the form stays open with
				// whatever was filled.
				MessageBox.Show(ex.ToString());
			}
		}

		private void FillDropDown()
		{
			// Letters are tried from Z down to A, but the combo box is sorted, so the order of
			// adding does not matter. For example, with C and D in use and E free, "E:" is listed.
			List<DriveInfo> listOfDrives = new List<DriveInfo>();

			int ascii_A = Convert.ToInt32('A');
			int ascii_Z = Convert.ToInt32('Z');

			for (int ascii = ascii_Z; ascii >= ascii_A; ascii--)
			{
				try
				{
					listOfDrives.Add(new DriveInfo(Convert.ToChar(ascii).ToString()));
				}
				catch (ArgumentException)
				{
					// A letter without any drive (DriveInfo refuses it under Mono) is free, like
					// NoRootDirectory on Windows.
					DropDownDriveLetter.Items.Add(Convert.ToChar(ascii).ToString() + ":");
				}
			}

			foreach (DriveInfo drive in listOfDrives)
			{
				// Only letters with no root directory are offered, and the saved letter, so the
				// letter this tool maps stays in the list while it is in use.
				if (drive.DriveType == DriveType.NoRootDirectory || char.ToUpper(drive.Name[0]) == Registry.UserRegistry.DriveLetter)
				{
					DropDownDriveLetter.Items.Add(drive.Name.Substring(0, 1).ToUpper() + ":");
				}
			}

			//eng_US
			CultureInfo engUS = new CultureInfo(Resources.LanguageEnglishUS);
			// Each culture is built from a name kept in the resources, so the list offers exactly
			// these three languages.
			CultureInfo deDE = new CultureInfo(Resources.LanguageGermanDE);
			CultureInfo nlNL = new CultureInfo(Resources.LanguageDutchNL);

			List<CultureInfo> cis = new List<CultureInfo>();
			cis.Add(engUS);
			cis.Add(deDE);
			cis.Add(nlNL);

			List<LanguageDropDownItem> languages = new List<LanguageDropDownItem>();
			foreach (CultureInfo ci in cis)
			{
				LanguageDropDownItem itm = new LanguageDropDownItem(ci);
				languages.Add(itm);
			}
			// A bound combo box cannot sort itself, so the list is sorted by the shown name.
			languages.Sort((first, second) => string.Compare(first.Name, second.Name, StringComparison.CurrentCulture));
			DropDownLanguages.DataSource = languages;
		}

		private void ButtonAbort_Click(object sender, EventArgs e)
		{
			// A save or reset made before is already stored and stays submitted.
			Close();
		}

		private void ButtonOK_Click(object sender, EventArgs e)
		{
			// Stores the values first, then closes; the designer gives this button DialogResult
			// OK.
			ButtonSave_Click(sender, e);
			Close();
		}

		private void ButtonSave_Click(object sender, EventArgs e)
		{
			FillProperties();
			Submitted = true;
		}

		private void ButtonReset_Click(object sender, EventArgs e)
		{
			FormOptionsReset dlg = new FormOptionsReset();

			dlg.webDavPath = _webDavAvailable;
			// When the check box already matches the default, the dialog starts with the card
			// reader reset turned off.
			if (CheckBoxCardReaderLogin.Checked == Settings.Default.CardReaderLogin)
				dlg.cardReaderLogin = false;

			dlg.ShowDialog();

			if (dlg.submitted)
			{
				if (dlg.smbPath)
					Registry.UserRegistry.SmbPath = Settings.Default.SmbPath;

				if (dlg.webDavPath)
					Registry.UserRegistry.WebDavPath = Settings.Default.WebDavPath;

				if (dlg.driveLetter)
					Registry.UserRegistry.DriveLetter = Settings.Default.DriveLetter;

				if (dlg.openFolderAfterLogin)
					Registry.UserRegistry.OpenFolderAfterLogin = Settings.Default.OpenFolderAfterLogin;

				if (dlg.cardReaderLogin)
					Registry.UserRegistry.CardReaderLogin = Settings.Default.CardReaderLogin;

				if (dlg.credentials)
				{
					Registry.UserRegistry.UserName = Settings.Default.UserName;
					Registry.UserRegistry.Password = Settings.Default.Password;
				}

				// The default decides the shortcut: if autostart is on by default it is recreated,
				// otherwise any existing one is deleted.
				if (dlg.autostart)
				{
					if (Settings.Default.AutoStart)
					{
						CreateAutoStart();
					}
					else
					{
						CheckForAutoStart(true);
					}
				}

				if (dlg.showState)
					Registry.UserRegistry.ShowState = Settings.Default.ShowState;

				// The language reset takes the current culture name rather than a stored default,
				// and warns only when the value changes.
				if (dlg.language && Registry.UserRegistry.Language != CultureInfo.CurrentCulture.Name)
				{
					Registry.UserRegistry.Language = CultureInfo.CurrentCulture.Name;
					MessageBox.Show(_resourceManager.GetString(Resources.RestartNeededForNewLanguage));
				}

				// After saving, the form is refilled so the controls show the values that were
				// just reset.
				Registry.Save();
				Submitted = true;
				FillForm();
			}
			dlg.Dispose();
		}

		private void CheckBoxSaveCredentials_CheckedChanged(object sender, EventArgs e)
		{
			TextBoxUserName.Enabled = CheckBoxSaveCredentials.Checked;
			TextBoxPassword.Enabled = CheckBoxSaveCredentials.Checked;
			if (!CheckBoxSaveCredentials.Checked)
			{
				// Clearing both boxes makes FillProperties store empty credentials on the next
				// save.
				TextBoxUserName.Text = string.Empty;
				TextBoxPassword.Text = string.Empty;
			}
		}

		private void FillForm()
		{
			// An empty registry path is shown as the default, so a save writes the default back
			// unless the user changes it.
			if (Registry.UserRegistry.SmbPath.Length > 0)
			{
				TextBoxSmbPath.Text = Registry.UserRegistry.SmbPath;
			}
			else
			{
				TextBoxSmbPath.Text = Settings.Default.SmbPath;
			}

			if (Registry.UserRegistry.WebDavPath.Length > 0)
			{
				TextBoxWebDavPath.Text = Registry.UserRegistry.WebDavPath;
			}
			else
			{
				TextBoxWebDavPath.Text = Settings.Default.WebDavPath;
			}

			// The saved letter is listed even while in use, so it stays selected. Otherwise the
			// default letter is used, and failing that the first item, which is the lowest free
			// letter since the list is sorted.
			if (Registry.UserRegistry.DriveLetter.ToString().Length > 0 && DropDownDriveLetter.FindStringExact(Registry.UserRegistry.DriveLetter + ":") >= 0)
			{
				DropDownDriveLetter.SelectedIndex = DropDownDriveLetter.FindStringExact(Registry.UserRegistry.DriveLetter + ":");
			}
			else if (DropDownDriveLetter.FindStringExact(Settings.Default.DriveLetter + ":") >= 0)
			{
				DropDownDriveLetter.SelectedIndex = DropDownDriveLetter.FindStringExact(Settings.Default.DriveLetter + ":");
			}
			else
			{
				DropDownDriveLetter.SelectedIndex = 0;
			}

			CheckBoxOpenFolderAfterLogin.Checked = Registry.UserRegistry.OpenFolderAfterLogin;
			CheckBoxCardReaderLogin.Checked = Registry.UserRegistry.CardReaderLogin;

			// Credentials count as stored only when both name and password are non-empty;
			// otherwise the box is unchecked and both fields are cleared.
			if (Registry.UserRegistry.UserName.Length > 0 && Registry.UserRegistry.Password.Length > 0)
			{
				CheckBoxSaveCredentials.Checked = true;
				TextBoxUserName.Text = Registry.UserRegistry.UserName;
				TextBoxPassword.Text = Registry.UserRegistry.Password;
			}
			else
			{
				CheckBoxSaveCredentials.Checked = false;
				TextBoxUserName.Text = string.Empty;
				TextBoxPassword.Text = string.Empty;
			}

			// The check box reflects whether the shortcut file exists, not a registry value.
			CheckBoxAutostart.Checked = CheckForAutoStart();

			if (Registry.UserRegistry.ShowState)
			{
				RadioButtonShowState.Checked = true;
			}
			else
			{
				RadioButtonShowError.Checked = true;
			}

			int retVal = 0;
			// The language is matched by the culture's DisplayName; with no match the current
			// selection is kept.
			if ((retVal = DropDownLanguages.FindStringExact((new CultureInfo(Registry.UserRegistry.Language)).DisplayName)) >= 0)
				DropDownLanguages.SelectedIndex = retVal;
		}

		private void FillProperties()
		{
			if (TextBoxSmbPath.Text.Length > 0 )
			{
				Registry.UserRegistry.SmbPath = TextBoxSmbPath.Text;
			}
			else
			{
				Registry.UserRegistry.SmbPath = Settings.Default.SmbPath;
			}

			if (TextBoxWebDavPath.Text.Length > 0)
			{
				Registry.UserRegistry.WebDavPath = TextBoxWebDavPath.Text;
			}
			else
			{
				Registry.UserRegistry.WebDavPath = Settings.Default.WebDavPath;
			}

			// The first character of an item such as "E:" gives the letter 'E'; an item has to be
			// selected.
			Registry.UserRegistry.DriveLetter = DropDownDriveLetter.SelectedItem.ToString()[0];
			Registry.UserRegistry.OpenFolderAfterLogin = CheckBoxOpenFolderAfterLogin.Checked;
			Registry.UserRegistry.CardReaderLogin = CheckBoxCardReaderLogin.Checked;

			// A name without a password, or a password without a name, clears both stored values.
			if (TextBoxUserName.Text.Length > 0 && TextBoxPassword.Text.Length > 0)
			{
				Registry.UserRegistry.UserName = TextBoxUserName.Text;
				Registry.UserRegistry.Password = TextBoxPassword.Text;
			}
			else
			{
				Registry.UserRegistry.UserName = string.Empty;
				Registry.UserRegistry.Password = string.Empty;
			}

			if (CheckBoxAutostart.Checked)
			{
				CreateAutoStart();
			}
			else
			{
				// An unchecked box deletes any existing shortcut.
				CheckForAutoStart(true);
			}

			Registry.UserRegistry.ShowState = RadioButtonShowState.Checked;

			// The new language takes effect only after a restart, which the message says; an
			// unchanged selection shows nothing.
			if (DropDownLanguages.SelectedItem != null &&  Registry.UserRegistry.Language != ((LanguageDropDownItem)DropDownLanguages.SelectedItem).ToCultureCode())
			{
				Registry.UserRegistry.Language = ((LanguageDropDownItem)DropDownLanguages.SelectedItem).ToCultureCode();
				MessageBox.Show(_resourceManager.GetString(Resources.RestartNeededForNewLanguage));
			}
			// Every save clears FirstRun, whatever else changed.
			Registry.UserRegistry.FirstRun = false;
			Registry.Save();
		}

		private bool CheckForAutoStart()
		{
			return CheckForAutoStart(false);
		}

		private bool CheckForAutoStart(bool autoDelete)
		{
			// Gets the startup folder path; the scan below looks only at its files.
			string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
			// Without a startup folder (Mono) there is no entry to find or delete.
			if (string.IsNullOrEmpty(startup))
			{
				return false;
			}
			string[] files = Directory.GetFiles(startup);

			bool autoStartExists = false;

			// Each file name is compared with == against the configured shortcut name, so the
			// match is case-sensitive. With autoDelete every match is deleted, and the result
			// tells whether any was found.
			for (int i = 0; i < files.Count(); i++)
			{
				if (Path.GetFileName(files[i]) == Settings.Default.AutoStartLinkFileName)
				{
					if (autoDelete)
					{
						File.Delete(files[i]);
					}
					autoStartExists = true;
				}
			}
			return autoStartExists;
		}

		private bool CreateAutoStart()
		{
			// Any existing shortcut is deleted first, so a failed save below leaves no shortcut
			// and returns false.
			CheckForAutoStart(true);

			try
			{
				using (ShellLink shortcut = new ShellLink())
				{
					shortcut.Target = Application.ExecutablePath;
					shortcut.WorkingDirectory = Application.StartupPath;
					shortcut.DisplayMode = ShellLink.LinkDisplayMode.edmNormal;
				
					// The shortcut goes into the startup folder under the configured file name and
					// points at the running executable.
					shortcut.Save(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Settings.Default.AutoStartLinkFileName));
				}

				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
