using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Threading;
using TrayApplication.Synchronization;
using Utilities;
using OpenVpnManagement;
using System.Collections.Generic;
using OWOKWrapper;

namespace TrayApplication
{
	/// <summary>
    /// Contains the client side implementation for windows.
    /// </summary>
	public partial class FormWork : Form
	{
		/// <summary>
		/// These names must match the key names set on ImageListLEDs in the designer.
		/// </summary>
		private const string _led_green = "LedGreen";
		private const string _led_off = "LedOff";
		private const string _led_red = "LedRed";

		private ButtonSpecialType _buttonSpecialType;
		private bool _cardReaderLogin;
		/// <summary>
		/// Set when a state sets the context menu, so ShowForm keeps what a state set during its
		/// dialog.
		/// </summary>
		private bool _contextMenuStateSet;
		private Logger _commonLogger;
		private ConnectionType _connectionLastUsedType;
		private bool _openVpnAvailable;
		private string _password;
		private bool _realClose;
		private bool _realClosing;
		private AlmeliaRegistry _registry;
		private ResourceManager _resourceManager;
		private Form _showForm;
		private AlmeliaConnection _almeliaConnection;
		private Synchronizer _synchronizer;
		/// <summary>
		/// _tick is always between 0 and 3 between ticks.
		/// </summary>
		private int _tick;
		private string _userName;
		private Logger _withSmbLogger;
		private Logger _withSmbViaVpnLogger;
		private Logger _withWebDavLogger;
		private bool _webDavAvailable = true;

		/// <summary>
		/// Defines available special button types.
		/// </summary>
		public enum ButtonSpecialType
		{
			NoButton,
			ContinueWithoutCard
		};

		/// <summary>
		/// Defines available connection types.
		/// </summary>
		public enum ConnectType
		{
			Vpn = 0,
			WithoutVpn = 1,
			Disconnect = 2
		};

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="resourceManager">Provides access to the ressource set.</param>
		public FormWork(ResourceManager resourceManager)
		{
			// initialize
			_resourceManager = resourceManager;
			
            // get registry
			Registry = new AlmeliaRegistry();
			// When loading fails, the current values are written at once so the next start finds
			// stored settings.
			if (Registry.Load() == false)
			{
				Registry.Save();
			}

			// change language
			if (Registry.UserRegistry.Language.Length > 0)
			{
				// This is set before InitializeComponent so that ApplyResources loads the strings
				// for this culture.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(Registry.UserRegistry.Language);
			}

			// set option (don't need validation)
			_cardReaderLogin = Registry.UserRegistry.CardReaderLogin;

			// set logger
			_commonLogger = new Logger(GetLogFolder(), Logger.TypeOfLog.CommonLog);
			_withSmbLogger = new Logger(GetLogFolder(), Logger.TypeOfLog.WithSmbLog);
			_withSmbViaVpnLogger = new Logger(GetLogFolder(), Logger.TypeOfLog.WithSmbViaVpnLog);
			_withWebDavLogger = new Logger(GetLogFolder(), Logger.TypeOfLog.WithWebDavLog);

			// check openVpn
			_openVpnAvailable = File.Exists(GetOpenVpnExecutableFilePath());

			// check webDav
			_webDavAvailable = IsWebDavAvailable();

			// create almeliaConnection
			_almeliaConnection = new AlmeliaConnection(_withSmbLogger, _withSmbViaVpnLogger, _withWebDavLogger, _resourceManager);
			// Handlers are attached before any connection can start, so no state event is missed.
			_almeliaConnection.Connected += AlmeliaConnectionConnected;
			_almeliaConnection.Connecting += AlmeliaConnectionConnecting;
			_almeliaConnection.Reconnecting += AlmeliaConnectionReconnecting;
			_almeliaConnection.Disconnecting += AlmeliaConnectionDisconnecting;
			_almeliaConnection.NotConnected += AlmeliaConnectionNotConnected;

			// create synchronizer
			_synchronizer = new Synchronizer(Registry, _resourceManager);
			_synchronizer.Initialize();

			// Initialize GUI
			InitializeComponent();

			// Set (wrong) opacity
			Opacity = 0;
			ShowInTaskbar = false;

			// set autoclose time
			TimerAutoClose.Interval = Properties.Settings.Default.AutoCloseTimeInMS;

			// set synchronization
			ContextItemSynchronization.Checked = _registry.UserRegistry.SyncActive;
			// The timer ticks every 60000 ms. Synchronizer.TimerTick decides whether a run is due.
			TimerSynchronization.Enabled = _registry.UserRegistry.SyncActive;
		}

		#region private properties

		/// <summary>
		/// Every assignment also reloads _cardReaderLogin from the stored setting. Any "continue
		/// without card" choice therefore ends at the next assignment, including the one made after
		/// each synchronization tick.
		/// </summary>
		private AlmeliaRegistry Registry
		{
			get
			{
				return _registry;
			}
			set
			{
				_registry = value;
				_cardReaderLogin = _registry.UserRegistry.CardReaderLogin;
			}
		}

		#endregion

		#region button event handler

		/// <summary>
		/// Handles the click event for the cancel button
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ButtonAbort_Click(object sender, EventArgs e)
		{
			Cancel();
		}

		/// <summary>
		/// Handles the click event for the close button
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ButtonClose_Click(object sender, EventArgs e)
		{
			// close
			Close();
		}

		/// <summary>
		/// Handles the click event for the help button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ButtonHelp_Click(object sender, EventArgs e)
		{
			// open help web site
			ShowURL(_resourceManager.GetString(Properties.Resources.HelpErrorUrl));
		}

		/// <summary>
		/// Handles the click event for the special button.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ButtonSpecial_Click(object sender, EventArgs e)
		{
			// The type is reset before retrying, so a second click cannot start another retry.
			switch (_buttonSpecialType)
			{
				case ButtonSpecialType.ContinueWithoutCard:
					_buttonSpecialType = ButtonSpecialType.NoButton;
					// This applies to the retry only; GetCredentials restores the stored setting
					// on the next attempt.
					_cardReaderLogin = false;

					// try again
					Connect(_connectionLastUsedType);
					break;
				case ButtonSpecialType.NoButton:
				default:
					_buttonSpecialType = ButtonSpecialType.NoButton;
					break;
			}
		}

		#endregion

		#region FormWork event handler

