/*
 * Shows one button that calls RegistryCleaner.CleanAll and then confirms in a message box titled
 * with the form's caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TrayApplication.Support
{
    public class FormSupport : Form
    {
        private IContainer components;
        private Button btnCleanRegistryAll;

        public FormSupport()
        {
            InitializeComponent();
        }

        private void btnCleanRegistryAll_Click(object sender, EventArgs e)
        {
            // An exception from CleanAll propagates and skips the confirmation.
            RegistryCleaner.CleanAll();
            MessageBox.Show(this, "All registry entries are cleaned up!", this.Text);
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
            var resources = new ComponentResourceManager(typeof(FormSupport));
            btnCleanRegistryAll = new Button();
            SuspendLayout();
            //
            // btnCleanRegistryAll
            //
            btnCleanRegistryAll.Location = new Point(12, 12);
            btnCleanRegistryAll.Name = "btnCleanRegistryAll";
            btnCleanRegistryAll.Size = new Size(260, 23);
            btnCleanRegistryAll.TabIndex = 0;
            btnCleanRegistryAll.Text = "Clean Registry (All)";
            btnCleanRegistryAll.UseVisualStyleBackColor = true;
            btnCleanRegistryAll.Click += new EventHandler(btnCleanRegistryAll_Click);
            //
            // FormSupport
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Controls.Add(btnCleanRegistryAll);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "FormSupport";
            Text = "ALMELIA HiDrive - Support";
            ResumeLayout(false);
        }
    }
}
