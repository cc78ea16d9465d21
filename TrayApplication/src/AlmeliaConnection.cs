using System;
using System.ComponentModel;
using System.Net;
using System.Resources;
using System.Management;
using OpenVpnManagement;
using Utilities;

namespace TrayApplication
{
  /// <summary>
  /// Contains the current state of the ALMELIA connection.
  /// </summary>
  public enum ConnectionState
  {
    /// <summary>
    /// The ALMELIA connection is connected.
    /// </summary>
    Connected,
    /// <summary>
    /// The ALMELIA connection is connecting.
    /// </summary>
    Connecting,
    /// <summary>
    /// The ALMELIA connection is disconnecting.
    /// </summary>
    Disconnecting,
    /// <summary>
    /// The ALMELIA connection is not connected.
    /// </summary>
    NotConnected,
    /// <summary>
    /// The ALMELIA connection is reconnecting.
    /// </summary>
    Reconnecting
  }

  /// <summary>
  /// Contains the currently used type of the ALMELIA connection.
  /// </summary>
  public enum ConnectionType
  {
    /// <summary>
    /// The ALMELIA connection is used over SMB.
    /// </summary>
    WithSmb,
    /// <summary>
    /// The ALMELIA connection is used over SMB via OpenVPN.
    /// </summary>
    WithSmbViaVpn,
    /// <summary>
    /// The ALMELIA connection is used over WebDAV.
    /// </summary>
    WithWebDav
  }

  /// <summary>
  /// Represents a ALMELIA HiDrive connection.
  /// </summary>
  public class AlmeliaConnection
  {
    #region Attributes
    private ConnectionState _currentState;
    private ConnectionType _currentType;
    private BackgroundWorker _disconnectWorker;
    private string _driveIconFileName;
    private int _driveIconIndex;
    private string _driveLabel;
    private string _driveLetter;
    private NetworkConnection _networkConnection;
    private string _openAfterLogin;
    private OpenVpnConfiguration _openVpnConfiguration;
    private OpenVpnService _openVpnService;
    private string _password;
    private ResourceManager _resourceManager;
    private BackgroundWorker _smbConnectWorker;
    private string _smbPath;
    private string _userName;
    private string _webDavPath;
    private int _windowsExplorerTimeInMS;
    #endregion Attributes

    #region Constructor
    /// <summary>
    /// Create an instance of AlmeliaConnection.
    /// </summary>
    /// <param name="withSmbLogger">
    /// The logger to use for SMB connections not via VPN.
    /// </param>
    /// <param name="withSmbViaVpnLogger">
    /// The logger to use for SMB connections via VPN.
    /// </param>
    /// <param name="withWebDavLogger">
    /// The logger to use for WebDAV connections.
    /// </param>
    /// <param name="resourceManager">
    /// Provides access to resources for different locales.
    /// </param>
    public AlmeliaConnection(
      Logger withSmbLogger, Logger withSmbViaVpnLogger, Logger withWebDavLogger,
      ResourceManager resourceManager
    )
    {
      // A new instance starts NotConnected, the only state StartConnection accepts.
      _currentState = ConnectionState.NotConnected;
      WithSmbLogger = withSmbLogger;
      WithSmbViaVpnLogger = withSmbViaVpnLogger;
      WithWebDavLogger = withWebDavLogger;
      _resourceManager = resourceManager;
    }
    #endregion Constructor

    #region Properties
    /// <summary>
    /// Returns the current state of the connection.
    /// </summary>
    public ConnectionState CurrentState { get { return _currentState; } }

    /// <summary>
    /// Returns the logger used for SMB connections not via VPN.
    /// </summary>
    public Logger WithSmbLogger { get; set; }

    /// <summary>
    /// Returns the logger used for SMB connections via VPN.
    /// </summary>
    public Logger WithSmbViaVpnLogger { get; set; }

