/*
 * Fills the options form through reflection and checks what reaches the registry. The tests cover
 * a full round trip of saved options, credential fields that start disabled when none are saved,
 * and a reset that restores only the ticked options. Stored reloads the key into a new registry
 * object, so each check sees what was saved, not the object the form edited. Dispose removes the
 * key after each test.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using TrayApplication;
using TrayApplication.Properties;
using Xunit;

namespace Tests
{
    [Collection("registry")]
    public class OptionsTests : IDisposable
    {
        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ALMELIA\HiDrive", false);
        }

        private static FormOptions ShowOptions(AlmeliaRegistry registry)
        {
            // Shown without a modal loop, so the test can set controls and click buttons directly.
            var form = new FormOptions(registry, Ui.Messages, true);
            form.Show();
            return form;
        }

        private static AlmeliaRegistry Stored()
        {
            var registry = new AlmeliaRegistry();
            // Load returns true only when settings were saved to the key.
            Assert.True(registry.Load());
            return registry;
        }

        [Fact]
        public void OptionsAreStoredAndShownAgainOnTheNextStart()
        {
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.Language = "en-US";
            var form = ShowOptions(registry);
            Ui.Field<TextBox>(form, "TextBoxSmbPath").Text = @"\\localhost\share\<UserName>";
            // An emptied WebDAV path is stored as the default from Settings, not as an empty
            // string, as checked below.
            Ui.Field<TextBox>(form, "TextBoxWebDavPath").Text = "";
            var letters = Ui.Field<ComboBox>(form, "DropDownDriveLetter");
            letters.SelectedIndex = letters.FindStringExact("Q:");
            Ui.Field<CheckBox>(form, "CheckBoxOpenFolderAfterLogin").Checked = true;
            Ui.Field<CheckBox>(form, "CheckBoxSaveCredentials").Checked = true;
            Ui.Field<TextBox>(form, "TextBoxUserName").Text = "bob";
            Ui.Field<TextBox>(form, "TextBoxPassword").Text = "secret";
            // Choosing to show errors stores ShowState as false.
            Ui.Field<RadioButton>(form, "RadioButtonShowError").Checked = true;
            // OK stores the options, and FirstRun is then false.
            Ui.Field<Button>(form, "ButtonOK").PerformClick();

            var stored = Stored();
            Assert.False(stored.UserRegistry.FirstRun);
            Assert.Equal(@"\\localhost\share\<UserName>", stored.UserRegistry.SmbPath);
            Assert.Equal(Settings.Default.WebDavPath, stored.UserRegistry.WebDavPath);
            Assert.Equal('Q', stored.UserRegistry.DriveLetter);
            Assert.True(stored.UserRegistry.OpenFolderAfterLogin);
            Assert.Equal("bob", stored.UserRegistry.UserName);
            Assert.Equal("secret", stored.UserRegistry.Password);
            Assert.False(stored.UserRegistry.ShowState);
            Assert.Equal("en-US", stored.UserRegistry.Language);

            form = ShowOptions(stored);
            Assert.Equal(@"\\localhost\share\<UserName>", Ui.Field<TextBox>(form, "TextBoxSmbPath").Text);
            Assert.Equal("Q:", Ui.Field<ComboBox>(form, "DropDownDriveLetter").Text);
            Assert.Equal("bob", Ui.Field<TextBox>(form, "TextBoxUserName").Text);
            Assert.True(Ui.Field<RadioButton>(form, "RadioButtonShowError").Checked);
            // The stored culture name en-US appears in the language list under its display name.
            Assert.Equal("English (United States)", Ui.Field<ComboBox>(form, "DropDownLanguages").Text);

            // Unticking save credentials empties both credential fields at once, and Save then
            // stores an empty user name.
            Ui.Field<CheckBox>(form, "CheckBoxSaveCredentials").Checked = false;
            Assert.Equal("", Ui.Field<TextBox>(form, "TextBoxUserName").Text);
            Assert.Equal("", Ui.Field<TextBox>(form, "TextBoxPassword").Text);
            Ui.Field<Button>(form, "ButtonSave").PerformClick();
            Assert.Equal("", Stored().UserRegistry.UserName);
            form.Close();
        }

        [Fact]
        public void WithoutSavedCredentialsTheirFieldsStartDisabled()
        {
            var form = ShowOptions(new AlmeliaRegistry());
            // The states are read before Close, while the controls still exist. A new registry
            // object holds no saved credentials.
            bool[] states = { Ui.Field<CheckBox>(form, "CheckBoxSaveCredentials").Checked, Ui.Field<TextBox>(form, "TextBoxUserName").Enabled, Ui.Field<TextBox>(form, "TextBoxPassword").Enabled };
            form.Close();
            Assert.Equal(new[] { false, false, false }, states);
        }

        [Fact]
        public void ResetPutsTheTickedOptionsBackToTheirDefaults()
        {
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.Language = "en-US";
            registry.UserRegistry.SmbPath = @"\\localhost\other";
            registry.UserRegistry.DriveLetter = 'Q';
            registry.UserRegistry.ShowState = false;
            registry.UserRegistry.UserName = "bob";
            registry.UserRegistry.Password = "secret";
            var form = ShowOptions(registry);

            Ui.WhenShown<FormOptionsReset>(dialog =>
            {
                // Drive letter, credentials and language stay unticked, so Q and bob are kept. The
                // SMB path and ShowState go back to their defaults.
                Ui.Field<CheckBox>(dialog, "CheckBoxDriveLetter").Checked = false;
                Ui.Field<CheckBox>(dialog, "CheckBoxCredentials").Checked = false;
                Ui.Field<CheckBox>(dialog, "CheckBoxLanguage").Checked = false;
                Ui.Field<Button>(dialog, "ButtonOK").PerformClick();
            });
            // The click handler is called by name. The WhenShown handler above drives the modal
            // reset dialog it opens.
            Ui.Call(form, "ButtonReset_Click", form, EventArgs.Empty);

            var stored = Stored();
            Assert.Equal(Settings.Default.SmbPath, stored.UserRegistry.SmbPath);
            Assert.Equal(Settings.Default.ShowState, stored.UserRegistry.ShowState);
            Assert.Equal('Q', stored.UserRegistry.DriveLetter);
            Assert.Equal("bob", stored.UserRegistry.UserName);
            // The open form shows the reset SMB path as well, not only the registry.
            Assert.Equal(Settings.Default.SmbPath, Ui.Field<TextBox>(form, "TextBoxSmbPath").Text);
            form.Close();
        }
    }
}
