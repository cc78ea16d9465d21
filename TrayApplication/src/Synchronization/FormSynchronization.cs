/*
 * Edits the synchronization settings stored in the UserRegistry of an AlmeliaRegistry. On Load,
 * FillForm copies the stored values into the controls. OK and OK-and-synchronize run
 * FillProperties, which normalizes the time, writes each control back and calls Registry.Save,
 * then close the form. Afterwards the caller reads the public flags: Submitted when settings were
 * saved, Synchronize for an immediate run, and AbortSynchronization to stop a running
 * synchronization. The abort button is enabled only if isSynchronizing was true. The folder
 * buttons fill read-only path boxes, and picked paths end in a single backslash.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TrayApplication.Properties;
using TrayApplication.Synchronization;
using Settings = TrayApplication.Properties.Settings;

namespace TrayApplication.Synchronization
{
    public class FormSynchronization : Form
    {
        /// <summary>
        /// Set to true only by the two OK buttons after saving, and to false by Abort; aborting the
        /// synchronization leaves it untouched.
        /// </summary>
        public bool Submitted;
        public bool Synchronize;
        public bool AbortSynchronization;
        private System.Resources.ResourceManager _resourceManager;
        /// <summary>
        /// Absolute user folder, used only as the start folder of the destination browser.
        /// </summary>
        private string _absUserPath;
        private bool _isSynchronizing;

        private IContainer components;
        private TextBox TextBoxSourceDirectory;
        private Label LabelCaptionSourceDirectory;
        private Button ButtonAbort;
        private Button ButtonOKSynchronize;
        private Button ButtonOK;
        private TextBox TextBoxDestinationDirectory;
        private Label LabelCaptionDestinationDirectory;
        private CheckBox CheckBoxTimerActive;
        private Label LabelCaptionTime;
        private TextBox TextBoxTime;
        private CheckBox CheckBoxPurge;
        private CheckBox CheckBoxLogging;
        private CheckBox CheckBoxOutput;
        private Button ButtonAbortSynchronization;
        private Button ButtonSourceDirectory;
        private Button ButtonDestinationDirectory;
        private CheckBox CheckBoxReverseNextSynchronization;

        public FormSynchronization(AlmeliaRegistry registry, System.Resources.ResourceManager resourceManager, string userPathWithoutDriveLetter, bool isSynchronizing)
        {
            Registry = registry;
            _resourceManager = resourceManager;
            _absUserPath = string.Format("{0}:\\{1}\\", Registry.UserRegistry.DriveLetter, userPathWithoutDriveLetter);
            _absUserPath = _absUserPath.Replace("\\\\", "\\");
            _isSynchronizing = isSynchronizing;
            InitializeComponent();
        }

        public AlmeliaRegistry Registry { get; set; }

        private void FormSynchronization_Load(object sender, EventArgs e)
        {
            FillForm();
        }

        private void ButtonAbort_Click(object sender, EventArgs e)
        {
            // Also reached through Escape, since this button is the form's CancelButton.
            Submitted = false;
            Close();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            FillProperties();
            // Set only after FillProperties returns, so an exception there leaves the flag
            // unchanged and the form open.
            Submitted = true;
            Close();
        }

        private void ButtonOKSynchronize_Click(object sender, EventArgs e)
        {
            FillProperties();
            Submitted = true;
            Synchronize = true;
            Close();
        }

        private void ButtonAbortSynchronization_Click(object sender, EventArgs e)
        {
            // Nothing is saved and Submitted is not changed; the caller acts on this flag alone.
            AbortSynchronization = true;
            Close();
        }

        private void FillForm()
        {
            CheckBoxTimerActive.Checked = Registry.UserRegistry.SyncActive;
            // Set explicitly because CheckedChanged does not fire when the stored value equals the
            // checkbox's current state.
            TextBoxTime.Enabled = CheckBoxTimerActive.Checked;

            // The hh\:mm format shows only the hours and minutes components, so 7:05 appears as
            // 07:05 and any days part is dropped.
            TextBoxTime.Text = Registry.UserRegistry.SyncTime.ToString("hh\\:mm");

            TextBoxSourceDirectory.Text = Registry.UserRegistry.SyncSourceDirectory;
            TextBoxDestinationDirectory.Text = Registry.UserRegistry.SyncDestinationDirectory;
            CheckBoxPurge.Checked = Registry.UserRegistry.SyncPurge;
            CheckBoxLogging.Checked = Registry.UserRegistry.SyncLogging;
            CheckBoxOutput.Checked = Registry.UserRegistry.SyncOutput;
            CheckBoxReverseNextSynchronization.Checked = Registry.UserRegistry.SyncReverseNextSynchronization;
            ButtonAbortSynchronization.Enabled = _isSynchronizing;
        }

        private void FillProperties()
        {
            Registry.UserRegistry.SyncActive = CheckBoxTimerActive.Checked;
            // TimeSpan.Parse throws on text it cannot read, so the field is rewritten to a valid
            // value first, also when OK was pressed without leaving it.
            TextBoxTime_Leave(TextBoxTime, EventArgs.Empty);
            Registry.UserRegistry.SyncTime = TimeSpan.Parse(TextBoxTime.Text);

            Registry.UserRegistry.SyncSourceDirectory = TextBoxSourceDirectory.Text;
            Registry.UserRegistry.SyncDestinationDirectory = TextBoxDestinationDirectory.Text;
            Registry.UserRegistry.SyncPurge = CheckBoxPurge.Checked;
            Registry.UserRegistry.SyncLogging = CheckBoxLogging.Checked;
            Registry.UserRegistry.SyncOutput = CheckBoxOutput.Checked;
            Registry.UserRegistry.SyncReverseNextSynchronization = CheckBoxReverseNextSynchronization.Checked;
            if (Registry.UserRegistry.SyncActive)
            {
                // Only when the timer is on is the last successful start replaced by the value
                // from application settings; otherwise the stored value is kept.
                Registry.UserRegistry.SyncLastSuccessfulStart = Settings.Default.SyncLastSuccessfulStart;
            }
            Registry.Save();
        }

        private void CheckBoxTimerActive_CheckedChanged(object sender, EventArgs e)
        {
            TextBoxTime.Enabled = CheckBoxTimerActive.Checked;
        }

        /// <summary>
        /// Normalizes the time box when it loses focus. Readable input under 24 hours is rewritten
        /// as hh:mm, so 9:5 becomes 09:05. Text that TimeSpan.Parse rejects shows a message, is
        /// replaced by the default time from settings, then is selected and focused for correction.
        /// </summary>
        private void TextBoxTime_Leave(object sender, EventArgs e)
        {
            bool correct = true;
            TimeSpan time = Settings.Default.SyncTime;

            try
            {
                time = TimeSpan.Parse(TextBoxTime.Text);
                // A parsed value of 24 hours or more keeps its text as typed.
                if (time < new TimeSpan(24, 0, 0))
                {
                    TextBoxTime.Text = time.ToString("hh\\:mm");
                }
            }
            catch
            {
                // Any exception, format or overflow alike, counts as invalid input.
                correct = false;
            }
            if (!correct)
            {
                MessageBox.Show(_resourceManager.GetString(Resources.SyncTimeInvalidValue));
                time = Settings.Default.SyncTime;
                TextBoxTime.Text = time.ToString("hh\\:mm");
                TextBoxTime.SelectAll();
                // When called from FillProperties the form closes right after, so the reset
                // default is what gets saved.
                TextBoxTime.Focus();
            }
        }

        private void ButtonSourceDirectory_Click(object sender, EventArgs e)
        {
            var fileBrowserSourceDirectory = new FolderBrowserDialog();
            // The dialog text is the label caption without its last character, so Source: becomes
            // Source; an empty caption would make Substring throw.
            fileBrowserSourceDirectory.Description = LabelCaptionSourceDirectory.Text.Substring(0, LabelCaptionSourceDirectory.Text.Length - 1);
            fileBrowserSourceDirectory.ShowNewFolderButton = true;
            fileBrowserSourceDirectory.RootFolder = Environment.SpecialFolder.MyComputer;
            if (!string.IsNullOrEmpty(TextBoxSourceDirectory.Text))
            {
                fileBrowserSourceDirectory.SelectedPath = TextBoxSourceDirectory.Text;
            }
            fileBrowserSourceDirectory.SelectedPath = fileBrowserSourceDirectory.SelectedPath.Replace("\\\\", "\\");
            if (fileBrowserSourceDirectory.ShowDialog() == DialogResult.OK)
            {
                TextBoxSourceDirectory.Text = fileBrowserSourceDirectory.SelectedPath + "\\";
                // Appending a backslash doubles it when the pick already ends in one, as a drive
                // root D:\ does; this line collapses it back to D:\.
                TextBoxSourceDirectory.Text = TextBoxSourceDirectory.Text.Replace("\\\\", "\\");
            }
            fileBrowserSourceDirectory.Dispose();
        }

        private void ButtonDestinationDirectory_Click(object sender, EventArgs e)
        {
            var fileBrowserDestinationDirectory = new FolderBrowserDialog();
            fileBrowserDestinationDirectory.Description = LabelCaptionDestinationDirectory.Text.Substring(0, LabelCaptionDestinationDirectory.Text.Length - 1);
            fileBrowserDestinationDirectory.ShowNewFolderButton = true;
            fileBrowserDestinationDirectory.RootFolder = Environment.SpecialFolder.MyComputer;
            if (!string.IsNullOrEmpty(TextBoxDestinationDirectory.Text))
            {
                fileBrowserDestinationDirectory.SelectedPath = TextBoxDestinationDirectory.Text;
            }
            else
            {
                // With no destination yet, the browser starts in the user folder if it exists,
                // else in the drive root, else at its default.
                if (!string.IsNullOrEmpty(_absUserPath) && System.IO.Directory.Exists(_absUserPath))
                {
                    fileBrowserDestinationDirectory.SelectedPath = _absUserPath + "\\";
                }
                else if (System.IO.Directory.Exists(Registry.UserRegistry.DriveLetter + ":" + "\\"))
                {
                    fileBrowserDestinationDirectory.SelectedPath = Registry.UserRegistry.DriveLetter + ":" + "\\";
                }
                fileBrowserDestinationDirectory.SelectedPath = fileBrowserDestinationDirectory.SelectedPath.Replace("\\\\", "\\");
            }
            if (fileBrowserDestinationDirectory.ShowDialog() == DialogResult.OK)
            {
                TextBoxDestinationDirectory.Text = fileBrowserDestinationDirectory.SelectedPath + "\\";
                TextBoxDestinationDirectory.Text = TextBoxDestinationDirectory.Text.Replace("\\\\", "\\");
            }
            fileBrowserDestinationDirectory.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both path boxes are read-only, so paths change only through the folder buttons; Enter
        /// maps to ButtonOK and Escape to ButtonAbort.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FormSynchronization));
            TextBoxSourceDirectory = new TextBox();
            LabelCaptionSourceDirectory = new Label();
            ButtonAbort = new Button();
            ButtonOKSynchronize = new Button();
            ButtonOK = new Button();
            TextBoxDestinationDirectory = new TextBox();
            LabelCaptionDestinationDirectory = new Label();
            CheckBoxTimerActive = new CheckBox();
            LabelCaptionTime = new Label();
            TextBoxTime = new TextBox();
            CheckBoxPurge = new CheckBox();
            CheckBoxLogging = new CheckBox();
            CheckBoxOutput = new CheckBox();
            ButtonAbortSynchronization = new Button();
            ButtonSourceDirectory = new Button();
            ButtonDestinationDirectory = new Button();
            CheckBoxReverseNextSynchronization = new CheckBox();
            SuspendLayout();
            //
            // TextBoxSourceDirectory
            //
            resources.ApplyResources(TextBoxSourceDirectory, "TextBoxSourceDirectory");
            TextBoxSourceDirectory.Name = "TextBoxSourceDirectory";
            TextBoxSourceDirectory.ReadOnly = true;
            //
            // LabelCaptionSourceDirectory
            //
            resources.ApplyResources(LabelCaptionSourceDirectory, "LabelCaptionSourceDirectory");
            LabelCaptionSourceDirectory.Name = "LabelCaptionSourceDirectory";
            //
            // ButtonAbort
            //
            resources.ApplyResources(ButtonAbort, "ButtonAbort");
            ButtonAbort.DialogResult = DialogResult.Cancel;
            ButtonAbort.Name = "ButtonAbort";
            ButtonAbort.UseVisualStyleBackColor = true;
            ButtonAbort.Click += new EventHandler(ButtonAbort_Click);
            //
            // ButtonOKSynchronize
            //
            resources.ApplyResources(ButtonOKSynchronize, "ButtonOKSynchronize");
            ButtonOKSynchronize.Name = "ButtonOKSynchronize";
            ButtonOKSynchronize.UseVisualStyleBackColor = true;
            ButtonOKSynchronize.Click += new EventHandler(ButtonOKSynchronize_Click);
            //
            // ButtonOK
            //
            resources.ApplyResources(ButtonOK, "ButtonOK");
            ButtonOK.DialogResult = DialogResult.OK;
            ButtonOK.Name = "ButtonOK";
            ButtonOK.UseVisualStyleBackColor = true;
            ButtonOK.Click += new EventHandler(ButtonOK_Click);
            //
            // TextBoxDestinationDirectory
            //
            resources.ApplyResources(TextBoxDestinationDirectory, "TextBoxDestinationDirectory");
            TextBoxDestinationDirectory.Name = "TextBoxDestinationDirectory";
            TextBoxDestinationDirectory.ReadOnly = true;
            //
            // LabelCaptionDestinationDirectory
            //
            resources.ApplyResources(LabelCaptionDestinationDirectory, "LabelCaptionDestinationDirectory");
            LabelCaptionDestinationDirectory.Name = "LabelCaptionDestinationDirectory";
            //
            // CheckBoxTimerActive
            //
            resources.ApplyResources(CheckBoxTimerActive, "CheckBoxTimerActive");
            CheckBoxTimerActive.Name = "CheckBoxTimerActive";
            CheckBoxTimerActive.UseVisualStyleBackColor = true;
            CheckBoxTimerActive.CheckedChanged += new EventHandler(CheckBoxTimerActive_CheckedChanged);
            //
            // LabelCaptionTime
            //
            resources.ApplyResources(LabelCaptionTime, "LabelCaptionTime");
            LabelCaptionTime.Name = "LabelCaptionTime";
            //
            // TextBoxTime
            //
            resources.ApplyResources(TextBoxTime, "TextBoxTime");
            TextBoxTime.Name = "TextBoxTime";
            TextBoxTime.Leave += new EventHandler(TextBoxTime_Leave);
            //
            // CheckBoxPurge
            //
            resources.ApplyResources(CheckBoxPurge, "CheckBoxPurge");
            CheckBoxPurge.Name = "CheckBoxPurge";
            CheckBoxPurge.UseVisualStyleBackColor = true;
            //
            // CheckBoxLogging
            //
            resources.ApplyResources(CheckBoxLogging, "CheckBoxLogging");
            CheckBoxLogging.Name = "CheckBoxLogging";
            CheckBoxLogging.UseVisualStyleBackColor = true;
            //
            // CheckBoxOutput
            //
            resources.ApplyResources(CheckBoxOutput, "CheckBoxOutput");
            CheckBoxOutput.Name = "CheckBoxOutput";
            CheckBoxOutput.UseVisualStyleBackColor = true;
            //
            // ButtonAbortSynchronization
            //
            resources.ApplyResources(ButtonAbortSynchronization, "ButtonAbortSynchronization");
            ButtonAbortSynchronization.Name = "ButtonAbortSynchronization";
            ButtonAbortSynchronization.UseVisualStyleBackColor = true;
            ButtonAbortSynchronization.Click += new EventHandler(ButtonAbortSynchronization_Click);
            //
            // ButtonSourceDirectory
            //
            resources.ApplyResources(ButtonSourceDirectory, "ButtonSourceDirectory");
            ButtonSourceDirectory.Name = "ButtonSourceDirectory";
            ButtonSourceDirectory.UseVisualStyleBackColor = true;
            ButtonSourceDirectory.Click += new EventHandler(ButtonSourceDirectory_Click);
            //
            // ButtonDestinationDirectory
            //
            resources.ApplyResources(ButtonDestinationDirectory, "ButtonDestinationDirectory");
            ButtonDestinationDirectory.Name = "ButtonDestinationDirectory";
            ButtonDestinationDirectory.UseVisualStyleBackColor = true;
            ButtonDestinationDirectory.Click += new EventHandler(ButtonDestinationDirectory_Click);
            //
            // CheckBoxReverseNextSynchronization
            //
            resources.ApplyResources(CheckBoxReverseNextSynchronization, "CheckBoxReverseNextSynchronization");
            CheckBoxReverseNextSynchronization.Name = "CheckBoxReverseNextSynchronization";
            CheckBoxReverseNextSynchronization.UseVisualStyleBackColor = true;
            //
            // FormSynchronization
            //
            AcceptButton = ButtonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = ButtonAbort;
            Controls.Add(CheckBoxReverseNextSynchronization);
            Controls.Add(ButtonDestinationDirectory);
            Controls.Add(ButtonSourceDirectory);
            Controls.Add(ButtonAbortSynchronization);
            Controls.Add(CheckBoxOutput);
            Controls.Add(CheckBoxLogging);
            Controls.Add(CheckBoxPurge);
            Controls.Add(TextBoxTime);
            Controls.Add(LabelCaptionTime);
            Controls.Add(CheckBoxTimerActive);
            Controls.Add(TextBoxDestinationDirectory);
            Controls.Add(LabelCaptionDestinationDirectory);
            Controls.Add(ButtonOK);
            Controls.Add(TextBoxSourceDirectory);
            Controls.Add(LabelCaptionSourceDirectory);
            Controls.Add(ButtonAbort);
            Controls.Add(ButtonOKSynchronize);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "FormSynchronization";
            Load += new EventHandler(FormSynchronization_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