    /// <summary>
    /// Returns the logger used for WebDAV connections.
    /// </summary>
    public Logger WithWebDavLogger { get; set; }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Connect our ALMELIA HiDrive.
    /// </summary>
    /// <param name="connectionType">
    /// Indicates whether to use SMB not via VPN, SMB via VPN or WebDAV for this connection.
    /// </param>
    /// <param name="userName">
    /// The user name to use for the connection.
    /// </param>
    /// <param name="password">
    /// The password to use for the connection.
    /// </param>
    /// <param name="windowsExplorerTimeInMS">
    /// The number of milliseconds to wait for the Windows Explorer. For example, to allow changes to the Windows Explorer window to process. Waiting is needed after new connects and disconnects.
    /// </param>
    /// <param name="smbPath">
    /// The SMB path to the ALMELIA HiDrive cloud storage.
    /// </param>
    /// <param name="webDavPath">
    /// The WebDAV path to the ALMELIA HiDrive cloud storage.
    /// </param>
    /// <param name="driveIconFileName">
    /// The icon to use for the drive or the empty string. Example: "\\\\server\\shares\\my_app.ico"
    /// </param>
    /// <param name="driveIconIndex">
    /// The drive icon index. This number is usually 0.
    /// </param>
    /// <param name="driveLabel">
    /// The drive label. Example: "Name of Drive My Company"
    /// </param>
    /// <param name="openAfterLogin">
    /// Path to a file which should be opened after the connection. This file should be placed in the connected drive! Example: "R:\\my_file_to_open.txt"
    /// </param>
    public void StartConnection(
      ConnectionType connectionType,
      OpenVpnConfiguration openVpnConfiguration,
      string userName, string password, int windowsExplorerTimeInMS,
      string smbPath, string webDavPath,
      string driveLetter, string driveIconFileName,
      int driveIconIndex, string driveLabel, string openAfterLogin
    )
    {
      // The previous state is kept so a synchronous failure while starting, for example the VPN
      // refusing to start, restores NotConnected and a later StartConnection is not rejected.
      var oldState = _currentState;
      if (_currentState != ConnectionState.NotConnected)
      {
        throw new InvalidOperationException(
          _resourceManager.GetString(Properties.Resources.AlreadyConnectedPleaseDisconnect)
        );
      }
      _currentType = connectionType;
      _openVpnConfiguration = openVpnConfiguration;
      _userName = userName;
      _password = password;
      _windowsExplorerTimeInMS = windowsExplorerTimeInMS;
      _smbPath = smbPath;
      _webDavPath = webDavPath;
      _driveLetter = driveLetter;
      _driveIconFileName = driveIconFileName;
      _driveIconIndex = driveIconIndex;
      _driveLabel = driveLabel;
      _openAfterLogin = openAfterLogin;
      InvokeConnecting();
      try
      {
        StartConnect();
      }
      catch
      {
        // Only exceptions thrown synchronously land here; failures inside the background workers
        // arrive through the completed handlers instead.
        _currentState = oldState;
        throw;
      }
    }

