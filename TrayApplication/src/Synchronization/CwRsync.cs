using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TrayApplication.Synchronization
{
    /// <summary>
    /// Runs the bundled rsync.exe as a child process, one source and destination pair per instance.
    /// The static lists are shared by every instance and record which pairs are running under which
    /// process ID, so a second instance cannot start a pair that is already running. Callers start
    /// a job with Synchronize, poll it with IsSynchronizing and stop it with StopSynchronization.
    /// </summary>
    class CwRsync
    {
        /// <summary>
        /// Each entry is a key of the form "source - destination" and pairs by index with the next
        /// list. Both lists are created together on the first ProcessAdd and stay null until then.
        /// </summary>
        private static List<string> _sourcesDestinations;
        /// <summary>
        /// Each process ID sits at the same index as its pair key, and ProcessAdd and ProcessRemove
        /// change both lists together to keep them aligned.
        /// </summary>
        private static List<int> _sourcesDestinationsProcessIDs;
        /// <summary>
        /// ProcessClose sets this to the real exit code when the process had ended, and to -1 when
        /// it had to be killed. ProcessStart reads it after a quick exit.
        /// </summary>
        private int            _processExitCode = -1;
        private Process        _process;
        /// <summary>
        /// These three fields hold the source, destination and arguments of the current job and are
        /// empty when there is none. ProcessStart compares new values against them to decide
        /// whether the running process can stay.
        /// </summary>
        private string         _processSource = string.Empty;
        private string         _processDestination = string.Empty;
        private string         _processArguments = string.Empty;

        /// <summary>
        /// ProcessStart returns these codes. OK also covers a job that ended during the start wait
        /// with any exit code other than 2 or 12.
        /// </summary>
        public enum ErrorCodes
        {
            OK = 0,
            ERROR_PROCESS_ACTIVE,
            ERROR_SERVER_NOT_CONFIGURED,
            ERROR_UNKNOWN
        }
 
        public CwRsync()
        {
        }

        /// <summary>
        /// If a job is still running when the instance is collected, the finalizer kills it and
        /// drops its entry from the shared lists.
        /// </summary>
        ~CwRsync()
        {
            try
            {
                ProcessClose();
            }
            catch
            {
                // A job that ends between the check and the kill must not end the program.
            }
        }

        /// <summary>
        /// The executables rsync.exe and plink.exe are expected in a "cwRsync" folder next to the
        /// running program.
        /// </summary>
        private static string GetCwRsyncFilePath()
        {
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "cwRsync");
        }
        
        /// <summary>
        /// For example, "C:\Data\x" becomes "/cygdrive/C/Data/x". A null or empty input returns
        /// null.
        /// </summary>
        private static string ConvertToCygwinFilePath(string filePath)
        {
            string cygwinFilePath = null;

            if (!string.IsNullOrEmpty(filePath))
            {
                cygwinFilePath = "/cygdrive/";
                // Only the colon after a leading drive letter goes; a later colon stays in the path.
                cygwinFilePath += (filePath.Length > 1 && filePath[1] == ':' ? filePath.Remove(1, 1) : filePath).Replace("\\", "/");
            }

            return cygwinFilePath;
        }
    
        /// <summary>
        /// Paths on the mapped drive become remote operands, and all other paths become local
        /// cygwin paths. It returns null for a path without a root, such as a relative one, or when
        /// any step throws.
        /// </summary>
        private static string ConvertToRsyncPath(string path, char driveLetter, string rsyncSshPath, string userName)
        {
            string rsyncPath = null;
            try
            {
                string root = Path.GetPathRoot(path);

                if (root.Length > 0)
                {
                    // The match is exact, so a lower-case letter in the path is not taken as the
                    // mapped drive.
                    if (driveLetter == root[0])
                    {
                        // For example, with drive 'H', path "H:\Docs" and template T, "<UserName>"
                        // in T is replaced, "\Docs\" is appended, and backslashes become forward
                        // slashes, giving T + "/Docs/".
                        rsyncPath = rsyncSshPath.Replace("<UserName>", userName) + path.Replace(driveLetter.ToString() + ":", "") + "\\";
                        rsyncPath = rsyncPath.Replace("\\\\", "\\").Replace("\\", "/");
                    }
                    else
                    {
                        rsyncPath = path + "\\";
                        // Appending a backslash and taking the directory name strips a trailing
                        // file-name part, so the result is always a folder ending in a separator.
                        // A root such as "D:\" has no directory name and stays itself.
                        rsyncPath = rsyncPath.Replace("\\\\", "\\");
                        rsyncPath = (Path.GetDirectoryName(rsyncPath) ?? rsyncPath.TrimEnd('\\')) + "\\";
                        // For example, "D:\Data" becomes "D:\Data\", and GetDirectoryName gives
                        // "D:\Data". With the separator added back, the result is
                        // "/cygdrive/D/Data/".
                        rsyncPath = ConvertToCygwinFilePath(rsyncPath);
                    }
                }
            }
            catch
            {
                // fall through
            }

            return rsyncPath;
        }
        /// <summary>
        /// This runs plink once against the ssh target from RsyncSshPath, with "dummy" as the user
        /// name, and writes "y" to its input. It then blocks for five seconds and kills plink if it
        /// is still running. It returns true only when plink started and was released without an
        /// exception, and false when rsync.exe is absent.
        /// </summary>
        public static bool Initialize(AlmeliaRegistry registry)
        {
            bool ok = false;

            // Availability is judged by rsync.exe, even though plink.exe is the program run here.
            if (IsAvailable())
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(GetCwRsyncFilePath(), "plink.exe");
                startInfo.Arguments = registry.UserRegistry.RsyncSshPath.Replace("<UserName>", "dummy");
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;

                Process process = new Process();
                process.StartInfo = startInfo;

                try
                {
                    if (process.Start())
                    {
                        process.StandardInput.WriteLine("y");
                        Thread.Sleep(5000);
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }

                        process.Close();
                        ok = true;
                    }
                }
                catch
                {
                    // A plink that exits at once or refuses its input is stopped and released too.
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {
                        // not started or already ended
                    }
                    process.Close();
                }
            }

            return ok;
        }

        /// <summary>
        /// This is true only when rsync.exe exists in the cwRsync folder. Any exception while
        /// building or checking the path gives false.
        /// </summary>
        public static bool IsAvailable()
        {
            bool isAvailable = false;

            try
            {
                isAvailable = File.Exists(Path.Combine(GetCwRsyncFilePath(), "rsync.exe"));
            }
            catch
            {
                // fall through
            }

            return isAvailable;
        }

        /// <summary>
        /// The lists are static and have no lock. The key format must match the one ProcessIsActive
        /// builds, or lookups will miss.
        /// </summary>
        private static void ProcessAdd(string source, string destination, int processID)
        {
            if (_sourcesDestinations == null)
            {
                _sourcesDestinations              = new List<string>();
                _sourcesDestinationsProcessIDs    = new List<int>();
            }

            _sourcesDestinations.Add(source + " - " + destination);
            _sourcesDestinationsProcessIDs.Add(processID);
        }

        /// <summary>
        /// This removes the first entry with this ID. An unknown ID, or lists that were never
        /// created, leave everything unchanged.
        /// </summary>
        private static void ProcessRemove(int processID)
        {
            if (_sourcesDestinations != null)
            {
                int indexOf = _sourcesDestinationsProcessIDs.IndexOf(processID);
                if (indexOf >= 0)
                {
                    _sourcesDestinations.RemoveAt(indexOf);
                    _sourcesDestinationsProcessIDs.RemoveAt(indexOf);
                }
            }
        }

        /// <summary>
        /// The lookup uses the shared lists, so a job started by another instance also counts as
        /// active.
        /// </summary>
        private static bool ProcessIsActive(string source, string destination)
        {
            bool active = false;

            // check if a synchronization between 'source' and 'destination' is already active
            if (_sourcesDestinations != null)
            {
                int indexOf = _sourcesDestinations.IndexOf(source + " - " + destination);
                if (indexOf >= 0)
                {
                    try
                    {
                        // Throws when no process with this ID exists any more, and an ended child of
                        // this program reports HasExited; either drops the stale entry so the pair
                        // can be synchronized again. A reused ID would still count as active.
                        active = !Process.GetProcessById(_sourcesDestinationsProcessIDs[indexOf]).HasExited;
                        if (!active)
                        {
                            ProcessRemove(_sourcesDestinationsProcessIDs[indexOf]);
                        }
                    }
                    catch
                    {
                        ProcessRemove(_sourcesDestinationsProcessIDs[indexOf]);
                    }
                }
            }

            return active;
        }

        /// <summary>
        /// Any other job of this instance ends first, and a pair that is active anywhere is
        /// refused. Otherwise rsync starts and is watched for about four and a half seconds: a
        /// quick exit with code 2 or 12 maps to ERROR_SERVER_NOT_CONFIGURED. If the start throws,
        /// the state is reset and ERROR_UNKNOWN is returned.
        /// </summary>
        private ErrorCodes ProcessStart(string source, string destination, string arguments, bool showShell, string userName, string password)
        {
            ErrorCodes errorCode = ErrorCodes.ERROR_UNKNOWN;

            // Any change in the pair or the arguments kills the current process, so one instance
            // never holds two jobs.
            if (!_processSource.Equals(source) || !_processDestination.Equals(destination) || !_processArguments.Equals(arguments))
            {
                ProcessClose();
            }

            if (!ProcessIsActive(source, destination))
            {
                // To reach this point the pair must be inactive in the shared lists, so this
                // releases a finished process of this instance and stores its exit code.
                ProcessClose();

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(GetCwRsyncFilePath(), "rsync.exe");
                // The password replaces the "<Password>" placeholder in the arguments. Source and
                // destination are quoted and appended last.
                startInfo.Arguments = arguments.Replace("<Password>", password) + " \"" + source + "\" \"" + destination + "\"";
                // The cwRsync folder is added to the child's PATH so that programs rsync launches
                // can be found there.
                startInfo.EnvironmentVariables["PATH"] += ";" + GetCwRsyncFilePath();
                startInfo.EnvironmentVariables.Add("RSYNC_PASSWORD", password);
                startInfo.CreateNoWindow = !showShell;
                startInfo.UseShellExecute = false;

                _process                     = new Process();
                _process.StartInfo           = startInfo;
                _processSource               = source;
                _processDestination          = destination;
                _processArguments            = arguments;
                
                try
                {
                    if (_process.Start())
                    {
                        ProcessAdd(_processSource, _processDestination, _process.Id);
                        // The counter goes 7, 6, …, 0 while the loop continues and stops at -1.
                        // That gives at most nine sleeps of 500 ms, ending early if the process
                        // exits.
                        int waitCounter = 8;
                        do
                        {
                            Thread.Sleep(500);
                            waitCounter--;
                        } while (ProcessIsActive() && (waitCounter >= 0));

                        // If rsync is still running, that counts as success. If it has exited,
                        // ProcessIsActive has already closed it, and _processExitCode holds its
                        // exit code.
                        if (ProcessIsActive())
                        {
                            errorCode = ErrorCodes.OK;
                        }
                        else
                        {
	                        switch (_processExitCode)
	                        {
	                        case 2 :
	                        case 12 :
		                        errorCode = ErrorCodes.ERROR_SERVER_NOT_CONFIGURED;
		                        break;
	                        
                            default :
                                errorCode = ErrorCodes.OK;
                                break;
	                        }                          
                        }
                    }
                }
                catch
                {
                    // A start that throws is never added to the shared lists, and the result stays
                    // ERROR_UNKNOWN.
                    _processExitCode = -1;
                    _process = null;
                    _processSource = string.Empty;
                    _processDestination = string.Empty;
                    _processArguments = string.Empty;
                }
            }
            else
            {
                errorCode = ErrorCodes.ERROR_PROCESS_ACTIVE;
            }

            return errorCode;
        }

        /// <summary>
        /// This only looks at this instance's own process. Once that process has exited,
        /// ProcessClose runs, which records the exit code and frees the pair for later starts.
        /// </summary>
        private bool ProcessIsActive()
        {
            bool active = false;
            
            if (_process != null)
            {
                if (!_process.HasExited)
                {
                    active = true;
                }
                else
                {
                    ProcessClose();
                }
            }

            return active;
        }

        private void ProcessClose()
        {
            if (_process != null)
            {
                // The ID is read before Close, because the Process object no longer gives it after
                // Close, and ProcessRemove needs it.
                int processID = _process.Id;

                if (!_process.HasExited)
                {
                    _process.Kill();
                    _processExitCode = -1;
                }
                else
                {
                    _processExitCode = _process.ExitCode;
                }

                _process.Close();
                _process = null;
                _processSource = string.Empty;
                _processDestination = string.Empty;
                _processArguments = string.Empty;

                ProcessRemove(processID);
            }
        }

        /// <summary>
        /// The pair comes from the registry, with source and destination swapped when a reversed
        /// run is requested. Both paths go through ConvertToRsyncPath, so a path on the mapped
        /// drive turns into a remote ssh operand.
        /// </summary>
        public ErrorCodes Synchronize(AlmeliaRegistry registry, string userName, string password)
        {
            string sourceDirectory = registry.UserRegistry.SyncSourceDirectory;
            string destinationDirectory = registry.UserRegistry.SyncDestinationDirectory;
            if (registry.UserRegistry.SyncReverseNextSynchronization)
            {
                sourceDirectory = registry.UserRegistry.SyncDestinationDirectory;
                destinationDirectory = registry.UserRegistry.SyncSourceDirectory;
            }

            sourceDirectory = ConvertToRsyncPath(sourceDirectory, registry.UserRegistry.DriveLetter, registry.UserRegistry.RsyncSshPath, userName);
            destinationDirectory = ConvertToRsyncPath(destinationDirectory, registry.UserRegistry.DriveLetter, registry.UserRegistry.RsyncSshPath, userName);
            string arguments = registry.UserRegistry.SyncCwRsyncArguments;
            // The "--del" option is added only for a forward run, so a reversed run never asks
            // rsync to delete anything.
            if (registry.UserRegistry.SyncPurge && !registry.UserRegistry.SyncReverseNextSynchronization)
            {
                arguments += " --del";
            }
            if (registry.UserRegistry.SyncLogging)
            {
                // The log file lives under the user's roaming application data folder.
                string logFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ALMELIA\\HiDrive" + "\\CwRsync.log";

                try
                {
                    // The previous log is deleted so each run starts a fresh file, and a failed
                    // delete does not stop the run.
                    File.Delete(logFile);
                }
                catch
                {
                }

                arguments += " --log-file=";
                arguments += "\"";
                // rsync gets the log path in cygwin form and quoted, since the folder may contain
                // spaces.
                arguments += ConvertToCygwinFilePath(logFile);
                arguments += "\"";
            }

            return ProcessStart(sourceDirectory, destinationDirectory, arguments, registry.UserRegistry.SyncOutput, userName, password);
        }

        /// <summary>
        /// This is true while this instance's rsync process is still running. A process that has
        /// ended is released here, as a side effect.
        /// </summary>
        public bool IsSynchronizing()
        {
            return ProcessIsActive();
        }

        /// <summary>
        /// A running job is killed. A finished job only has its exit code recorded, and both are
        /// removed from the shared lists.
        /// </summary>
        public void StopSynchronization()
        {
            ProcessClose();
        }
    }
}
