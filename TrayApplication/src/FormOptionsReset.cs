/*
 * Dialog that lets the user pick which settings to reset. The caller sets any of the public flags
 * to false before showing it, to hide that option. The user then checks or unchecks the remaining
 * boxes, and those choices are written back into the same flags. After the form closes, the caller
 * reads `submitted` and the flags.
 */
using System;
using System.Windows.Forms;

namespace TrayApplication
{
    public partial class FormOptionsReset : Form
    {
        /// <summary>
        /// Each flag has two roles. Before the form loads, false hides and disables its checkbox.
        /// After that, the flag holds the checkbox state, so a hidden option stays false and a
        /// shown one starts true because the designer pre-checks every box.
        /// </summary>
        public bool smbPath = true;
        public bool webDavPath = true;
        public bool driveLetter = true;
        public bool openFolderAfterLogin = true;
        public bool cardReaderLogin = true;
        public bool credentials = true;
        public bool autostart = true;
        public bool showState = true;
        public bool language = true;
        /// <summary>
        /// Only the OK button sets this to true. Closing through Abort, Escape or the window's
        /// close button leaves it false, so the caller can ignore the flags.
        /// </summary>
        public bool submitted = false;

        public FormOptionsReset()
        {
            InitializeComponent();
        }

        //on formload
        private void FormOptionsReset_Load(object sender, EventArgs e)
        {
            // This runs once, when the form first loads, so the flags must be set before the form
            // is shown. Changing them later does not hide any boxes.
            CheckBoxSmbPath.Enabled = smbPath;
            CheckBoxSmbPath.Visible = smbPath;
            CheckBoxWebDavPath.Enabled = webDavPath;
            CheckBoxWebDavPath.Visible = webDavPath;
            CheckBoxDriveLetter.Enabled = driveLetter;
            CheckBoxDriveLetter.Visible = driveLetter;
            CheckBoxOpenFolderAfterLogin.Enabled = openFolderAfterLogin;
            CheckBoxOpenFolderAfterLogin.Visible = openFolderAfterLogin;
            CheckBoxCardReaderLogin.Enabled = cardReaderLogin;
            CheckBoxCardReaderLogin.Visible = cardReaderLogin;
            CheckBoxCredentials.Enabled = credentials;
            CheckBoxCredentials.Visible = credentials;
            CheckBoxAutostart.Enabled = autostart;
            CheckBoxAutostart.Visible = autostart;
            CheckBoxShowState.Enabled = showState;
            CheckBoxShowState.Visible = showState;
            CheckBoxLanguage.Enabled = language;
            CheckBoxLanguage.Visible = language;
        }

        //on click function
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The flag is set before the shared close path runs, so it is already true when the
            // caller resumes after the dialog closes.
            submitted = true;
            ButtonAbort_Click(sender, e);
        }

        private void ButtonAbort_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CheckBoxSmbPath_CheckedChanged(object sender, EventArgs e)
        {
            // Each handler keeps its flag equal to its checkbox. The designer attaches the
            // handlers after setting Checked to true, so they fire only for user changes.
            smbPath = (sender as CheckBox).Checked;
        }

        private void CheckBoxWebDavPath_CheckedChanged(object sender, EventArgs e)
        {
            webDavPath = (sender as CheckBox).Checked;
        }

        private void CheckBoxDriveLetter_CheckedChanged(object sender, EventArgs e)
        {
            driveLetter = (sender as CheckBox).Checked;
        }

        private void CheckBoxOpenFolderAfterLogin_CheckedChanged(object sender, EventArgs e)
        {
            openFolderAfterLogin = (sender as CheckBox).Checked;
        }

        private void CheckBoxCardReaderLogin_CheckedChanged(object sender, EventArgs e)
        {
            cardReaderLogin = (sender as CheckBox).Checked;
        }

        private void CheckBoxCredentials_CheckedChanged(object sender, EventArgs e)
        {
            credentials = (sender as CheckBox).Checked;
        }

        private void CheckBoxAutostart_CheckedChanged(object sender, EventArgs e)
        {
            autostart = (sender as CheckBox).Checked;
        }

        private void CheckBoxShowStatus_CheckedChanged(object sender, EventArgs e)
        {
            showState = (sender as CheckBox).Checked;
        }

        private void CheckBoxLanguage_CheckedChanged(object sender, EventArgs e)
        {
            language = (sender as CheckBox).Checked;
        }
    }
}