    /// <summary>
    /// Disconnect ALMELIA HiDrive connection and return information about the process.
    /// </summary>
    public void StartDisconnect()
    {
      // Disconnect is allowed from Connecting, Connected and Reconnecting; a second request while
      // already disconnecting, or once not connected, throws.
      if (_currentState == ConnectionState.Disconnecting || _currentState == ConnectionState.NotConnected)
      {
        throw new InvalidOperationException(
          _resourceManager.GetString(Properties.Resources.AlreadyDisconnectedOrDisconnecting)
        );
      }
      InvokeDisconnecting();
      _disconnectWorker = new BackgroundWorker();
      _disconnectWorker.RunWorkerCompleted += DisconnectWorkerCompleted;
      _disconnectWorker.DoWork += DisconnectWorkerDoWork;
      _disconnectWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Each step checks its own field for null, so calling all three is harmless whichever
    /// connection type was used.
    /// </summary>
    private void DisconnectAll()
    {
      DisconnectSmb();
      DisconnectSmbViaOpenVpn();
      DisconnectWebDav();
    }

    private void DisconnectSmb()
    {
      if (_networkConnection != null)
      {
        try
        {
          // The field is cleared only after Dispose succeeds; if Dispose throws the error is only
          // logged and the field keeps the object.
          _networkConnection.Dispose();
          _networkConnection = null;
        }
        catch (Exception exception)
        {
          WriteLogEntry(Logger.TypeOfLogEntry.Information, exception.ToString());
        }
      }
    }

    private void DisconnectSmbViaOpenVpn()
    {
      if (_openVpnService != null)
      {
        try
        {
          // Unhook the state handler for the duration of Disconnect so the Exiting state it may
          // raise does not re-enter DisconnectAll and fire NotConnected a second time; the finally
          // block rehooks it even when Disconnect throws.
          _openVpnService.StateChanged -= OpenVpnServiceStateChanged;
          _openVpnService.Disconnect();
        }
        catch (Exception exception)
        {
          WriteLogEntry(
            Logger.TypeOfLogEntry.Information,
            "Error disconnecting VPN." + Environment.NewLine + exception
          );
        }
        finally
        {
          // Rehooked so later NotConnected or Exiting states from this service still reach
          // OpenVpnServiceStateChanged; the service object is never set to null, so this handler
          // stays attached across reconnects.
          _openVpnService.StateChanged += OpenVpnServiceStateChanged;
        }
      }
    }

    private void DisconnectWebDav()
    {
      if (_networkConnection != null)
      {
        try
        {
          _networkConnection.Dispose();
          _networkConnection = null;
        }
        catch (Exception exception)
        {
          WriteLogEntry(Logger.TypeOfLogEntry.Information, exception.ToString());
        }
      }
    }

    private void DisconnectWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      InvokeNotConnected();
    }

    private void DisconnectWorkerDoWork(object sender, DoWorkEventArgs e)
    {
      // Poll until the in-flight connect worker finishes instead of tearing down now, since
      // disconnecting while it still builds the connection would race on _networkConnection.
      while (_smbConnectWorker != null && _smbConnectWorker.IsBusy)
      {
        // The wait per loop reuses the Explorer delay, so a delay of 0 makes this loop spin
        // without pausing.
        System.Threading.Thread.Sleep(_windowsExplorerTimeInMS);
      }
      // A worker that saw the Disconnecting state has already torn down, and each step skips
      // what is gone; one that passed its check before the disconnect began left its connection
      // to this call.
      DisconnectAll();
    }

    /// <summary>
    /// Events and log entries go through the logger of the current connection type, so _currentType
    /// must be set before the first event fires; StartConnection sets it before InvokeConnecting.
    /// </summary>
    private void FireEvent(GenericEventHandler<AlmeliaConnection, EventArgs> eventHandler, EventArgs eventArgs)
    {
      switch (_currentType)
      {
        case ConnectionType.WithSmb:
          EventsHelper.Fire(eventHandler, WithSmbLogger, this, eventArgs);
          break;
        case ConnectionType.WithSmbViaVpn:
          EventsHelper.Fire(eventHandler, WithSmbViaVpnLogger, this, eventArgs);
          break;
        case ConnectionType.WithWebDav:
          EventsHelper.Fire(eventHandler, WithWebDavLogger, this, eventArgs);
          break;
      }
    }

    private void FireEvent(
      GenericEventHandler<AlmeliaConnection, NotConnectedEventArgs> eventHandler, NotConnectedEventArgs eventArgs
    )
    {
      switch (_currentType)
      {
        case ConnectionType.WithSmb:
          EventsHelper.Fire(eventHandler, WithSmbLogger, this, eventArgs);
          break;
        case ConnectionType.WithSmbViaVpn:
          EventsHelper.Fire(eventHandler, WithSmbViaVpnLogger, this, eventArgs);
          break;
        case ConnectionType.WithWebDav:
          EventsHelper.Fire(eventHandler, WithWebDavLogger, this, eventArgs);
          break;
      }
    }

