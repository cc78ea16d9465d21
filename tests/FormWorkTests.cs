/*
 * Drives the tray status window through reflection to check four things: how it gathers
 * credentials before a connection, how a VPN connection checks the files it needs beside the
 * program, how menu states survive an open dialog, and how the stored language changes its texts.
 * Each test calls Start first, which writes the user's settings to the registry, optionally copies
 * the card reader libraries into the oi folder beside the executable, and shows the window.
 * Dispose undoes all of it: culture, tray icon, window, the CARD_FILE variable, both folders and
 * the registry key. The registry collection keeps these tests from running at the same time as
 * other classes that use the same key.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using TrayApplication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The status window's own steps before a connection: credentials (with the card reader
    /// stand-in) and the parts a VPN connection needs beside the program.
    /// </summary>
    [Collection("registry")]
    public class FormWorkTests : IDisposable
    {
        /// <summary>
        /// Tests that pass withCardReader create this folder and copy the libraries into it.
        /// Without the folder, the window falls back to the stored credentials, as
        /// WithoutTheCardReaderTheStoredCredentialsAreUsed shows.
        /// </summary>
        private readonly string _cardReader = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "oi");
        /// <summary>
        /// The VPN test fills this folder first with no configuration files, then with two, then
        /// with exactly one.
        /// </summary>
        private readonly string _vpnConfig = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config");
        private FormWork _form;
        /// <summary>
        /// Read once at construction and written back in Dispose, because a test that starts with
        /// de-DE leaves the thread showing German texts.
        /// </summary>
        private readonly System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = _culture;
            // The tray icon is hidden before the window is disposed, so it does not stay in the
            // notification area after the test.
            Ui.Field<NotifyIcon>(_form, "TrayNotifyIcon").Visible = false;
            _form.Dispose();
            Environment.SetEnvironmentVariable("CARD_FILE", null);
            foreach (string folder in new[] { _cardReader, _vpnConfig })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            // With false, no exception is thrown when the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ALMELIA\HiDrive", false);
        }

        /// <summary>
        /// Starts the status window with card reader login on and stored credentials.
        /// </summary>
        private void Start(bool withCardReader, bool cardReaderLogin = true, string language = "en-US")
        {
            if (withCardReader)
            {
                Directory.CreateDirectory(_cardReader);
                // Both target names are copies of one library taken from the oi folder next to the
                // tested assembly.
                string library = Path.Combine(Path.GetDirectoryName(typeof(FormWork).Assembly.Location), "oi", "oiWrapper64.dll");
                File.Copy(library, Path.Combine(_cardReader, "oiWrapper64.dll"), true);
                File.Copy(library, Path.Combine(_cardReader, "oi64.dll"), true);
            }
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.FirstRun = false;
            registry.UserRegistry.Language = language;
            registry.UserRegistry.CardReaderLogin = cardReaderLogin;
            registry.UserRegistry.UserName = "stored";
            registry.UserRegistry.Password = "pw";
            registry.UserRegistry.WebDavPath = "http://localhost/missing";
            // Save must happen before the window is built, because FormWork only receives the
            // messages and reads its settings from the registry.
            registry.Save();
            _form = new FormWork(Ui.Messages);
            _form.Show();
            // Processes the pending window messages so that showing the window has finished before
            // the test reads its private fields.
            Application.DoEvents();
        }

        private bool GetCredentials()
        {
            // Calls the private GetCredentials by name. The tests treat true as "user name and
            // password are set", then check which source they came from.
            return (bool)Ui.Call(_form, "GetCredentials");
        }

        [Fact]
        public void TheCardGivesTheCredentials()
        {
            string card = Path.Combine(UtilitiesTests.NewTempDirectory(), "card");
            // The first line of the card file comes back as the user name and the second as the
            // password, as the two asserts below check.
            File.WriteAllText(card, "carduser\notp\n");
            // Dispose clears this variable again, so later tests see no card.
            Environment.SetEnvironmentVariable("CARD_FILE", card);
            Start(true);
            Assert.True(GetCredentials());
            Assert.Equal("carduser", Ui.Field<string>(_form, "_userName"));
            Assert.Equal("otp", Ui.Field<string>(_form, "_password"));
        }

        [Fact]
        public void WithoutACardTheErrorOffersToContinueWithTheStoredCredentials()
        {
            Start(true);
            // The reader folder exists but CARD_FILE is unset. The connect attempt therefore stops
            // at the card error before any credentials are set, which is why _userName is still
            // null.
            Ui.Call(_form, "Connect", ConnectionType.WithWebDav);
            Assert.Equal("No card found in the card reader.", Ui.Field<Label>(_form, "LabelText").Text.Trim());
            var special = Ui.Field<Button>(_form, "ButtonSpecial");
            Assert.True(special.Visible);
            Assert.Equal("Continue without card", special.Text);
            Assert.Null(Ui.Field<string>(_form, "_userName"));

            // Clicking the special button continues with the user name and password stored in the
            // registry.
            special.PerformClick();
            Assert.Equal("stored", Ui.Field<string>(_form, "_userName"));
        }

        [Fact]
        public void ResetOfTheCardReaderLoginThenAbortStopsAskingForTheCard()
        {
            Start(true);
            // WhenShown registers each handler before the modal dialog opens. The nested dialogs
            // are driven in this order: reset dialog OK, then Abort on the options form.
            Ui.WhenShown<FormOptions>(options =>
            {
                Ui.WhenShown<FormOptionsReset>(dialog =>
                {
                    // Only credentials and language are unticked, so the remaining ticked options,
                    // the card reader login among them, go back to their defaults.
                    Ui.Field<CheckBox>(dialog, "CheckBoxCredentials").Checked = false;
                    Ui.Field<CheckBox>(dialog, "CheckBoxLanguage").Checked = false;
                    Ui.Field<Button>(dialog, "ButtonOK").PerformClick();
                });
                Ui.Call(options, "ButtonReset_Click", options, EventArgs.Empty);
                Ui.Field<Button>(options, "ButtonAbort").PerformClick();
            });
            Ui.Call(_form, "ShowOptionsForm");

            // The reader folder still exists, yet the stored credentials are used. This shows the
            // reset stayed in effect although the options form was aborted.
            Assert.True(GetCredentials());
            Assert.Equal("stored", Ui.Field<string>(_form, "_userName"));
        }

        [Fact]
        public void AStateSetWhileADialogIsOpenStaysInTheMenu()
        {
            // No reader and card login off, so nothing about the card takes part in this test.
            Start(false, false);
            Ui.WhenShown<FormAbout>(about =>
            {
                // The state is set while the About dialog is modal. After it closes, the menu must
                // still show it: Disconnect enabled, Options disabled.
                Ui.Call(_form, "SetStateConnected");
                about.Close();
            });
            Ui.Call(_form, "ContextItemAbout_Click", _form, EventArgs.Empty);
            Assert.True(Ui.Field<ToolStripMenuItem>(_form, "ContextItemDisconnect").Enabled);
            Assert.False(Ui.Field<ToolStripMenuItem>(_form, "ContextItemOptions").Enabled);
        }

        [Fact]
        public void WithoutTheCardReaderTheStoredCredentialsAreUsed()
        {
            Start(false);
            Assert.True(GetCredentials());
            Assert.Equal("stored", Ui.Field<string>(_form, "_userName"));
        }
            /// <summary>
            /// Starts a VPN connection and returns the trimmed status text, where the window
            /// reports why the connection could not start.
            /// </summary>
            private string ConnectWithVpn()
        {
            Ui.Call(_form, "Connect", ConnectionType.WithSmbViaVpn);
            return Ui.Field<Label>(_form, "LabelText").Text.Trim();
        }

        [Fact]
        public void VpnNeedsExactlyOneConfigurationAndOpenVpnBesideTheProgram()
        {
            Start(false, false);
            Directory.CreateDirectory(_vpnConfig);
            // An empty folder gives the message for a missing configuration, followed by the
            // folder path.
            Assert.Equal("No VPN configuration file found in " + _vpnConfig, ConnectWithVpn());

            File.WriteAllText(Path.Combine(_vpnConfig, "one.ovpn"), "client");
            File.WriteAllText(Path.Combine(_vpnConfig, "two.ovpn"), "client");
            Assert.Equal("More than one VPN configuration file found in " + _vpnConfig, ConnectWithVpn());

            File.Delete(Path.Combine(_vpnConfig, "two.ovpn"));
            string message = ConnectWithVpn();
            // With exactly one configuration file the check moves on to the program files.
            // openvpn.exe is listed with its full path in the openVPN folder beside the
            // executable.
            Assert.StartsWith("Missing local components", message);
            Assert.Contains(" - openvpn.exe (" + Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "openVPN", "openvpn.exe") + ")", message);
            // After the failed checks the connection object is still NotConnected.
            Assert.Equal(ConnectionState.NotConnected, Ui.Field<AlmeliaConnection>(_form, "_almeliaConnection").CurrentState);
        }

        [Fact]
        public void AGermanLanguageGivesGermanMenuAndMessageTexts()
        {
            // A stored language of de-DE switches both the menu texts and the message strings.
            Start(false, false, "de-DE");
            Assert.Equal("Beenden", Ui.Field<ToolStripMenuItem>(_form, "ContextItemExit").Text);
            Directory.CreateDirectory(_vpnConfig);
            Assert.Equal("Keine VPN-Konfigurationsdatei gefunden in " + _vpnConfig, ConnectWithVpn());
        }
    }
}