		/// <summary>
		/// Handles the form closing event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void FormWork_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Plain user closes only hide the window. The form really closes after Exit, Windows
			// shutdown, Task Manager or Application.Exit.
			if (!_realClose
				&& e.CloseReason != CloseReason.WindowsShutDown
				&& e.CloseReason != CloseReason.TaskManagerClosing
				&& e.CloseReason != CloseReason.ApplicationExitCall)
			{
				// Don't close - hide form
				e.Cancel = true;
				Hide();
			}
			else
			{
				// Close current connections
				if (!_realClosing)
				{
					// The flag lets this block run only once. The Close() below raises FormClosing
					// again, and that nested call passes straight through.
					_realClosing = true;

					// With a live connection, the disconnect is started first and the menu is
					// disabled so nothing new can be started during it.
					if (_almeliaConnection.CurrentState != ConnectionState.NotConnected)
					{
						// show "disconnecting" and let background worker handle the "formClosing"
						e.Cancel = true;

						EnableContextMenuNoItems();
						Disconnect();
					}

					Close();
				}

				// The icon leaves the tray while the form still lives: under Mono the form's
				// disposal cannot remove it any more and the program does not end.
				if (!e.Cancel)
				{
					TrayNotifyIcon.Visible = false;
				}
			}
		}

		/// <summary>
		/// Handles the form loaded event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void FormWork_Load(object sender, EventArgs e)
		{
			// initial state
			SetStateNotConnected(null, false, ButtonSpecialType.NoButton);
		}

		/// <summary>
		/// Handles the form shown event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void FormWork_Shown(object sender, EventArgs e)
		{
			// Set before hiding: under Mono, changing it on a hidden form shows the window again.
			ShowInTaskbar = true;

			// hide form
			Hide();

			// Correct Opacity
			// Later Show calls become visible from here on.
			Opacity = 100;

			// show options if first starup of application
			if (Registry.UserRegistry.FirstRun == true)
			{
				// On first start the options dialog opens right away.
				ShowOptionsForm();
			}
		}

		#endregion

		#region context menu event handler

		/// <summary>
		/// Handles the click event for the about context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemAbout_Click(object sender, EventArgs e)
		{
			// show about form
			ShowForm(new FormAbout(_resourceManager.GetString(Properties.Resources.HelpUrl)));
		}

		/// <summary>
		/// Handles the click event for the cancel context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemConnectCancel_Click(object sender, EventArgs e)
		{
			// try to cancel
			Cancel();
		}
		
		/// <summary>
		/// Handles the click event for the connect (with smb) context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemConnectWithSmb_Click(object sender, EventArgs e)
		{
			Connect(ConnectionType.WithSmb);
		}

		/// <summary>
		/// Handles the click event for the connect (with smb via vpn) context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemConnectWithSmbViaVPN_Click(object sender, EventArgs e)
		{
			Connect(ConnectionType.WithSmbViaVpn);
		}

		/// <summary>
		/// Handles the click event for the ConnectWithWebDAV context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemConnectWithWebDAV_Click(object sender, EventArgs e)
		{
			Connect(ConnectionType.WithWebDav);
		}

		/// <summary>
		/// Handles the click event for the disconnect context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemDisconnect_Click(object sender, EventArgs e)
		{
			Disconnect();
		}

		/// <summary>
		/// Handles the click event for the exit context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemExit_Click(object sender, EventArgs e)
		{
			// Without this flag, FormClosing would turn the close into a hide.
			_realClose = true;

			// close window
			Close();
		}
		
		/// <summary>
		/// Handles the click event for the help context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemHelp_Click(object sender, EventArgs e)
		{
			// open homepage in default browser
			ShowURL(_resourceManager.GetString(Properties.Resources.HelpUrl));
		}
		
		/// <summary>
		/// Handles the click event for the logfile folder context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemLogfileFolder_Click(object sender, EventArgs e)
		{
			// prepare path variables, create folder (if not exists), open folder
			string strPath = GetLogFolder();
			// The folder must exist before it is opened through the shell.
			if (Directory.Exists(strPath) == false)
			{
				Directory.CreateDirectory(strPath);
			}
			ShowURL(strPath);
		}

		/// <summary>
		/// Handles the click event for the options context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemOptions_Click(object sender, EventArgs e)
		{
			// show options
			ShowOptionsForm();
		}

		/// <summary>
		/// Handles the click event for the synchronization context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemSynchronization_Click(object sender, EventArgs e)
		{
			// show synchronization dialog
			ShowSynchronizationForm();
		}

		/// <summary>
		/// Handles the click event for the update context menu item.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void ContextItemUpdate_Click(object sender, EventArgs e)
		{
			// open update web site in default browser
			ShowURL(_resourceManager.GetString(Properties.Resources.UpdateUrl));
		}

		#endregion

		#region tray notify icon event handler