    /// <summary>
    /// Turns a worker error into text for the NotConnected event. Win32 codes 53, 55 and 67 become
    /// the path-not-found message, 86 and 1326 the wrong-credentials message, and 1202 the
    /// drive-letter-in-use message; any other Win32 code is shown as "code: message.", for example
    /// "5: Access is denied.."; non-Win32 errors keep their plain message.
    /// </summary>
    private string GetSmbErrorDescription(RunWorkerCompletedEventArgs e)
    {
      string errorDescription = e.Error.Message;
      var win32Exception = e.Error as Win32Exception;
      if (win32Exception != null)
      {
        errorDescription =
          win32Exception.NativeErrorCode + ": " +
          win32Exception.Message + ".";
        // The raw code and message are logged before being replaced, so the log keeps the detail
        // the friendly text hides.
        WriteLogEntry(Logger.TypeOfLogEntry.Information, errorDescription);
        const int CodeDuplicateShare = 1202;
        const int CodeNoNetworkResource = 53;
        const int CodeDeviceNotExist = 55;
        const int CodeBadNetName = 67;
        const int CodeWrongUserNameOrPassword = 86;
        const int CodeWrongPasswordForDomainWithUnderscoresInName = 1326;
        switch (win32Exception.NativeErrorCode)
        {
          case CodeNoNetworkResource:
          case CodeDeviceNotExist:
          case CodeBadNetName:
            errorDescription = _resourceManager.GetString(Properties.Resources.NetworkpathNotFound);
            break;
          case CodeWrongUserNameOrPassword:
          case CodeWrongPasswordForDomainWithUnderscoresInName:
            errorDescription = _resourceManager.GetString(Properties.Resources.UserNameAndOrPasswordWrong);
            break;
          case CodeDuplicateShare:
            errorDescription = _resourceManager.GetString(Properties.Resources.DeviceNameInUse);
            break;
        }
      }
      else
      {
        WriteLogEntry(Logger.TypeOfLogEntry.Information, errorDescription);
      }
      return errorDescription;
    }

    private void InvokeConnected()
    {
      _currentState = ConnectionState.Connected;
      FireEvent(Connected, EventArgs.Empty);
    }

    private void InvokeConnecting()
    {
      _currentState = ConnectionState.Connecting;
      FireEvent(Connecting, EventArgs.Empty);
    }

    private void InvokeDisconnecting()
    {
      _currentState = ConnectionState.Disconnecting;
      FireEvent(Disconnecting, EventArgs.Empty);
    }

    private void InvokeNotConnected(string errorDescription)
    {
      _currentState = ConnectionState.NotConnected;
      FireEvent(NotConnected, new NotConnectedEventArgs(errorDescription));
    }

    private void InvokeNotConnected()
    {
      InvokeNotConnected(null);
    }

    private void InvokeReconnecting()
    {
      _currentState = ConnectionState.Reconnecting;
      FireEvent(Reconnecting, EventArgs.Empty);
    }

    private void OpenVpnServiceNeedUserNamePassword(
      IOpenVPNService sender, NeedUserNamePasswordEventArgs args
    )
    {
      // A failed login is not retried with the same credentials; the tunnel is dropped and the
      // wrong-credentials message is reported instead of supplying them again.
      if (args.LastLoginFailed)
      {
        DisconnectSmbViaOpenVpn();
        InvokeNotConnected(_resourceManager.GetString(Properties.Resources.UserNameAndOrPasswordWrong));
      }
      else
      {
        args.UserName = _userName;
        args.Password = _password;
      }
    }

    private void OpenVpnServiceNewLogEntry(IOpenVPNService sender, NewLogEntryEventArgs args)
    {
      WriteLogEntry(
        Logger.TypeOfLogEntry.Information,
        "[" + args.LogSeverity + "] " + args.Message
      );
    }

