namespace TrayApplication
{
	partial class FormWork
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWork));
			this.PictureLED2 = new System.Windows.Forms.PictureBox();
			this.ButtonHelp = new System.Windows.Forms.Button();
			this.ButtonClose = new System.Windows.Forms.Button();
			this.PictureLED1 = new System.Windows.Forms.PictureBox();
			this.TimerLEDs = new System.Windows.Forms.Timer(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.ButtonSpecial = new System.Windows.Forms.Button();
			this.ButtonAbort = new System.Windows.Forms.Button();
			this.LabelText = new System.Windows.Forms.Label();
			this.LabelTitle = new System.Windows.Forms.Label();
			this.PictureLED3 = new System.Windows.Forms.PictureBox();
			this.PictureDrive = new System.Windows.Forms.PictureBox();
			this.ImageListLEDs = new System.Windows.Forms.ImageList(this.components);
			this.TimerAutoClose = new System.Windows.Forms.Timer(this.components);
			this.TrayNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.TrayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ContextItemConnectWithSmbViaVPN = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemConnectWithWebDAV = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemConnectWithSmb = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemConnectCancel = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemDisconnect = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextSeperatorOverOptions = new System.Windows.Forms.ToolStripSeparator();
			this.ContextItemSynchronization = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextSeperatorOverHelp = new System.Windows.Forms.ToolStripSeparator();
			this.ContextItemHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemUpdate = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemLogfileFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextSeperatorOverAbout = new System.Windows.Forms.ToolStripSeparator();
			this.ContextItemAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItemExit = new System.Windows.Forms.ToolStripMenuItem();
			this.TimerSynchronization = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.PictureLED2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureLED1)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureLED3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureDrive)).BeginInit();
			this.TrayContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// PictureLED2
			// 
			this.PictureLED2.ErrorImage = global::TrayApplication.Properties.Resources.LED2;
			this.PictureLED2.Image = TrayApplication.Properties.Resources.LED2;
			this.PictureLED2.InitialImage = TrayApplication.Properties.Resources.LED2;
			resources.ApplyResources(this.PictureLED2, "PictureLED2");
			this.PictureLED2.Name = "PictureLED2";
			this.PictureLED2.TabStop = false;
			// 
			// ButtonHelp
			// 
			resources.ApplyResources(this.ButtonHelp, "ButtonHelp");
			this.ButtonHelp.Name = "ButtonHelp";
			this.ButtonHelp.UseVisualStyleBackColor = true;
			this.ButtonHelp.Click += new System.EventHandler(this.ButtonHelp_Click);
			// 
			// ButtonClose
			// 
			resources.ApplyResources(this.ButtonClose, "ButtonClose");
			this.ButtonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonClose.Name = "ButtonClose";
			this.ButtonClose.UseVisualStyleBackColor = true;
			this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
			// 
			// PictureLED1
			// 
			this.PictureLED1.ErrorImage = global::TrayApplication.Properties.Resources.LED1;
			this.PictureLED1.Image = TrayApplication.Properties.Resources.LED1;
			this.PictureLED1.InitialImage = TrayApplication.Properties.Resources.LED1;
			resources.ApplyResources(this.PictureLED1, "PictureLED1");
			this.PictureLED1.Name = "PictureLED1";
			this.PictureLED1.TabStop = false;
			// 
			// TimerLEDs
			// 
			this.TimerLEDs.Interval = 1000;
			this.TimerLEDs.Tick += new System.EventHandler(this.TimerLEDs_Tick);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.ButtonSpecial);
			this.panel1.Controls.Add(this.ButtonAbort);
			this.panel1.Controls.Add(this.ButtonHelp);
			this.panel1.Controls.Add(this.LabelText);
			this.panel1.Controls.Add(this.ButtonClose);
			this.panel1.Controls.Add(this.LabelTitle);
			this.panel1.Controls.Add(this.PictureLED3);
			this.panel1.Controls.Add(this.PictureLED2);
			this.panel1.Controls.Add(this.PictureLED1);
			this.panel1.Controls.Add(this.PictureDrive);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// ButtonSpecial
			// 
			resources.ApplyResources(this.ButtonSpecial, "ButtonSpecial");
			this.ButtonSpecial.Name = "ButtonSpecial";
			this.ButtonSpecial.UseVisualStyleBackColor = true;
			this.ButtonSpecial.Click += new System.EventHandler(this.ButtonSpecial_Click);
			// 
			// ButtonAbort
			// 
			resources.ApplyResources(this.ButtonAbort, "ButtonAbort");
			this.ButtonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonAbort.Name = "ButtonAbort";
			this.ButtonAbort.UseVisualStyleBackColor = true;
			this.ButtonAbort.Click += new System.EventHandler(this.ButtonAbort_Click);
			// 
			// LabelText
			// 
			this.LabelText.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.LabelText, "LabelText");
			this.LabelText.Name = "LabelText";
			// 
			// LabelTitle
			// 
			resources.ApplyResources(this.LabelTitle, "LabelTitle");
			this.LabelTitle.ForeColor = System.Drawing.SystemColors.AppWorkspace;
			this.LabelTitle.Name = "LabelTitle";
			// 
			// PictureLED3
			// 
			this.PictureLED3.ErrorImage = global::TrayApplication.Properties.Resources.LED3;
			this.PictureLED3.Image = TrayApplication.Properties.Resources.LED3;
			this.PictureLED3.InitialImage = TrayApplication.Properties.Resources.LED3;
			resources.ApplyResources(this.PictureLED3, "PictureLED3");
			this.PictureLED3.Name = "PictureLED3";
			this.PictureLED3.TabStop = false;
			// 
			// PictureDrive
			// 
			this.PictureDrive.ErrorImage = global::TrayApplication.Properties.Resources.Drive;
			this.PictureDrive.Image = global::TrayApplication.Properties.Resources.Drive;
			this.PictureDrive.InitialImage = global::TrayApplication.Properties.Resources.Drive;
			resources.ApplyResources(this.PictureDrive, "PictureDrive");
			this.PictureDrive.Name = "PictureDrive";
			this.PictureDrive.TabStop = false;
			// 
			// ImageListLEDs
			// 
			this.ImageListLEDs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListLEDs.ImageStream")));
			this.ImageListLEDs.TransparentColor = System.Drawing.Color.Transparent;
			this.ImageListLEDs.Images.SetKeyName(0, "LedOff");
			this.ImageListLEDs.Images.SetKeyName(1, "LedRed");
			this.ImageListLEDs.Images.SetKeyName(2, "LedGreen");
			// 
			// TimerAutoClose
			// 
			this.TimerAutoClose.Interval = 5000;
			this.TimerAutoClose.Tick += new System.EventHandler(this.TimerAutoClose_Tick);
			// 
			// TrayNotifyIcon
			// 
			this.TrayNotifyIcon.ContextMenuStrip = this.TrayContextMenu;
			resources.ApplyResources(this.TrayNotifyIcon, "TrayNotifyIcon");
			this.TrayNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TrayNotifyIcon_MouseClick);
			this.TrayNotifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TrayNotifyIcon_MouseDoubleClick);
			this.TrayNotifyIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrayNotifyIcon_MouseDown);
			// 
			// TrayContextMenu
			// 
			this.TrayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextItemConnectWithSmbViaVPN,
            this.ContextItemConnectWithWebDAV,
            this.ContextItemConnectWithSmb,
            this.ContextItemConnectCancel,
            this.ContextItemDisconnect,
            this.ContextSeperatorOverOptions,
            this.ContextItemSynchronization,
            this.ContextItemOptions,
            this.ContextSeperatorOverHelp,
            this.ContextItemHelp,
            this.ContextItemUpdate,
            this.ContextItemLogfileFolder,
            this.ContextSeperatorOverAbout,
            this.ContextItemAbout,
            this.ContextItemExit});
			this.TrayContextMenu.Name = "ContextStripRight";
			resources.ApplyResources(this.TrayContextMenu, "TrayContextMenu");
			// 
			// ContextItemConnectWithSmbViaVPN
			// 
			this.ContextItemConnectWithSmbViaVPN.Name = "ContextItemConnectWithSmbViaVPN";
			resources.ApplyResources(this.ContextItemConnectWithSmbViaVPN, "ContextItemConnectWithSmbViaVPN");
			this.ContextItemConnectWithSmbViaVPN.Click += new System.EventHandler(this.ContextItemConnectWithSmbViaVPN_Click);
			// 
			// ContextItemConnectWithWebDAV
			// 
			this.ContextItemConnectWithWebDAV.Name = "ContextItemConnectWithWebDAV";
			resources.ApplyResources(this.ContextItemConnectWithWebDAV, "ContextItemConnectWithWebDAV");
			this.ContextItemConnectWithWebDAV.Click += new System.EventHandler(this.ContextItemConnectWithWebDAV_Click);
			// 
			// ContextItemConnectWithSmb
			// 
			this.ContextItemConnectWithSmb.Name = "ContextItemConnectWithSmb";
			resources.ApplyResources(this.ContextItemConnectWithSmb, "ContextItemConnectWithSmb");
			this.ContextItemConnectWithSmb.Click += new System.EventHandler(this.ContextItemConnectWithSmb_Click);
			// 
			// ContextItemConnectCancel
			// 
			resources.ApplyResources(this.ContextItemConnectCancel, "ContextItemConnectCancel");
			this.ContextItemConnectCancel.Name = "ContextItemConnectCancel";
			this.ContextItemConnectCancel.Click += new System.EventHandler(this.ContextItemConnectCancel_Click);
			// 
			// ContextItemDisconnect
			// 
			resources.ApplyResources(this.ContextItemDisconnect, "ContextItemDisconnect");
			this.ContextItemDisconnect.Name = "ContextItemDisconnect";
			this.ContextItemDisconnect.Click += new System.EventHandler(this.ContextItemDisconnect_Click);
			// 
			// ContextSeperatorOverOptions
			// 
			this.ContextSeperatorOverOptions.Name = "ContextSeperatorOverOptions";
			resources.ApplyResources(this.ContextSeperatorOverOptions, "ContextSeperatorOverOptions");
			// 
			// ContextItemSynchronization
			// 
			this.ContextItemSynchronization.Name = "ContextItemSynchronization";
			resources.ApplyResources(this.ContextItemSynchronization, "ContextItemSynchronization");
			this.ContextItemSynchronization.Click += new System.EventHandler(this.ContextItemSynchronization_Click);
			// 
			// ContextItemOptions
			// 
			this.ContextItemOptions.Name = "ContextItemOptions";
			resources.ApplyResources(this.ContextItemOptions, "ContextItemOptions");
			this.ContextItemOptions.Click += new System.EventHandler(this.ContextItemOptions_Click);
			// 
			// ContextSeperatorOverHelp
			// 
			this.ContextSeperatorOverHelp.Name = "ContextSeperatorOverHelp";
			resources.ApplyResources(this.ContextSeperatorOverHelp, "ContextSeperatorOverHelp");
			// 
			// ContextItemHelp
			// 
			this.ContextItemHelp.Name = "ContextItemHelp";
			resources.ApplyResources(this.ContextItemHelp, "ContextItemHelp");
			this.ContextItemHelp.Click += new System.EventHandler(this.ContextItemHelp_Click);
			// 
			// ContextItemUpdate
			// 
			this.ContextItemUpdate.Name = "ContextItemUpdate";
			resources.ApplyResources(this.ContextItemUpdate, "ContextItemUpdate");
			this.ContextItemUpdate.Click += new System.EventHandler(this.ContextItemUpdate_Click);
			// 
			// ContextItemLogfileFolder
			// 
			this.ContextItemLogfileFolder.Name = "ContextItemLogfileFolder";
			resources.ApplyResources(this.ContextItemLogfileFolder, "ContextItemLogfileFolder");
			this.ContextItemLogfileFolder.Click += new System.EventHandler(this.ContextItemLogfileFolder_Click);
			// 
			// ContextSeperatorOverAbout
			// 
			this.ContextSeperatorOverAbout.Name = "ContextSeperatorOverAbout";
			resources.ApplyResources(this.ContextSeperatorOverAbout, "ContextSeperatorOverAbout");
			// 
			// ContextItemAbout
			// 
			this.ContextItemAbout.Name = "ContextItemAbout";
			resources.ApplyResources(this.ContextItemAbout, "ContextItemAbout");
			this.ContextItemAbout.Click += new System.EventHandler(this.ContextItemAbout_Click);
			// 
			// ContextItemExit
			// 
			this.ContextItemExit.Name = "ContextItemExit";
			resources.ApplyResources(this.ContextItemExit, "ContextItemExit");
			this.ContextItemExit.Click += new System.EventHandler(this.ContextItemExit_Click);
			// 
			// TimerSynchronization
			// 
			this.TimerSynchronization.Interval = 60000;
			this.TimerSynchronization.Tick += new System.EventHandler(this.TimerSynchronization_Tick);
			// 
			// FormWork
			// 
			this.AcceptButton = this.ButtonClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.ButtonClose;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormWork";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWork_FormClosing);
			this.Load += new System.EventHandler(this.FormWork_Load);
			this.Shown += new System.EventHandler(this.FormWork_Shown);
			((System.ComponentModel.ISupportInitialize)(this.PictureLED2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureLED1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureLED3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PictureDrive)).EndInit();
			this.TrayContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label LabelTitle;
		private System.Windows.Forms.Label LabelText;
		private System.Windows.Forms.PictureBox PictureDrive;
		private System.Windows.Forms.PictureBox PictureLED1;
		private System.Windows.Forms.PictureBox PictureLED2;
		private System.Windows.Forms.PictureBox PictureLED3;
		private System.Windows.Forms.ImageList ImageListLEDs;
		private System.Windows.Forms.Button ButtonHelp;
		private System.Windows.Forms.Button ButtonAbort;
		private System.Windows.Forms.Button ButtonClose;
		private System.Windows.Forms.Timer TimerLEDs;
		private System.Windows.Forms.Timer TimerAutoClose;
		private System.Windows.Forms.NotifyIcon TrayNotifyIcon;
		private System.Windows.Forms.ContextMenuStrip TrayContextMenu;
		private System.Windows.Forms.ToolStripMenuItem ContextItemConnectWithSmbViaVPN;
		private System.Windows.Forms.ToolStripMenuItem ContextItemConnectWithSmb;
		private System.Windows.Forms.ToolStripMenuItem ContextItemConnectCancel;
		private System.Windows.Forms.ToolStripMenuItem ContextItemDisconnect;
		private System.Windows.Forms.ToolStripSeparator ContextSeperatorOverOptions;
		private System.Windows.Forms.ToolStripMenuItem ContextItemOptions;
		private System.Windows.Forms.ToolStripMenuItem ContextItemLogfileFolder;
		private System.Windows.Forms.ToolStripMenuItem ContextItemUpdate;
		private System.Windows.Forms.ToolStripSeparator ContextSeperatorOverAbout;
		private System.Windows.Forms.ToolStripMenuItem ContextItemHelp;
		private System.Windows.Forms.ToolStripMenuItem ContextItemExit;
		private System.Windows.Forms.ToolStripMenuItem ContextItemAbout;
		private System.Windows.Forms.ToolStripSeparator ContextSeperatorOverHelp;
		private System.Windows.Forms.Button ButtonSpecial;
		private System.Windows.Forms.ToolStripMenuItem ContextItemSynchronization;
		private System.Windows.Forms.Timer TimerSynchronization;
		private System.Windows.Forms.ToolStripMenuItem ContextItemConnectWithWebDAV;
	}
}
