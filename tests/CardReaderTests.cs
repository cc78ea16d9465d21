using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using TrayApplication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The card reader outcomes of FormWork's credential step, with the card reader stand-in.
    /// </summary>
    [Collection("registry")]
    public class CardReaderTests : IDisposable
    {
        private readonly string _cardReader = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "oi");
        private FormWork _form;

        public void Dispose()
        {
            Ui.Field<NotifyIcon>(_form, "TrayNotifyIcon").Visible = false;
            _form.Dispose();
            Environment.SetEnvironmentVariable("CARD_FILE", null);
            if (Directory.Exists(_cardReader))
            {
                Directory.Delete(_cardReader, true);
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\ALMELIA\HiDrive", false);
        }

        /// <summary>
        /// Starts the status window with card reader login on and stored credentials.
        /// </summary>
        private void Start(bool withCardReader)
        {
            if (withCardReader)
            {
                Directory.CreateDirectory(_cardReader);
                string library = Path.Combine(Path.GetDirectoryName(typeof(FormWork).Assembly.Location), "oi", "oiWrapper64.dll");
                File.Copy(library, Path.Combine(_cardReader, "oiWrapper64.dll"), true);
                File.Copy(library, Path.Combine(_cardReader, "oi64.dll"), true);
            }
            var registry = new AlmeliaRegistry();
            registry.UserRegistry.FirstRun = false;
            registry.UserRegistry.Language = "en-US";
            registry.UserRegistry.CardReaderLogin = true;
            registry.UserRegistry.UserName = "stored";
            registry.UserRegistry.Password = "pw";
            registry.UserRegistry.WebDavPath = "http://localhost/missing";
            registry.Save();
            _form = new FormWork(Ui.Messages);
            _form.Show();
            Application.DoEvents();
        }

        private bool GetCredentials()
        {
            return (bool)Ui.Call(_form, "GetCredentials");
        }

        [Fact]
        public void TheCardGivesTheCredentials()
        {
            string card = Path.Combine(UtilitiesTests.NewTempDirectory(), "card");
            File.WriteAllText(card, "carduser\notp\n");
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
            Ui.Call(_form, "Connect", ConnectionType.WithWebDav);
            Assert.Equal("No card found in the card reader.", Ui.Field<Label>(_form, "LabelText").Text.Trim());
            var special = Ui.Field<Button>(_form, "ButtonSpecial");
            Assert.True(special.Visible);
            Assert.Equal("Continue without card", special.Text);
            Assert.Null(Ui.Field<string>(_form, "_userName"));

            special.PerformClick();
            Assert.Equal("stored", Ui.Field<string>(_form, "_userName"));
        }

        [Fact]
        public void WithoutTheCardReaderTheStoredCredentialsAreUsed()
        {
            Start(false);
            Assert.True(GetCredentials());
            Assert.Equal("stored", Ui.Field<string>(_form, "_userName"));
        }
    }
}