    private void OpenVpnServiceStateChanged(IOpenVPNService sender, StateChangedEventArgs args)
    {
      WithSmbViaVpnLogger.WriteEntry(Logger.TypeOfLogEntry.Information,
        "State changed from " + args.OldState + " to " + args.NewState + "." +
        Environment.NewLine + args.Description
      );
      switch (args.NewState)
      {
        case OpenVpnState.AssigningIPAddress:
          // The tunnel got an address, so the SMB share behind it is reachable now; mapping is
          // started only during Connecting or Reconnecting, so a Connected state does not map the
          // drive twice. A mapping kept through a reconnect is released first.
          if (_currentState == ConnectionState.Reconnecting || _currentState == ConnectionState.Connecting)
          {
            DisconnectSmb();
            StartSmbConnect();
          }
          break;
        case OpenVpnState.Exiting:
          DisconnectAll();
          InvokeNotConnected(args.Description);
          break;
        case OpenVpnState.NotConnected:
          switch (_currentState)
          {
            // NotConnected seen while disconnecting means the tunnel stopped, so the disconnect is
            // reported as finished here.
            case ConnectionState.Disconnecting:
              InvokeNotConnected();
              break;
            // The VPN restarted after being connected: the old SMB mapping and tunnel are torn
            // down and the whole VPN connect runs again, with the state Reconnecting so the later
            // AssigningIPAddress triggers the SMB mapping.
            case ConnectionState.Connected:
              InvokeReconnecting();
              DisconnectAll();
              StartConnect();
              break;
          }
          break;
        case OpenVpnState.WaitingForInitialServerResponse:
          // Wait only marks the drive as reconnecting; nothing is torn down, since a later NotConnected
          // or AssigningIPAddress drives the actual recovery.
          if (_currentState == ConnectionState.Connected)
          {
            InvokeReconnecting();
          }
          break;
      }
    }

    private void SmbConnectWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // A result that arrives while disconnecting is dropped, because the disconnect worker's
      // completion raises NotConnected; reporting Connected or an error here as well would fire a
      // second, contradictory state event.
      if (_currentState != ConnectionState.Disconnecting)
      {
        if (!e.Cancelled)
        {
          if (e.Error != null)
          {
            WriteLogEntry(Logger.TypeOfLogEntry.Information, e.Error.ToString());
            // For the VPN type a failed SMB mapping also drops the tunnel, so no VPN is left
            // running without a drive.
            if (_currentType == ConnectionType.WithSmbViaVpn)
            {
              DisconnectSmbViaOpenVpn();
            }
            InvokeNotConnected(GetSmbErrorDescription(e));
          }
          else
          {
            WriteLogEntry(Logger.TypeOfLogEntry.Information, "SMB drive connected.");
            InvokeConnected();
          }
        }
      }
    }

    private void SmbConnectWorkerDoWork(object sender, DoWorkEventArgs e)
    {
      WriteLogEntry(
        Logger.TypeOfLogEntry.Information,
        "Trying to connect SMB drive \"" + _smbPath + "\" to \"" + _driveLetter + "\"."
      );
      _networkConnection = new NetworkConnection(
        new NetworkCredential(_userName, _password),
        _windowsExplorerTimeInMS,
        _smbPath,
        _driveLetter,
        _driveIconFileName,
        _driveIconIndex,
        _driveLabel,
        _openAfterLogin
      );
      // The state is checked only after the connection is created, because a disconnect requested
      // while the connection was being built could not dispose a connection that did not exist
      // yet; this undoes it once it does.
      if (_currentState == ConnectionState.Disconnecting)
      {
        DisconnectAll();
      }
    }

    private void StartConnect()
    {
      switch (_currentType)
      {
        case ConnectionType.WithSmb:
          StartSmbConnect();
          break;
        case ConnectionType.WithSmbViaVpn:
          StartSmbViaOpenVpnConnect();
          break;
        case ConnectionType.WithWebDav:
          StartWebDavConnect();
          break;
      }
    }

    private void StartSmbConnect()
    {
      // A new worker per attempt; the reconnect path calls this again from the VPN state handler,
      // replacing the earlier worker reference.
      _smbConnectWorker = new BackgroundWorker();
      _smbConnectWorker.RunWorkerCompleted += SmbConnectWorkerCompleted;
      _smbConnectWorker.DoWork += SmbConnectWorkerDoWork;
      _smbConnectWorker.RunWorkerAsync();
    }

