/*
 * Runs an OpenVPN process and drives it over its management port. StartConnect launches the
 * executable with management options that make it hold and ask for passwords, then opens a
 * LowLevelConnection whose received lines feed OnConnectionReceivedData. That handler releases the
 * hold, answers credential prompts through the NeedUserNamePassword event, and turns state and log
 * lines into StateChanged and NewLogEntry events. Disconnect sends SIGTERM, closes the connection
 * and kills the process if it outlives the configured timeout; StartConnect calls it first, so one
 * service runs at most one process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Utilities;

namespace OpenVpnManagement
{
	public class OpenVpnService : IOpenVPNService
	{
		#region Fields (7)

		/// <summary>
		/// Set by StartConnect; Disconnect reads its ProcessKillTimeout only when a process was
		/// started.
		/// </summary>
		private OpenVpnConfiguration _config;
		private ILowLevelConnection _connection;
		private OpenVpnState _currentState;
		/// <summary>
		/// Reset by StartConnect, set by a verification failure line, and passed to the next
		/// credential request.
		/// </summary>
		private bool _lastLoginFailed;
		private RunAsAdministratorElevation _runAsAdministratorElevation = new RunAsAdministratorElevation();
		private string _processName;
		/// <summary>
		/// -1 means no started process; Disconnect and the StartConnect failure path reset it
		/// together with _processName.
		/// </summary>
		private int _processID = -1;
		#endregion Fields

		#region Constructors (1)

		public OpenVpnService(Logger logger)
		{
			_currentState = OpenVpnState.NotConnected;
			Logger = logger;
		}

		#endregion Constructors

		#region Events & Delegates

		public event GenericEventHandler<IOpenVPNService, NeedUserNamePasswordEventArgs> NeedUserNamePassword;

		public event GenericEventHandler<IOpenVPNService, NewLogEntryEventArgs> NewLogEntry;

		public event GenericEventHandler<IOpenVPNService, StateChangedEventArgs> StateChanged;

		#endregion Events & Delegates

		#region Properties (2)

    	
		public OpenVpnState State
		{
			get { return _currentState; }
		}

		public Logger Logger { get; set; }

		#endregion Properties
		#region Methods (7)

		public void Disconnect()
		{
			try
			{
				if (_connection != null)
				{
					// Unsubscribing before SIGTERM keeps lines sent during shutdown from being
					// handled.
					_connection.ReceivedData -= OnConnectionReceivedData;
					_connection.SendLine("signal SIGTERM");
				}
			}
			finally
			{
                // In finally so the socket is closed and the process stopped even if SendLine
                // throws.
                if (_connection != null)
                {
                    _connection.Disconnect();
                    _connection = null;
                }

				if (_processID >= 0)
				{
					// Polls every 10 ms up to ProcessKillTimeout/10 times, e.g. 3000 gives 300
					// polls, before the process is killed.
					int loops = Convert.ToInt32(Math.Round(_config.ProcessKillTimeout / 10d));
					for (int i = 0; i < loops; i++)
					{
						if (_runAsAdministratorElevation.Process_HasExited(_processID, _processName))
						{
							break;
						}

						Thread.Sleep(10);
					}
					if (!_runAsAdministratorElevation.Process_HasExited(_processID, _processName))
					{
						_runAsAdministratorElevation.Process_Kill(_processID, _processName);
					}

					_processID = -1;
					_processName = null;
				}
			}

			// StateChanged fires only if the state was not already NotConnected.
			OpenVpnState oldState = _currentState;
			_currentState = OpenVpnState.NotConnected;
			InvokeStateChanged(new StateChangedEventArgs(oldState, _currentState, string.Empty));
		}

		public void StartConnect(OpenVpnConfiguration config)
		{
			// Stops any earlier run first.
			Disconnect();

			String logString = System.Environment.OSVersion.Version.Major + Environment.NewLine +
				System.Environment.OSVersion.VersionString + Environment.NewLine +
				System.Environment.OSVersion.Version;

			Logger.WriteEntry(Logger.TypeOfLogEntry.Debug, logString);

			_lastLoginFailed = false;

			_config = config;

			// Management hold makes the process wait for "hold release", and query-passwords sends
			// credential prompts to this connection.
			ProcessStartInfo info = new ProcessStartInfo(_config.OpenVpnExecutable,
				" --log \"" + _config.LogFile + "\"" +
				" --config \"" + _config.ConfigFile + "\"" +
                " --management " + _config.ManagementHost + " " + _config.ManagementPort +
                " --management-query-passwords" +
								" --management-hold" +
								" --management-signal" +
								" --management-forget-disconnect");
			info.WorkingDirectory = Path.GetDirectoryName(_config.ConfigFile);
			info.CreateNoWindow = true;
			info.WindowStyle = ProcessWindowStyle.Hidden;

            _runAsAdministratorElevation.Process_Start(out _processID, out _processName, info, FileHash.ComputeMD5HashSwapped(info.FileName));

			try
			{
				_connection = new LowLevelConnection();
				_connection.ReceivedData += OnConnectionReceivedData;
				_connection.Connect(_config.ManagementHost, _config.ManagementPort);
			}
			catch
			{
				// If the management port cannot be reached, the new process is killed at once,
				// without waiting, and the error rethrown.
				if (_connection != null)
				{
					_connection.Disconnect();
					_connection = null;
				}

				if (_processID >= 0)
				{
					_runAsAdministratorElevation.Process_Kill(_processID, _processName);

					_processID = -1;
					_processName = null;
				}
				throw;
			}
		}

		/// <summary>
		/// Strips CR and LF, escapes backslashes and quotes, then wraps in quotes: a"b\c becomes
		/// "a\"b\\c".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			string text = (value ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// Returns the args even without handlers, so Cancel stays false and null credentials are
		/// sent as empty quoted strings.
		/// </summary>
		private NeedUserNamePasswordEventArgs InvokeNeedUserNamePassword(bool lastLoginFailed)
		{
			var temp = NeedUserNamePassword;
			NeedUserNamePasswordEventArgs args = new NeedUserNamePasswordEventArgs(lastLoginFailed);

			if (temp != null)
			{
				try
				{
					temp(this, args);
				}
				catch (Exception ex)
				{
					Logger.WriteEntry(Logger.TypeOfLogEntry.Error, ex.ToString());
				}
			}

			return args;
		}

		/// <summary>
		/// Handler exceptions are logged, not rethrown, so a failing subscriber does not stop line
		/// processing.
		/// </summary>
		private void InvokeNewLogEntry(LogSeverity logSeverity, string message)
		{
			var temp = NewLogEntry;
			if (temp != null)
			{
				try
				{
					temp(this, new NewLogEntryEventArgs(logSeverity, message));
				}
				catch (Exception ex)
				{
					Logger.WriteEntry(Logger.TypeOfLogEntry.Error, ex.ToString());
				}
			}
		}

		private void InvokeStateChanged(StateChangedEventArgs args)
		{
			// The state is stored even when unchanged; equal old and new states raise nothing.
			_currentState = args.NewState;

			if (args.OldState == args.NewState)
			{
				return;
			}

			var temp = StateChanged;
			if (temp != null)
			{
				try
				{
					temp(this, args);
				}
				catch (Exception ex)
				{
					Logger.WriteEntry(Logger.TypeOfLogEntry.Error, ex.ToString());
				}
			}
		}

		/// <summary>
		/// Handles only notification lines of the form &gt;TYPE:data; the type is the text before
		/// the first colon, upper-cased.
		/// </summary>
		private void OnConnectionReceivedData(ILowLevelConnection sender, ReceivedDataEventArgs args)
		{
			if (!args.Data.StartsWith(">"))
			{
				return;
			}

			int marker = args.Data.IndexOf(':');
			if (marker == -1)
			{
				return;
			}

			// For ">STATE:1,CONNECTED,SUCCESS,x,y" this gives type STATE and data
			// "1,CONNECTED,SUCCESS,x,y".
			string messageType = args.Data.Substring(1, marker - 1).ToUpper();
			string messageData = args.Data.Substring(marker + 1);

			switch (messageType)
			{
				case "HOLD":
					// openvpn 2.6 appends the hold count, as in "Waiting for hold release:0".
					if (messageData.StartsWith("Waiting for hold release"))
					{
						// Enables log and state notifications, then lets the held process
						// continue.
						_connection.SendLine("log on");
						_connection.SendLine("state on");
						_connection.SendLine("hold release");
					}
					break;
				case "PASSWORD":
					// A prompt such as "Need 'Auth' username/password" splits into three words; a
					// shorter line is ignored.
					string[] passwordData = messageData.Split(' ');
					if (passwordData.Length > 2)
					{
						if (passwordData[0].ToUpper() == "NEED")
						{
							if (passwordData[1].Trim('\'').ToUpper() == "AUTH" && passwordData[2].ToLower() == "username/password")
							{
								NeedUserNamePasswordEventArgs upwArgs = InvokeNeedUserNamePassword(_lastLoginFailed);
								// Cancel ends the run; otherwise credentials are sent only if the
								// connection is still open.
								if (upwArgs.Cancel)
								{
									Disconnect();
									return;
								}
								else if (_connection != null)
						    	{
									_connection.SendLine("username \"Auth\" " + QuoteArgument(upwArgs.UserName));
									_connection.SendLine("password \"Auth\" " + QuoteArgument(upwArgs.Password));
						    	}
							}
						}
						else if (passwordData[0].ToUpper() == "VERIFICATION")
						{
							// "Verification Failed: 'Auth'" yields "Failed" here, so the next
							// prompt reports the rejection.
							if (passwordData[1].TrimEnd(':').ToUpper() == "FAILED")
							{
								_lastLoginFailed = true;
							}
						}
					}
					break;
				case "STATE":
					string[] stateData = messageData.Split(',');
					OpenVpnState oldState = _currentState;
					// Expects at least five comma fields; a shorter line throws, and a line with a
					// state name the factory does not know is ignored.
					try
					{
						_currentState = OpenVpnStateFactory.GetState(stateData[1]);
					}
					catch (NotSupportedException)
					{
						break;
					}
					// For "1,CONNECTED,SUCCESS,x,y" the state is Connected and the description
					// "SUCCESS;x;y".
					string newDescription = stateData[2] + ";" + stateData[3] + ";" + stateData[4];
					InvokeStateChanged(new StateChangedEventArgs(oldState, _currentState, newDescription));
					break;
				case "LOG":
					string[] logData = messageData.Split(',');
					// The second field holds the severity letters; for "1,F,text" that is
					// FatalError.
					var logSeverity = LogSeverityFactory.GetLogSeverity(logData[1]);
					// The message fields are joined back together with the commas they had.
					string logMessage = string.Join(",", logData, 2, logData.Length - 2);
					InvokeNewLogEntry(logSeverity, logMessage);

					// Only a severity of exactly FatalError, as from "F" alone, leads here; "FD"
					// would not.
					if (logSeverity == LogSeverity.FatalError)
					{
						// we're disconnecting due to a fatal error
						OpenVpnState fatalOldState = _currentState;
						_currentState = OpenVpnState.FatalError;
						// FatalError is reported before Disconnect, which then reports the move to
						// NotConnected.
						InvokeStateChanged(new StateChangedEventArgs(fatalOldState, _currentState, logMessage));
						Disconnect();
					}
					break;
			}
		}

		#endregion Methods
	}
}
