using System.ComponentModel;
using System.Windows.Forms;

namespace TrayApplication
{
    partial class FormOptionsReset
    {
        private IContainer components = null;

        private Button ButtonOK;
        private Button ButtonAbort;
        private CheckBox CheckBoxSmbPath;
        private CheckBox CheckBoxDriveLetter;
        private CheckBox CheckBoxCredentials;
        private CheckBox CheckBoxShowState;
        private CheckBox CheckBoxAutostart;
        private CheckBox CheckBoxOpenFolderAfterLogin;
        private CheckBox CheckBoxCardReaderLogin;
        private CheckBox CheckBoxLanguage;
        private CheckBox CheckBoxWebDavPath;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormOptionsReset));
            this.ButtonOK = new Button();
            this.ButtonAbort = new Button();
            this.CheckBoxSmbPath = new CheckBox();
            this.CheckBoxDriveLetter = new CheckBox();
            this.CheckBoxCredentials = new CheckBox();
            this.CheckBoxShowState = new CheckBox();
            this.CheckBoxAutostart = new CheckBox();
            this.CheckBoxOpenFolderAfterLogin = new CheckBox();
            this.CheckBoxCardReaderLogin = new CheckBox();
            this.CheckBoxLanguage = new CheckBox();
            this.CheckBoxWebDavPath = new CheckBox();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            resources.ApplyResources(this.ButtonOK, "ButtonOK");
            this.ButtonOK.DialogResult = DialogResult.OK;
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // ButtonAbort
            // 
            resources.ApplyResources(this.ButtonAbort, "ButtonAbort");
            this.ButtonAbort.DialogResult = DialogResult.Cancel;
            this.ButtonAbort.Name = "ButtonAbort";
            this.ButtonAbort.UseVisualStyleBackColor = true;
            this.ButtonAbort.Click += new System.EventHandler(this.ButtonAbort_Click);
            // 
            // CheckBoxSmbPath
            // 
            resources.ApplyResources(this.CheckBoxSmbPath, "CheckBoxSmbPath");
            this.CheckBoxSmbPath.Checked = true;
            this.CheckBoxSmbPath.CheckState = CheckState.Checked;
            this.CheckBoxSmbPath.Name = "CheckBoxSmbPath";
            this.CheckBoxSmbPath.UseVisualStyleBackColor = true;
            this.CheckBoxSmbPath.CheckedChanged += new System.EventHandler(this.CheckBoxSmbPath_CheckedChanged);
            // 
            // CheckBoxDriveLetter
            // 
            resources.ApplyResources(this.CheckBoxDriveLetter, "CheckBoxDriveLetter");
            this.CheckBoxDriveLetter.Checked = true;
            this.CheckBoxDriveLetter.CheckState = CheckState.Checked;
            this.CheckBoxDriveLetter.Name = "CheckBoxDriveLetter";
            this.CheckBoxDriveLetter.UseVisualStyleBackColor = true;
            this.CheckBoxDriveLetter.CheckedChanged += new System.EventHandler(this.CheckBoxDriveLetter_CheckedChanged);
            // 
            // CheckBoxCredentials
            // 
            resources.ApplyResources(this.CheckBoxCredentials, "CheckBoxCredentials");
            this.CheckBoxCredentials.Checked = true;
            this.CheckBoxCredentials.CheckState = CheckState.Checked;
            this.CheckBoxCredentials.Name = "CheckBoxCredentials";
            this.CheckBoxCredentials.UseVisualStyleBackColor = true;
            this.CheckBoxCredentials.CheckedChanged += new System.EventHandler(this.CheckBoxCredentials_CheckedChanged);
            // 
            // CheckBoxShowState
            // 
            resources.ApplyResources(this.CheckBoxShowState, "CheckBoxShowState");
            this.CheckBoxShowState.Checked = true;
            this.CheckBoxShowState.CheckState = CheckState.Checked;
            this.CheckBoxShowState.Name = "CheckBoxShowState";
            this.CheckBoxShowState.UseVisualStyleBackColor = true;
            this.CheckBoxShowState.CheckedChanged += new System.EventHandler(this.CheckBoxShowStatus_CheckedChanged);
            // 
            // CheckBoxAutostart
            // 
            resources.ApplyResources(this.CheckBoxAutostart, "CheckBoxAutostart");
            this.CheckBoxAutostart.Checked = true;
            this.CheckBoxAutostart.CheckState = CheckState.Checked;
            this.CheckBoxAutostart.Name = "CheckBoxAutostart";
            this.CheckBoxAutostart.UseVisualStyleBackColor = true;
            this.CheckBoxAutostart.CheckedChanged += new System.EventHandler(this.CheckBoxAutostart_CheckedChanged);
            // 
            // CheckBoxOpenFolderAfterLogin
            // 
            resources.ApplyResources(this.CheckBoxOpenFolderAfterLogin, "CheckBoxOpenFolderAfterLogin");
            this.CheckBoxOpenFolderAfterLogin.Checked = true;
            this.CheckBoxOpenFolderAfterLogin.CheckState = CheckState.Checked;
            this.CheckBoxOpenFolderAfterLogin.Name = "CheckBoxOpenFolderAfterLogin";
            this.CheckBoxOpenFolderAfterLogin.UseVisualStyleBackColor = true;
            this.CheckBoxOpenFolderAfterLogin.CheckedChanged += new System.EventHandler(this.CheckBoxOpenFolderAfterLogin_CheckedChanged);
            // 
            // CheckBoxCardReaderLogin
            // 
            resources.ApplyResources(this.CheckBoxCardReaderLogin, "CheckBoxCardReaderLogin");
            this.CheckBoxCardReaderLogin.Checked = true;
            this.CheckBoxCardReaderLogin.CheckState = CheckState.Checked;
            this.CheckBoxCardReaderLogin.Name = "CheckBoxCardReaderLogin";
            this.CheckBoxCardReaderLogin.UseVisualStyleBackColor = true;
            this.CheckBoxCardReaderLogin.CheckedChanged += new System.EventHandler(this.CheckBoxCardReaderLogin_CheckedChanged);
            // 
            // CheckBoxLanguage
            // 
            resources.ApplyResources(this.CheckBoxLanguage, "CheckBoxLanguage");
            this.CheckBoxLanguage.Checked = true;
            this.CheckBoxLanguage.CheckState = CheckState.Checked;
            this.CheckBoxLanguage.Name = "CheckBoxLanguage";
            this.CheckBoxLanguage.UseVisualStyleBackColor = true;
            this.CheckBoxLanguage.CheckedChanged += new System.EventHandler(this.CheckBoxLanguage_CheckedChanged);
            // 
            // CheckBoxWebDavPath
            // 
            resources.ApplyResources(this.CheckBoxWebDavPath, "CheckBoxWebDavPath");
            this.CheckBoxWebDavPath.Checked = true;
            this.CheckBoxWebDavPath.CheckState = CheckState.Checked;
            this.CheckBoxWebDavPath.Name = "CheckBoxWebDavPath";
            this.CheckBoxWebDavPath.UseVisualStyleBackColor = true;
            this.CheckBoxWebDavPath.CheckedChanged += new System.EventHandler(this.CheckBoxWebDavPath_CheckedChanged);
            // 
            // FormOptionsReset
            // 
            this.AcceptButton = this.ButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.ButtonAbort;
            this.Controls.Add(this.CheckBoxWebDavPath);
            this.Controls.Add(this.CheckBoxLanguage);
            this.Controls.Add(this.CheckBoxCardReaderLogin);
            this.Controls.Add(this.CheckBoxOpenFolderAfterLogin);
            this.Controls.Add(this.CheckBoxAutostart);
            this.Controls.Add(this.CheckBoxShowState);
            this.Controls.Add(this.CheckBoxCredentials);
            this.Controls.Add(this.CheckBoxDriveLetter);
            this.Controls.Add(this.CheckBoxSmbPath);
            this.Controls.Add(this.ButtonAbort);
            this.Controls.Add(this.ButtonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptionsReset";
            this.Load += new System.EventHandler(this.FormOptionsReset_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