    private void StartSmbViaOpenVpnConnect()
    {
      // A new service is created on every VPN connect, including reconnects triggered by a NotConnected
      // state.
      _openVpnService = new OpenVpnService(WithSmbViaVpnLogger);
      _openVpnService.NeedUserNamePassword += OpenVpnServiceNeedUserNamePassword;
      _openVpnService.NewLogEntry += OpenVpnServiceNewLogEntry;
      _openVpnService.StateChanged += OpenVpnServiceStateChanged;
      _openVpnService.StartConnect(_openVpnConfiguration);
    }

    private void StartWebDavConnect()
    {
      // The WebDAV worker shares the _smbConnectWorker field, so the disconnect wait in
      // DisconnectWorkerDoWork also covers WebDAV connects.
      _smbConnectWorker = new BackgroundWorker();
      _smbConnectWorker.RunWorkerCompleted += WebDavConnectWorkerCompleted;
      _smbConnectWorker.DoWork += WebDavConnectWorkerDoWork;
      _smbConnectWorker.RunWorkerAsync();
    }

    private void WebDavConnectWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (_currentState != ConnectionState.Disconnecting)
      {
        if (!e.Cancelled)
        {
          if (e.Error != null)
          {
            WriteLogEntry(Logger.TypeOfLogEntry.Information, e.Error.ToString());
            InvokeNotConnected(GetSmbErrorDescription(e));
          }
          else
          {
            WriteLogEntry(Logger.TypeOfLogEntry.Information, "WebDAV drive connected.");
            InvokeConnected();
          }
        }
      }
    }

    private void WebDavConnectWorkerDoWork(object sender, DoWorkEventArgs e)
    {
      WriteLogEntry(
        Logger.TypeOfLogEntry.Information,
        "Trying to connect WebDAV drive \"" + _webDavPath + "\" to \"" + _driveLetter + "\"."
      );
      _networkConnection = new NetworkConnection(
        new NetworkCredential(_userName, _password),
        _windowsExplorerTimeInMS,
        _webDavPath,
        _driveLetter,
        _driveIconFileName,
        _driveIconIndex,
        _driveLabel,
        _openAfterLogin
      );
      if (_currentState == ConnectionState.Disconnecting)
      {
        DisconnectAll();
      }
    }

    private void WriteLogEntry(Logger.TypeOfLogEntry logEntryType, string logMessage)
    {
      switch (_currentType)
      {
        case ConnectionType.WithSmb:
          WithSmbLogger.WriteEntry(logEntryType, logMessage);
          break;
        case ConnectionType.WithSmbViaVpn:
          WithSmbViaVpnLogger.WriteEntry(logEntryType, logMessage);
          break;
        case ConnectionType.WithWebDav:
          WithWebDavLogger.WriteEntry(logEntryType, logMessage);
          break;
      }
    }
    #endregion Methods

    #region Events
    /// <summary>
    /// The connection was successfully connected.
    /// </summary>
    public event GenericEventHandler<AlmeliaConnection, EventArgs> Connected;

    /// <summary>
    /// The connection is trying to connect.
    /// </summary>
    public event GenericEventHandler<AlmeliaConnection, EventArgs> Connecting;

    /// <summary>
    /// The connection is disconnecting.
    /// </summary>
    public event GenericEventHandler<AlmeliaConnection, EventArgs> Disconnecting;

    /// <summary>
    /// The connection is not connected.
    /// </summary>
    public event GenericEventHandler<AlmeliaConnection, NotConnectedEventArgs> NotConnected;

    /// <summary>
    /// The connection is reconnecting. It was once connected before, but the device is not connected to the internet or the HiDrive is unreachable at the moment.
    /// </summary>
    public event GenericEventHandler<AlmeliaConnection, EventArgs> Reconnecting;
    #endregion Events
  }
}
