/*
 * Collects a user name, a password and a save-credentials choice. OK is enabled only while both
 * text boxes hold text. Pressing OK copies the boxes and the checkbox into the public properties,
 * sets submitted and closes the form through the abort handler. Closing by Abort or Escape leaves
 * submitted and the properties untouched, so callers should check submitted after the form closes
 * before reading them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrayApplication
{
    public class FormCredentials : Form
    {
        public bool submitted;

        private IContainer components;
        private TextBox TextBoxPassword;
        private Label LabelCaptionPassword;
        private TextBox TextBoxUserName;
        private Label LabelCaptionUserName;
        private Button ButtonOK;
        private Button ButtonAbort;
        private CheckBox CheckBoxSaveCredentials;

        public FormCredentials()
        {
            InitializeComponent();
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool SaveCredentials { get; set; }

        private void FormCredentials_Load(object sender, EventArgs e)
        {
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            UserName = TextBoxUserName.Text;
            Password = TextBoxPassword.Text;
            submitted = true;
            SaveCredentials = CheckBoxSaveCredentials.Checked;
            // The values are stored before this call because it closes the form.
            ButtonAbort_Click(sender, e);
        }

        private void ButtonAbort_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Only the length is checked, so a single space already counts as text.
            if (TextBoxUserName.Text.Length == 0 || TextBoxPassword.Text.Length == 0)
            {
                ButtonOK.Enabled = false;
            }
            else
            {
                ButtonOK.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FormCredentials));
            TextBoxPassword = new TextBox();
            LabelCaptionPassword = new Label();
            TextBoxUserName = new TextBox();
            LabelCaptionUserName = new Label();
            ButtonOK = new Button();
            ButtonAbort = new Button();
            CheckBoxSaveCredentials = new CheckBox();
            SuspendLayout();
            //
            // TextBoxPassword
            //
            resources.ApplyResources(TextBoxPassword, "TextBoxPassword");
            TextBoxPassword.Name = "TextBoxPassword";
            TextBoxPassword.TextChanged += new EventHandler(TextBox_TextChanged);
            //
            // LabelCaptionPassword
            //
            resources.ApplyResources(LabelCaptionPassword, "LabelCaptionPassword");
            LabelCaptionPassword.Name = "LabelCaptionPassword";
            //
            // TextBoxUserName
            //
            resources.ApplyResources(TextBoxUserName, "TextBoxUserName");
            TextBoxUserName.Name = "TextBoxUserName";
            TextBoxUserName.TextChanged += new EventHandler(TextBox_TextChanged);
            //
            // LabelCaptionUserName
            //
            resources.ApplyResources(LabelCaptionUserName, "LabelCaptionUserName");
            LabelCaptionUserName.Name = "LabelCaptionUserName";
            //
            // ButtonOK
            //
            resources.ApplyResources(ButtonOK, "ButtonOK");
            ButtonOK.DialogResult = DialogResult.OK;
            ButtonOK.Name = "ButtonOK";
            ButtonOK.UseVisualStyleBackColor = true;
            ButtonOK.Click += new EventHandler(ButtonOK_Click);
            //
            // ButtonAbort
            //
            resources.ApplyResources(ButtonAbort, "ButtonAbort");
            ButtonAbort.DialogResult = DialogResult.Cancel;
            ButtonAbort.Name = "ButtonAbort";
            ButtonAbort.UseVisualStyleBackColor = true;
            ButtonAbort.Click += new EventHandler(ButtonAbort_Click);
            //
            // CheckBoxSaveCredentials
            //
            resources.ApplyResources(CheckBoxSaveCredentials, "CheckBoxSaveCredentials");
            CheckBoxSaveCredentials.Name = "CheckBoxSaveCredentials";
            CheckBoxSaveCredentials.UseVisualStyleBackColor = true;
            //
            // FormCredentials
            //
            AcceptButton = ButtonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = ButtonAbort;
            Controls.Add(CheckBoxSaveCredentials);
            Controls.Add(ButtonOK);
            Controls.Add(ButtonAbort);
            Controls.Add(TextBoxPassword);
            Controls.Add(LabelCaptionPassword);
            Controls.Add(TextBoxUserName);
            Controls.Add(LabelCaptionUserName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "FormCredentials";
            Load += new EventHandler(FormCredentials_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
