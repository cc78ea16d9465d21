namespace TrayApplication
{
	partial class FormOptions
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonReset = new System.Windows.Forms.Button();
			this.RadioButtonShowError = new System.Windows.Forms.RadioButton();
			this.RadioButtonShowState = new System.Windows.Forms.RadioButton();
			this.TextBoxSmbPath = new System.Windows.Forms.TextBox();
			this.LabelCaptionSmbPath = new System.Windows.Forms.Label();
			this.CheckBoxAutostart = new System.Windows.Forms.CheckBox();
			this.TextBoxPassword = new System.Windows.Forms.TextBox();
			this.LabelCaptionPassword = new System.Windows.Forms.Label();
			this.TextBoxUserName = new System.Windows.Forms.TextBox();
			this.LabelCaptionUsername = new System.Windows.Forms.Label();
			this.CheckBoxSaveCredentials = new System.Windows.Forms.CheckBox();
			this.DropDownDriveLetter = new System.Windows.Forms.ComboBox();
			this.ButtonAbort = new System.Windows.Forms.Button();
			this.ButtonSave = new System.Windows.Forms.Button();
			this.LabelCaptionDriveLetter = new System.Windows.Forms.Label();
			this.LabelCaptionLanguage = new System.Windows.Forms.Label();
			this.DropDownLanguages = new System.Windows.Forms.ComboBox();
			this.CheckBoxOpenFolderAfterLogin = new System.Windows.Forms.CheckBox();
			this.CheckBoxCardReaderLogin = new System.Windows.Forms.CheckBox();
			this.TextBoxWebDavPath = new System.Windows.Forms.TextBox();
			this.LabelCaptionWebDavPath = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			resources.ApplyResources(this.ButtonOK, "ButtonOK");
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.UseVisualStyleBackColor = true;
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// ButtonReset
			// 
			resources.ApplyResources(this.ButtonReset, "ButtonReset");
			this.ButtonReset.Name = "ButtonReset";
			this.ButtonReset.UseVisualStyleBackColor = true;
			this.ButtonReset.Click += new System.EventHandler(this.ButtonReset_Click);
			// 
			// RadioButtonShowError
			// 
			resources.ApplyResources(this.RadioButtonShowError, "RadioButtonShowError");
			this.RadioButtonShowError.Name = "RadioButtonShowError";
			this.RadioButtonShowError.UseVisualStyleBackColor = true;
			// 
			// RadioButtonShowState
			// 
			resources.ApplyResources(this.RadioButtonShowState, "RadioButtonShowState");
			this.RadioButtonShowState.Checked = true;
			this.RadioButtonShowState.Name = "RadioButtonShowState";
			this.RadioButtonShowState.TabStop = true;
			this.RadioButtonShowState.UseVisualStyleBackColor = true;
			// 
			// TextBoxSmbPath
			// 
			resources.ApplyResources(this.TextBoxSmbPath, "TextBoxSmbPath");
			this.TextBoxSmbPath.Name = "TextBoxSmbPath";
			// 
			// LabelCaptionSmbPath
			// 
			resources.ApplyResources(this.LabelCaptionSmbPath, "LabelCaptionSmbPath");
			this.LabelCaptionSmbPath.Name = "LabelCaptionSmbPath";
			// 
			// CheckBoxAutostart
			// 
			resources.ApplyResources(this.CheckBoxAutostart, "CheckBoxAutostart");
			this.CheckBoxAutostart.Name = "CheckBoxAutostart";
			this.CheckBoxAutostart.UseVisualStyleBackColor = true;
			// 
			// TextBoxPassword
			// 
			resources.ApplyResources(this.TextBoxPassword, "TextBoxPassword");
			this.TextBoxPassword.Name = "TextBoxPassword";
			// 
			// LabelCaptionPassword
			// 
			resources.ApplyResources(this.LabelCaptionPassword, "LabelCaptionPassword");
			this.LabelCaptionPassword.Name = "LabelCaptionPassword";
			// 
			// TextBoxUserName
			// 
			resources.ApplyResources(this.TextBoxUserName, "TextBoxUserName");
			this.TextBoxUserName.Name = "TextBoxUserName";
			// 
			// LabelCaptionUsername
			// 
			resources.ApplyResources(this.LabelCaptionUsername, "LabelCaptionUsername");
			this.LabelCaptionUsername.Name = "LabelCaptionUsername";
			// 
			// CheckBoxSaveCredentials
			// 
			resources.ApplyResources(this.CheckBoxSaveCredentials, "CheckBoxSaveCredentials");
			this.CheckBoxSaveCredentials.Name = "CheckBoxSaveCredentials";
			this.CheckBoxSaveCredentials.UseVisualStyleBackColor = true;
			this.CheckBoxSaveCredentials.CheckedChanged += new System.EventHandler(this.CheckBoxSaveCredentials_CheckedChanged);
			// 
			// DropDownDriveLetter
			// 
			resources.ApplyResources(this.DropDownDriveLetter, "DropDownDriveLetter");
			this.DropDownDriveLetter.DisplayMember = "Name";
			this.DropDownDriveLetter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DropDownDriveLetter.FormattingEnabled = true;
			this.DropDownDriveLetter.Name = "DropDownDriveLetter";
			this.DropDownDriveLetter.Sorted = true;
			this.DropDownDriveLetter.ValueMember = "Value";
			// 
			// ButtonAbort
			// 
			resources.ApplyResources(this.ButtonAbort, "ButtonAbort");
			this.ButtonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonAbort.Name = "ButtonAbort";
			this.ButtonAbort.UseVisualStyleBackColor = true;
			this.ButtonAbort.Click += new System.EventHandler(this.ButtonAbort_Click);
			// 
			// ButtonSave
			// 
			resources.ApplyResources(this.ButtonSave, "ButtonSave");
			this.ButtonSave.Name = "ButtonSave";
			this.ButtonSave.UseVisualStyleBackColor = true;
			this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
			// 
			// LabelCaptionDriveLetter
			// 
			resources.ApplyResources(this.LabelCaptionDriveLetter, "LabelCaptionDriveLetter");
			this.LabelCaptionDriveLetter.Name = "LabelCaptionDriveLetter";
			// 
			// LabelCaptionLanguage
			// 
			resources.ApplyResources(this.LabelCaptionLanguage, "LabelCaptionLanguage");
			this.LabelCaptionLanguage.Name = "LabelCaptionLanguage";
			// 
			// DropDownLanguages
			// 
			resources.ApplyResources(this.DropDownLanguages, "DropDownLanguages");
			this.DropDownLanguages.DisplayMember = "Name";
			this.DropDownLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DropDownLanguages.FormattingEnabled = true;
			this.DropDownLanguages.Name = "DropDownLanguages";
			this.DropDownLanguages.ValueMember = "Value";
			// 
			// CheckBoxOpenFolderAfterLogin
			// 
			resources.ApplyResources(this.CheckBoxOpenFolderAfterLogin, "CheckBoxOpenFolderAfterLogin");
			this.CheckBoxOpenFolderAfterLogin.Name = "CheckBoxOpenFolderAfterLogin";
			this.CheckBoxOpenFolderAfterLogin.UseVisualStyleBackColor = true;
			// 
			// CheckBoxCardReaderLogin
			// 
			resources.ApplyResources(this.CheckBoxCardReaderLogin, "CheckBoxCardReaderLogin");
			this.CheckBoxCardReaderLogin.Name = "CheckBoxCardReaderLogin";
			this.CheckBoxCardReaderLogin.UseVisualStyleBackColor = true;
			// 
			// TextBoxWebDavPath
			// 
			resources.ApplyResources(this.TextBoxWebDavPath, "TextBoxWebDavPath");
			this.TextBoxWebDavPath.Name = "TextBoxWebDavPath";
			// 
			// LabelCaptionWebDavPath
			// 
			resources.ApplyResources(this.LabelCaptionWebDavPath, "LabelCaptionWebDavPath");
			this.LabelCaptionWebDavPath.Name = "LabelCaptionWebDavPath";
			// 
			// FormOptions
			// 
			this.AcceptButton = this.ButtonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.ButtonAbort;
			this.Controls.Add(this.TextBoxWebDavPath);
			this.Controls.Add(this.LabelCaptionWebDavPath);
			this.Controls.Add(this.CheckBoxCardReaderLogin);
			this.Controls.Add(this.CheckBoxOpenFolderAfterLogin);
			this.Controls.Add(this.DropDownLanguages);
			this.Controls.Add(this.LabelCaptionLanguage);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ButtonReset);
			this.Controls.Add(this.RadioButtonShowError);
			this.Controls.Add(this.RadioButtonShowState);
			this.Controls.Add(this.TextBoxSmbPath);
			this.Controls.Add(this.LabelCaptionSmbPath);
			this.Controls.Add(this.CheckBoxAutostart);
			this.Controls.Add(this.TextBoxPassword);
			this.Controls.Add(this.LabelCaptionPassword);
			this.Controls.Add(this.TextBoxUserName);
			this.Controls.Add(this.LabelCaptionUsername);
			this.Controls.Add(this.CheckBoxSaveCredentials);
			this.Controls.Add(this.DropDownDriveLetter);
			this.Controls.Add(this.ButtonAbort);
			this.Controls.Add(this.ButtonSave);
			this.Controls.Add(this.LabelCaptionDriveLetter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormOptions";
			this.Load += new System.EventHandler(this.FormOptions_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonReset;
		private System.Windows.Forms.RadioButton RadioButtonShowError;
		private System.Windows.Forms.RadioButton RadioButtonShowState;
		private System.Windows.Forms.TextBox TextBoxSmbPath;
		private System.Windows.Forms.Label LabelCaptionSmbPath;
		private System.Windows.Forms.CheckBox CheckBoxAutostart;
		private System.Windows.Forms.TextBox TextBoxPassword;
		private System.Windows.Forms.Label LabelCaptionPassword;
		private System.Windows.Forms.TextBox TextBoxUserName;
		private System.Windows.Forms.Label LabelCaptionUsername;
		private System.Windows.Forms.CheckBox CheckBoxSaveCredentials;
		private System.Windows.Forms.ComboBox DropDownDriveLetter;
		private System.Windows.Forms.Button ButtonAbort;
		private System.Windows.Forms.Button ButtonSave;
		private System.Windows.Forms.Label LabelCaptionDriveLetter;
		private System.Windows.Forms.Label LabelCaptionLanguage;
		private System.Windows.Forms.ComboBox DropDownLanguages;
		private System.Windows.Forms.CheckBox CheckBoxOpenFolderAfterLogin;
		private System.Windows.Forms.CheckBox CheckBoxCardReaderLogin;
		private System.Windows.Forms.TextBox TextBoxWebDavPath;
		private System.Windows.Forms.Label LabelCaptionWebDavPath;
	}
}