		/// <summary>
		/// Handles the click event for the tray notify icon.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TrayNotifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			// show left context menu
			if (e.Button == MouseButtons.Left)
			{
				// NotifyIcon only opens its ContextMenuStrip on right click, so its non-public
				// ShowContextMenu is called through reflection. GetMethod returns null if that
				// member is absent, and Invoke then throws.
				ShowContextMenuLeft(true);
				// show context menu
				typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TrayNotifyIcon, null);
			}
			else
			{
				ShowContextMenuRight();
			}
		}
		
		/// <summary>
		/// Handles the double click event for the tray notify icon.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TrayNotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// show left context menu
			if (e.Button == MouseButtons.Left)
			{
				// Items are not hidden first, so those left visible by the preceding single click
				// stay.
				ShowContextMenuLeft(false);
				// show context menu
				typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TrayNotifyIcon, null);
			}
			else
			{
				// A double click with any other button leaves the menu with no visible items.
				ShowContextMenuNoItems();
			}
		}

		/// <summary>
		/// Handles the mouse down event for the tray notify icon.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TrayNotifyIcon_MouseDown(object sender, MouseEventArgs e)
		{
			// show on top
			if (Visible)
			{
				// A click on the tray icon brings the status form or the open dialog to the front.
				Activate();
			}
			else if (_showForm != null && _showForm.Visible)
			{
				_showForm.Activate();
			}
		}

		#endregion

		#region timer event handler

		/// <summary>
		/// Handles the tick event for the auto close timer.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TimerAutoClose_Tick(object sender, EventArgs e)
		{
			// disable timer
			TimerAutoClose.Enabled = false;

			// close dialog
			Hide();
		}

		/// <summary>
		/// Handles the tick event for the integrated LED timer.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TimerLEDs_Tick(object sender, EventArgs e)
		{
			// Each tick is 1000 ms. Ticks 1-3 light LED1, LED2 and LED3 in turn, and tick 4 turns
			// all off and resets, so a full cycle takes 4 s.
			_tick += 1;
			
			switch (_tick)
			{
				case 1:
					PictureLED1.Image = ImageListLEDs.Images[_led_green];
					break;
				case 2:
					PictureLED2.Image = ImageListLEDs.Images[_led_green];
					break;
				case 3:
					PictureLED3.Image = ImageListLEDs.Images[_led_green];
					break;
				case 4:
					PictureLED1.Image = ImageListLEDs.Images[_led_off];
					PictureLED2.Image = ImageListLEDs.Images[_led_off];
					PictureLED3.Image = ImageListLEDs.Images[_led_off];
					_tick = 0;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Handles the tick event for the synchronization timer.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void TimerSynchronization_Tick(object sender, EventArgs e)
		{
			// at the moment connected
			if (ContextItemDisconnect.Enabled == true)
			{
				// The credentials used are those from the last GetCredentials call.
				Synchronizer.ErrorCodes status = _synchronizer.TimerTick(Registry, _userName, _password);

				//update registry (timer values)
				Registry = _synchronizer.Registry;

				// got a sync status?
				if (status != Synchronizer.ErrorCodes.SYNCHRONIZATION_TIME_NOT_REACHED)
				{
					// show statusmessage
					SetStateSyncStartedOrNotStarted(status);
				}
			}
		}

		#endregion

		#region private function - global

		/// <summary>
		/// Sets the special button depending on its type.
		/// </summary>
		/// <param name="btnSpecialType">A button with a special function</param>
		/// <returns><c>true</c> if the special button should be shown.</returns>
		private bool Canceled_SetButtonSpecial(ButtonSpecialType btnSpecialType)
		{
			switch (btnSpecialType)
			{
				case ButtonSpecialType.ContinueWithoutCard:
					// The width is set to 100 px to fit the longer text.
					ButtonSpecial.Size = new Size(100, ButtonSpecial.Size.Height);
					ButtonSpecial.Text = _resourceManager.GetString(Properties.Resources.BtnSpecialContinueWithoutCard);
					_buttonSpecialType = btnSpecialType;
					return true;
				case ButtonSpecialType.NoButton:
				default:
					_buttonSpecialType = ButtonSpecialType.NoButton;
					return false;
			}
		}

		/// <summary>
		/// Cancels the current operation.
		/// </summary>
		private void Cancel()
		{
			Disconnect();
		}

		/// <summary>
		/// Checks whether all files needed for the connection exist.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="errorMessage">the error message, or null if all files exist</param>
		/// <returns><c>true</c> if all needed files exist</returns>
		private bool CheckForNeededFiles(ConnectionType connectionType, out string errorMessage)
		{
			bool missing = false;
			// The header is always written first and one line is appended per missing file. The
			// message is reset to null when nothing is missing.
			errorMessage = _resourceManager.GetString(Properties.Resources.MissingComponents) + Environment.NewLine;

			if (connectionType == ConnectionType.WithSmbViaVpn)
			{
				string configFilePath = GetOpenVpnConfigFilePath();
				// GetOpenVpnConfigFilePath throws before returning when the .ovpn count is not
				// one. Only an existing single file reaches this check.
				if (!File.Exists(configFilePath))
				{
					missing = true;
					errorMessage = errorMessage + " - VPN Config (" + configFilePath + ")" + Environment.NewLine;
				}

				string executableFilePath = GetOpenVpnExecutableFilePath();
				if (!File.Exists(executableFilePath))
				{
					missing = true;
					errorMessage = errorMessage + " - openvpn.exe (" + executableFilePath + ")" + Environment.NewLine;
				}
			}

			// create log folder (if not exists)
			string logFolder = GetLogFolder();
			if (!Directory.Exists(logFolder))
			{
				Directory.CreateDirectory(logFolder);
			}

			if (!missing)
			{
				errorMessage = null;
			}
			return !missing;
		}

		/// <summary>
		/// Starts a connection of the given type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		private void Connect(ConnectionType connectionType)
		{
			// This is set first so the log entries below go to this type's log, and so
			// ContinueWithoutCard retries the same type.
			_connectionLastUsedType = connectionType;

			// log system information
			string systemInfo = "OSVersion:" + Environment.OSVersion.ToString() + Environment.NewLine +
				"Platform:" + Environment.OSVersion.Platform.ToString() + Environment.NewLine +
				"Version:" + Environment.OSVersion.Version.ToString() + Environment.NewLine +
				"ServicePack:" + Environment.OSVersion.ServicePack + Environment.NewLine +
				"FenbeNix Version:" + Application.ProductVersion;
			WriteLogEntry(Logger.TypeOfLogEntry.Information, systemInfo);

			try
			{
				OpenVpnConfiguration openVpnConfiguration;
				string userName, password, smbPath, webDavPath, driveLetter, driveIconFileName, driveLabel, openAfterLogin;
				int windowsExplorerTimeInMS, driveIconIndex;

				// A false result means the reason was already shown (missing files, card error) or
				// the user cancelled the credential prompt. Nothing is started in either case.
				if (GetAlmeliaConnectionOptions(connectionType, out openVpnConfiguration, out userName, out password, out windowsExplorerTimeInMS,
					out smbPath, out webDavPath, out driveLetter, out driveIconFileName, out driveIconIndex, out driveLabel, out openAfterLogin))
				{
					_almeliaConnection.StartConnection(connectionType, openVpnConfiguration, userName, password, windowsExplorerTimeInMS,
						smbPath, webDavPath, driveLetter, driveIconFileName, driveIconIndex, driveLabel, openAfterLogin);
				}
			}
			catch (Exception ex)
			{
				// The full exception text goes to the log, and only its message is shown to the
				// user.
				WriteLogEntry(Logger.TypeOfLogEntry.Information, ex.ToString());
				SetStateNotConnected(ex.Message);
			}
		}

		/// <summary>
		/// Stops the synchronization and disconnects.
		/// </summary>
		private void Disconnect()
		{
			// Synchronization is stopped even when not connected. The disconnect result arrives
			// later through the connection events.
			_synchronizer.StopSynchronization();
			if (_almeliaConnection.CurrentState != ConnectionState.NotConnected)
			{
				_almeliaConnection.StartDisconnect();
			}
		}

		/// <summary>
		/// Disables all context menu items.
		/// </summary>
		private void EnableContextMenuNoItems()
		{
			_contextMenuStateSet = true;
			// check every item
			foreach (ToolStripItem item in TrayContextMenu.Items)
			{
				item.Enabled = false;
			}
		}

		/// <summary>
		/// Enables all context menu items.
		/// </summary>
		private void EnableContextMenuAllItems()
		{
			// check every item
			foreach (ToolStripItem item in TrayContextMenu.Items)
			{
				item.Enabled = true;
			}
		}

		/// <summary>
		/// Shows left mouse button context menu items.
		/// </summary>
		/// <param name="clearFirst">if set to <c>true</c> first hide all.</param>
		private void ShowContextMenuLeft(bool clearFirst)
		{
			// clear first
			if (clearFirst == true)
			{
				ShowContextMenuNoItems();
			}

			// The left-click menu shows only the connect, cancel and disconnect items. Their
			// Enabled state is still set by the current connection state.
			ContextItemConnectWithSmbViaVPN.Visible = _openVpnAvailable;
			ContextItemConnectWithWebDAV.Visible = _webDavAvailable;
			ContextItemConnectWithSmb.Visible = false;
			ContextItemConnectCancel.Visible = true;
			ContextItemDisconnect.Visible = true;
		}

		/// <summary>
		/// Shows right mouse button context menu items.
		/// </summary>
		private void ShowContextMenuRight()
		{
			// The right-click menu shows all items except those for unavailable connection types.
			ShowContextMenuAllItems();

			// don't show all
			ContextItemConnectWithSmbViaVPN.Visible = _openVpnAvailable;
			ContextItemConnectWithWebDAV.Visible = _webDavAvailable;
			// The plain SMB item stays hidden in both menus.
			ContextItemConnectWithSmb.Visible = false;
		}

		/// <summary>
		/// Hides all context menu items.
		/// </summary>
		private void ShowContextMenuNoItems()
		{
			// check every item
			foreach (ToolStripItem item in TrayContextMenu.Items)
			{
				item.Visible = false;
			}
		}

		/// <summary>
		/// Shows all context menu items.
		/// </summary>
		private void ShowContextMenuAllItems()
		{
			// check every item
			foreach (ToolStripItem item in TrayContextMenu.Items)
			{
				item.Visible = true;
			}
			
		}

		/// <summary>
		/// Shows the connecting process.
		/// LEDs are blinking
		/// Status and buttons are shown
		/// </summary>
		/// <param name="statusText">the status text message</param>
		/// <param name="buttonCancel">if set to <c>true</c> the cancel button will be shown.</param>
		private void ShowOperationActive(string statusText, bool buttonCancel)
		{
			// refresh UI
			TimerLEDs.Enabled = false;
			// Both timers are stopped first so a pending auto-hide or LED step from the previous
			// state cannot overwrite this one.
			TimerAutoClose.Enabled = false;

			// set status
			LabelTitle.Text = _resourceManager.GetString(Properties.Resources.OperationActive);
			LabelText.Text = statusText;

			// clear leds
			PictureLED1.Image = ImageListLEDs.Images[_led_off];
			PictureLED2.Image = ImageListLEDs.Images[_led_off];
			PictureLED3.Image = ImageListLEDs.Images[_led_off];
			// The blink restarts at LED1.
			_tick = 0;

			// show special button? none!
			ButtonSpecial.Visible = false;

			// show setting buttons
			ButtonHelp.Visible = false;
			ButtonAbort.Visible = buttonCancel;

			// show application buttons
			ButtonClose.Visible = false;

			// check if tray popup, or dialog
			if (Registry.UserRegistry.ShowState == false)
			{
				SetBallonTextStatus(statusText);
			}
			else
			{
				// show form
				Show();

				//start timer
				TimerLEDs.Enabled = true;
			}

			// write log
			WriteLogEntry(Logger.TypeOfLogEntry.Information, LabelTitle.Text + " - " + LabelText.Text);
		}

		/// <summary>
		/// Shows the connecting process.
		/// LEDs are red (open?)
		/// Status and buttons are shown
		/// </summary>
		/// <param name="errorText">the error text message</param>
		/// <param name="btnSpecialType">A button with a special function</param>
		private void ShowOperationCanceled(string errorText, ButtonSpecialType btnSpecialType)
		{
			// refresh UI
			TimerLEDs.Enabled = false;
			TimerAutoClose.Enabled = false;

			// set status
			LabelTitle.Text = _resourceManager.GetString(Properties.Resources.OperationCanceled);
			LabelText.Text = errorText;

			// clear leds
			PictureLED1.Image = ImageListLEDs.Images[_led_red];
			PictureLED2.Image = ImageListLEDs.Images[_led_red];
			PictureLED3.Image = ImageListLEDs.Images[_led_red];

			// show special button?
			ButtonSpecial.Visible = Canceled_SetButtonSpecial(btnSpecialType);

			// show setting buttons
			ButtonHelp.Visible = true;
			ButtonAbort.Visible = false;

			// show application buttons
			ButtonClose.Visible = true;
			
			// check if tray popup, or dialog
			if (Registry.UserRegistry.ShowState == false)
			{
				// Errors always show the form, with a balloon tip in addition when ShowState is
				// off.
				SetBallonTextError(errorText);
			}
			
			// show form
			Show();

			// write log
			WriteLogEntry(Logger.TypeOfLogEntry.Information, LabelTitle.Text + " - " + LabelText.Text);
		}

		/// <summary>
		/// Shows the connecting process.
		/// LEDs are lighting
		/// Status and buttons are shown
		/// </summary>
		/// <param name="statusText">the status text message</param>
		/// <param name="btnSpecialType">A button with a special function</param>
		private void ShowOperationFinished(string statusText, ButtonSpecialType btnSpecialType)
		{
			// refresh UI
			TimerLEDs.Enabled = false;
			TimerAutoClose.Enabled = false;

			// set status
			LabelTitle.Text = _resourceManager.GetString(Properties.Resources.OperationFinished);
			LabelText.Text = statusText;

			// clear leds
			PictureLED1.Image = ImageListLEDs.Images[_led_green];
			PictureLED2.Image = ImageListLEDs.Images[_led_green];
			PictureLED3.Image = ImageListLEDs.Images[_led_green];
			// This clears a pending "continue without card" so the special button does nothing
			// afterwards.
			_buttonSpecialType = ButtonSpecialType.NoButton;

			// show special button? none!
			ButtonSpecial.Visible = false;

			// show setting buttons
			ButtonHelp.Visible = false;
			ButtonAbort.Visible = false;

			// show application buttons
			ButtonClose.Visible = true;

			// check if tray popup, or dialog
			if (Registry.UserRegistry.ShowState == false)
			{
				SetBallonTextStatus(statusText);
			}
			else
			{
				// show form
				Show();

				//start timer
				TimerAutoClose.Enabled = true;
			}

			// write log
			WriteLogEntry(Logger.TypeOfLogEntry.Information, LabelTitle.Text + " - " + LabelText.Text);
		}

		/// <summary>
		/// Shows the form modal and connects to the onclose event.
		/// The main dialog (if visible) will get a new status.
		/// The form is disposed once closed; callers read only its fields afterwards.
		/// </summary>
		/// <param name="showForm">The form which should be shown.</param>
		/// <returns></returns>
		private DialogResult ShowForm(Form showForm)
		{
			// default
			DialogResult dialogResult = DialogResult.Cancel;

			// save context menu state
			List<bool> contextMenuState = new List<bool>(); // no array -> foreach does not support changes in foreached object
			// Enabled states are saved by position and restored by the same index. The menu's item
			// list must not gain or lose items while the dialog is open. A state that sets the menu
			// while the dialog is open is kept instead of the saved states.
			foreach (ToolStripItem item in TrayContextMenu.Items)
			{
				contextMenuState.Add(item.Enabled);
			}

			// disable context menu (modal dialogs...) and save the other state
			EnableContextMenuNoItems();
			_contextMenuStateSet = false;

			// show form with single click taskbar changes to the shown form
			_showForm = showForm;
			// While the main form is hidden, the dialog gets its own taskbar button.
			showForm.ShowInTaskbar = !this.Visible;

			// go modal
			dialogResult = showForm.ShowDialog(this);
			showForm.Dispose();

			// remove showform
			_showForm = null;

			// restore context menu state
			if (!_contextMenuStateSet)
			{
				int i = 0;
				foreach (ToolStripItem item in TrayContextMenu.Items)
				{
					item.Enabled = contextMenuState[i];
					i++;
				}
			}

			// return
			return dialogResult;
		}

		/// <summary>
		/// Shows the options form.
		/// Tries to reconnect.
		/// </summary>
		/// <returns></returns>
		private bool ShowOptionsForm()
		{
			// no result
			bool saved = false;

			// create form
			FormOptions formOptions = new FormOptions(Registry, _resourceManager, _webDavAvailable);

			// show form
			ShowForm(formOptions);
  
			// got a new status
			if (formOptions.Submitted)
			{
				// save new settings
				Registry = formOptions.Registry;

				// operation successful
				saved = true;
			}

			// return result
			return saved;
		}
		/// <summary>
		/// Shows the synchronization form.
		/// Does not try to reconnect
		/// </summary>
		/// <returns></returns>
		private bool ShowSynchronizationForm()
		{
			// no result
			bool saved = false;

			// stop time - load new data
			ContextItemSynchronization.Checked = false;
			// The timer is stopped while the dialog is open and re-enabled from the saved
			// SyncActive value at the end.
			TimerSynchronization.Enabled = false;

			// create form
			FormSynchronization formSynchronization = new FormSynchronization(Registry, _resourceManager, GetUserPathWithoutDriveLetter(_userName), _synchronizer.IsSynchronizing());

			ShowForm(formSynchronization);

			// abort?
			if (formSynchronization.AbortSynchronization == true)
			{
				_synchronizer.StopSynchronization();
				SetStateSyncAborted();
				saved = true;
			}

			// got a new status
			else if (formSynchronization.Submitted)
			{
				// stop running synchronization
				_synchronizer.StopSynchronization();

				// save new settings
				Registry = formSynchronization.Registry;

				if (formSynchronization.Synchronize == true)
				{
					// got a sync status?
					SetStateSyncStartedOrNotStarted(_synchronizer.Synchronize(Registry, _userName, _password));

					// update registry (timer values)
					Registry = _synchronizer.Registry;
				}

				// operation successful
				saved = true;
			}

			// continue timer
			ContextItemSynchronization.Checked = Registry.UserRegistry.SyncActive;
			TimerSynchronization.Enabled = Registry.UserRegistry.SyncActive;

			// return result
			return saved;
		}

		/// <summary>
		/// Opens the given URL in the default browser.
		/// </summary>
		/// <param name="url">the URL</param>
		internal static void ShowURL(string url)
		{
			// The shell opens the URL in the default browser and a folder path in Explorer. Mono
			// does not pass either to the desktop's open handler, so that is called directly there.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				Process.Start("xdg-open", "\"" + url + "\"");
			}
			else
			{
				Process.Start(url);
			}
		}

		/// <summary>
		/// Shows an error balloon tip at the tray icon.
		/// </summary>
		/// <param name="errorText">the error text message</param>
		private void SetBallonTextError(string errorText)
		{
			TrayNotifyIcon.ShowBalloonTip(Properties.Settings.Default.BallonTextTimeInMS, _resourceManager.GetString(Properties.Resources.Error), errorText, ToolTipIcon.Error);
		}

		/// <summary>
		/// Shows a status balloon tip at the tray icon.
		/// </summary>
		/// <param name="statusText">the status text message</param>
		private void SetBallonTextStatus(string statusText)
		{
			TrayNotifyIcon.ShowBalloonTip(Properties.Settings.Default.BallonTextTimeInMS, _resourceManager.GetString(Properties.Resources.Status), statusText, ToolTipIcon.Info);
		}

		/// <summary>
		/// Writes the log entry to the last log used.
		/// </summary>
		/// <param name="logEntryType">the log entry type</param>
		/// <param name="logMessage">the log message</param>
		private void WriteLogEntry(Logger.TypeOfLogEntry logEntryType, string logMessage)
		{
			// Types other than these three are not logged.
			switch (_connectionLastUsedType)
			{
				case ConnectionType.WithSmb:
					_withSmbLogger.WriteEntry(logEntryType, logMessage);
					break;
				case ConnectionType.WithSmbViaVpn:
					_withSmbViaVpnLogger.WriteEntry(logEntryType, logMessage);
					break;
				case ConnectionType.WithWebDav:
					_withWebDavLogger.WriteEntry(logEntryType, logMessage);
					break;
				default:
					break;
			}
		}

		#endregion

		#region private function - getter & setter

		/// <summary>
		/// Gets the credentials from the card reader, the registry or the user.
		/// </summary>
		/// <returns><c>true</c> if credentials are available</returns>
		private bool GetCredentials()
		{
			// Card outcomes: NO_LOGIN falls through to stored or prompted credentials.
			// NO_LOGIN_DEACTIVATE turns card login off, saves that, then falls through. OK returns
			// the card credentials. Any other code shows the "continue without card" button and
			// stops this attempt.
			if (_cardReaderLogin)
			{
				string userName = null;
				string password = null;
				string errorDescription = null;

				// login with card
				Content.ErrorCodes errorCode = Content.Login(Thread.CurrentThread.CurrentUICulture.ToString(), out userName, out password, out errorDescription);
				switch (errorCode)
				{
					case Content.ErrorCodes.NO_LOGIN:
						break;
					case Content.ErrorCodes.NO_LOGIN_DEACTIVATE:
						_cardReaderLogin = false;
						Registry.UserRegistry.CardReaderLogin = _cardReaderLogin;
						Registry.Save();
						break;
					case Content.ErrorCodes.OK:
						_userName = userName;
						_password = password;
						return true;
					case Content.ErrorCodes.NO_LOGIN_ERROR:
					default:
						SetStateNotConnected(errorDescription, ButtonSpecialType.ContinueWithoutCard);
						return false;
				}
			}
			else
			{
				// The stored setting is re-read here, so ContinueWithoutCard skips the card for
				// exactly one attempt. The next Connect asks for the card again if the setting is
				// on.
				_cardReaderLogin = Registry.UserRegistry.CardReaderLogin;
			}

			// no stored credentials - ask the user
			if (string.IsNullOrEmpty(Registry.UserRegistry.UserName) || string.IsNullOrEmpty(Registry.UserRegistry.Password))
			{
				FormCredentials formCredentials = new FormCredentials();
				ShowForm(formCredentials);
				// The credentials are kept only in fields unless the user chose to save them.
				if (formCredentials.submitted)
				{
					_userName = formCredentials.UserName;
					_password = formCredentials.Password;
					// The credentials are written to the registry only when the save box is
					// ticked.
					if (formCredentials.SaveCredentials)
					{
						Registry.UserRegistry.UserName = _userName;
						Registry.UserRegistry.Password = _password;
						Registry.Save();
					}
					return true;
				}
				return false;
			}

			_userName = Registry.UserRegistry.UserName;
			_password = Registry.UserRegistry.Password;
			return true;
		}

		/// <summary>
		/// Gets the log folder.
		/// </summary>
		/// <returns>the log folder</returns>
		private string GetLogFolder()
		{
			// This is the same folder the loggers in the constructor use.
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALMELIA"), "FenbeNix");
		}

		/// <summary>
		/// Gets the open VPN configuration file path.
		/// </summary>
		/// <returns>the configuration file path</returns>
		private string GetOpenVpnConfigFilePath()
		{
			string configFilePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config");

			// GetFiles throws when the config folder itself does not exist.
			DirectoryInfo configFolder = new DirectoryInfo(configFilePath);
			// Exactly one *.ovpn file must exist in the config folder beside the executable. Zero
			// files raises FileNotFoundException and two or more raise InvalidOperationException.
			// These propagate to the catch in Connect, which shows them as not connected.
			FileInfo[] configFiles = configFolder.GetFiles("*.ovpn");
			if (configFiles.Length == 0)
			{
				throw new FileNotFoundException(string.Format(_resourceManager.GetString(Properties.Resources.NoVpnConfigFileFound), configFilePath));
			}
			if (configFiles.Length > 1)
			{
				throw new InvalidOperationException(string.Format(_resourceManager.GetString(Properties.Resources.MoreThanOneVpnConfigFileFound), configFilePath));
			}

			return configFiles[0].FullName;
		}

		/// <summary>
		/// Gets the open VPN executable file path.
		/// </summary>
		/// <returns>the OpenVPN executable file path</returns>
		private string GetOpenVpnExecutableFilePath()
		{
			// For an executable in folder D, this is D\openVPN\openvpn.exe.
			return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Path.Combine("openVPN", "openvpn.exe"));
		}

		/// <summary>
		/// Gets the user path without drive letter.
		/// </summary>
		/// <param name="userName">the user name</param>
		/// <returns></returns>
		private string GetUserPathWithoutDriveLetter(string userName)
		{
			// base user folder
			string userPathWithoutDriveLetter = "users\\";

			// with login
			if (!string.IsNullOrEmpty(userName))
			{
				userPathWithoutDriveLetter += userName + "\\";
			}

			// return result
			return userPathWithoutDriveLetter;
		}

		/// <summary>
		/// Determines whether WebDAV is available.
		/// </summary>
		/// <returns>
		///   <c>true</c> if WebDAV is available; otherwise, <c>false</c>.
		/// </returns>
		private bool IsWebDavAvailable()
		{
			// Only Win32NT versions 5.0 and 5.1 report false; every other version, including 5.2,
			// reports true.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT
				&& Environment.OSVersion.Version.Major == 5
				&& Environment.OSVersion.Version.Minor == 0)
			{
				//W2K
				return false;
			}

			if (Environment.OSVersion.Platform == PlatformID.Win32NT
				&& Environment.OSVersion.Version.Major == 5
				&& Environment.OSVersion.Version.Minor == 1)
			{
				//XP
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the almelia connection options.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="openVpnConfiguration">The open vpn configuration.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="password">The password.</param>
		/// <param name="windowsExplorerTimeInMS">The wait time until windows can explore the drive.</param>
		/// <param name="smbPath">The smb path.</param>
		/// <param name="webDavPath">The web dav path.</param>
		/// <param name="driveLetter">The drive letter.</param>
		/// <param name="driveIconFileName">Name of the drive icon file.</param>
		/// <param name="driveIconIndex">Index of the drive icon.</param>
		/// <param name="driveLabel">The drive label.</param>
		/// <param name="openAfterLogin">Where to go after connect.</param>
		/// <returns>has the client got the needed options</returns>
		private bool GetAlmeliaConnectionOptions(ConnectionType connectionType,
			out OpenVpnConfiguration openVpnConfiguration, out string userName, out string password, out int windowsExplorerTimeInMS,
			out string smbPath, out string webDavPath, out string driveLetter, out string driveIconFileName, out int driveIconIndex, out string driveLabel, out string openAfterLogin)
		{
			// setting default
			openVpnConfiguration = null;
			userName = null;
			password = null;
			windowsExplorerTimeInMS = 0;
			smbPath = null;
			webDavPath = null;
			driveLetter = null;
			driveIconFileName = null;
			driveIconIndex = -1;
			driveLabel = null;
			openAfterLogin = null;

			// get credentials: card or given username and password
			if (!GetCredentials())
			{
				return false;
			}

			// check files
			string errorMessage;
			if (CheckForNeededFiles(connectionType, out errorMessage) == false)
			{
				// error in open vpn settings
				SetStateNotConnected(errorMessage);
				return false;
			}

			// got content - openVPN
			if (connectionType == ConnectionType.WithSmbViaVpn)
			{
				// get content
				openVpnConfiguration = new OpenVpnConfiguration();
				openVpnConfiguration.ConfigFile = GetOpenVpnConfigFilePath();
				openVpnConfiguration.LogFile = Path.Combine(GetLogFolder(), Properties.Settings.Default.VPN_LogFileWithoutPath);
				openVpnConfiguration.ManagementHost = Properties.Settings.Default.VPN_ManagementHost;
				openVpnConfiguration.ManagementPort = Properties.Settings.Default.VPN_ManagementPort;
				openVpnConfiguration.OpenVpnExecutable = GetOpenVpnExecutableFilePath();
				openVpnConfiguration.ProcessKillTimeout = Properties.Settings.Default.VPN_ProcessKillTimeoutInMS;
			}

			// got content - almelia connection
			userName = _userName;
			password = _password;
			windowsExplorerTimeInMS = Properties.Settings.Default.WindowsExplorerTimeInMS;
			// "<UserName>" is a placeholder. With user "abc", "x\<UserName>\y" becomes "x\abc\y".
			smbPath = Registry.UserRegistry.SmbPath.Replace("<UserName>", userName);
			webDavPath = Registry.UserRegistry.WebDavPath.Replace("<UserName>", userName);
			// The registry stores the letter alone, for example "Z", which becomes "Z:".
			driveLetter = Registry.UserRegistry.DriveLetter + ":";
			// The drive icon is the first icon resource of this executable.
			driveIconFileName = Application.ExecutablePath;
			driveIconIndex = 0;
			driveLabel = Properties.Settings.Default.DriveLabel;
			if (Registry.UserRegistry.OpenFolderAfterLogin)
			{
				openAfterLogin = GetUserPathWithoutDriveLetter(userName);
			}

			// log options - which could be used
			string message = "Trying to connect with the following options:" + Environment.NewLine +
				"Connection Type: " + connectionType + Environment.NewLine + 
				"User Name: " + userName + Environment.NewLine +
				"Windows Explorer Time: " + windowsExplorerTimeInMS + Environment.NewLine +
				"SMB Path: " + smbPath + Environment.NewLine +
				"WebDAV Path: " + webDavPath + Environment.NewLine +
				"Drive Letter: " + driveLetter + Environment.NewLine +
				"Open after Login: " + openAfterLogin;
			WriteLogEntry(Logger.TypeOfLogEntry.Information, message);

			// connection possible
			return true;
		}

		#endregion

		#region private function - AlmeliaConnection event handler

		/// <summary>
		/// Handles the connected event for the ALMELIA connection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void AlmeliaConnectionConnected(AlmeliaConnection sender, EventArgs args)
		{
			SetStateConnected();
		}

		/// <summary>
		/// Handles the connecting event for the ALMELIA connection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void AlmeliaConnectionConnecting(AlmeliaConnection sender, EventArgs args)
		{
			SetStateConnecting();
		}

		/// <summary>
		/// Handles the disconnecting event for the ALMELIA connection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void AlmeliaConnectionDisconnecting(AlmeliaConnection sender, EventArgs args)
		{
			SetStateDisconnecting();
		}

		/// <summary>
		/// Handles the not connected event for the ALMELIA connection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="NotConnectedEventArgs"/> instance containing the event data.</param>
		private void AlmeliaConnectionNotConnected(AlmeliaConnection sender, NotConnectedEventArgs args)
		{
			SetStateNotConnected(args.ErrorDescription);
		}

		/// <summary>
		/// Handles the reconnecting event for the ALMELIA connection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void AlmeliaConnectionReconnecting(AlmeliaConnection sender, EventArgs args)
		{
			SetStateReconnecting();
		}

		#endregion

		#region private function - show form state

		/// <summary>
		/// Sets the state to connected.
		/// Will show the normal form.
		/// </summary>
		private void SetStateConnected()
		{
			TrayNotifyIcon.Icon = Properties.Resources.AlmeliaGreen;

			// enable only disconnect button - others already set
			EnableContextMenuNoItems();
			// Disconnect is enabled only in this state.
			ContextItemDisconnect.Enabled = true;

			// synchro
			ContextItemSynchronization.Enabled = true;

			// limited dialog: show help again
			ContextItemHelp.Enabled = true;
			ContextItemUpdate.Enabled = true;
			ContextItemLogfileFolder.Enabled = true;
			ContextItemAbout.Enabled = true;

			// finally close item, bcause disconnecting in background worker needs a little bit more time
			ContextItemExit.Enabled = true;

			// show dialog
			ShowOperationFinished(_resourceManager.GetString(Properties.Resources.StateConnected), ButtonSpecialType.NoButton);
		}

		/// <summary>
		/// Sets the state to connecting.
		/// Will show the normal form.
		/// </summary>
		private void SetStateConnecting()
		{
			TrayNotifyIcon.Icon = Properties.Resources.AlmeliaYellow;

			// enable actions only possible while disconnected
			EnableContextMenuNoItems();
			// Cancel's enabled state also decides whether the Abort button is shown.
			ContextItemConnectCancel.Enabled = true;
			
			// show dialog
			ShowOperationActive(_resourceManager.GetString(Properties.Resources.StateConnecting), ContextItemConnectCancel.Enabled);
		}

		/// <summary>
		/// Sets the state to disconnecting.
		/// Will show the normal form.
		/// </summary>
		private void SetStateDisconnecting()
		{
			TrayNotifyIcon.Icon = Properties.Resources.AlmeliaYellow;

			// enable actions only possible while disconnected
			EnableContextMenuNoItems();

			// show dialog
			ShowOperationActive(_resourceManager.GetString(Properties.Resources.StateDisconnecting), ContextItemConnectCancel.Enabled);
		}

		/// <summary>
		/// Sets the state to not connected.
		/// </summary>
		/// <param name="errorText">the errorText</param>
		private void SetStateNotConnected(string errorText)
		{
			// These overloads always show the status.
			SetStateNotConnected(errorText, true, ButtonSpecialType.NoButton);
		}

		/// <summary>
		/// Sets the state to not connected.
		/// </summary>
		/// <param name="errorText">the errorText</param>
		/// <param name="btnSpecialType">A button with a special function</param>
		private void SetStateNotConnected(string errorText, ButtonSpecialType btnSpecialType)
		{
			SetStateNotConnected(errorText, true, btnSpecialType);
		}

		/// <summary>
		/// Sets the state to not connected.
		/// </summary>
		/// <param name="errorText">the errorText</param>
		/// <param name="showStatus">if set to <c>true</c> [show status].</param>
		/// <param name="btnSpecialType">A button with a special function</param>
		private void SetStateNotConnected(string errorText, bool showStatus, ButtonSpecialType btnSpecialType)
		{
			TrayNotifyIcon.Icon = Properties.Resources.AlmeliaNormal;

			// enable actions only possible while disconnected
			EnableContextMenuNoItems();
			// Connect items are enabled only for connection types found available at startup.
			ContextItemConnectWithSmbViaVPN.Enabled = _openVpnAvailable;
			ContextItemConnectWithWebDAV.Enabled = _webDavAvailable;
			// The plain SMB item stays disabled.
			ContextItemConnectWithSmb.Enabled = false;
			ContextItemOptions.Enabled = true;

			// limited dialog: show help again
			ContextItemHelp.Enabled = true;
			ContextItemUpdate.Enabled = true;
			ContextItemLogfileFolder.Enabled = true;
			ContextItemAbout.Enabled = true;
			ContextItemExit.Enabled = true;

			// last status message
			if (showStatus)
			{
				if (string.IsNullOrEmpty(errorText))
				{
					ShowOperationFinished(_resourceManager.GetString(Properties.Resources.StateNotConnected), ButtonSpecialType.NoButton);
				}
				else
				{
					ShowOperationCanceled(errorText, btnSpecialType);
				}
			}
		}

		/// <summary>
		/// Sets the state to reconnecting.
		/// Will not show the normal form.
		/// </summary>
		private void SetStateReconnecting()
		{
			TrayNotifyIcon.Icon = Properties.Resources.AlmeliaYellow;

			// enable actions only possible while disconnected
			EnableContextMenuNoItems();
			// Cancel stays available so a reconnect loop can be stopped.
			ContextItemConnectCancel.Enabled = true;

			// no status - every 60 secounds
			ShowOperationActive(_resourceManager.GetString(Properties.Resources.StateReconnecting), ContextItemConnectCancel.Enabled);
		}

		#endregion

		#region private function - synchronization

		/// <summary>
		/// Sets the state to (not) started synchronization, depending on the error code.
		/// Not possible and syncedActive - no message.
		/// Possible and syncedActive - message.
		/// </summary>
		/// <param name="error">the error</param>
		private void SetStateSyncStartedOrNotStarted(Synchronizer.ErrorCodes error)
		{
			// OK and "already active" show a success view; every other code shows an error view.
			switch (error)
			{
				case Synchronizer.ErrorCodes.OK:
					SetStateSyncStarted();
					break;
				case Synchronizer.ErrorCodes.SYNCHRONIZATION_ALREADY_ACTIVE:
					SetStateSyncAlreadyStarted();
					break;
				default:
					SetStateSyncNotStarted(error);
					break;
			}
		}

		/// <summary>
		/// Sets the state sync started.
		/// </summary>
		private void SetStateSyncStarted()
		{
			// show dialog
			ShowOperationFinished(_resourceManager.GetString(Properties.Resources.StateSyncStarted), ButtonSpecialType.NoButton);
		}

		/// <summary>
		/// Sets the state sync already started.
		/// </summary>
		private void SetStateSyncAlreadyStarted()
		{
			// show dialog (with wrong title)
			ShowOperationFinished(_resourceManager.GetString(Properties.Resources.StateSyncAlreadyStarted), ButtonSpecialType.NoButton);
		}

		/// <summary>
		/// Sets the state sync not started.
		/// </summary>
		/// <param name="error">The error code for typo of not started error.</param>
		private void SetStateSyncNotStarted(Synchronizer.ErrorCodes error)
		{
			// message string
			string message = null;

			// which error?
			switch (error)
			{
				case Synchronizer.ErrorCodes.ERROR_SYNC_ENGINE_NOT_AVAILABLE:
					message = _resourceManager.GetString(Properties.Resources.StateSyncNotStartedSyncEngineNotAvailable);
					break;
				case Synchronizer.ErrorCodes.ERROR_DIRECTORY_NOT_SET:
					message = _resourceManager.GetString(Properties.Resources.StateSyncNotStartedDirectoryNotSet);
					break;
				case Synchronizer.ErrorCodes.ERROR_SERVER_NOT_CONFIGURED:
					message = _resourceManager.GetString(Properties.Resources.StateSyncNotStartedServerNotConfigured);
					break;
				case Synchronizer.ErrorCodes.ERROR_UNKNOWN:
				// Unknown codes and unlisted codes share one message.
				default:
					message = _resourceManager.GetString(Properties.Resources.StateSyncNotStartedUnknown);
					break;
			}

			// show dialog (with wrong title)
			ShowOperationCanceled(message, ButtonSpecialType.NoButton); 
		}

		/// <summary>
		/// Sets the state sync aborted.
		/// </summary>
		private void SetStateSyncAborted()
		{
			// show dialog
			ShowOperationFinished(_resourceManager.GetString(Properties.Resources.StateSyncAborted), ButtonSpecialType.NoButton);
		}

		#endregion
	}
}
