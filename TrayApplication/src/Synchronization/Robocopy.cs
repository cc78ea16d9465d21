/*
 * Runs robocopy.exe as a child process to copy one directory into another, using paths and options
 * read from the registry settings. Synchronize resolves the copy direction, normalizes both paths,
 * builds the argument string and hands off to ProcessStart, which starts at most one child per
 * instance. A static table of "source - destination" keys and process IDs, shared by all
 * instances, stops a second copy of the same pair from starting while the first still runs.
 * Entries are added only on a successful start and removed when a child is closed or is found to
 * have exited.
 */
namespace TrayApplication.Synchronization
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Collections.Generic;

    internal class Robocopy
    {
        /// <summary>
        /// OK means a child was started. ERROR_PROCESS_ACTIVE means the pair is already running,
        /// and ERROR_UNKNOWN is returned when the start failed or threw.
        /// </summary>
        public enum ErrorCodes
        {
            OK = 0,
            ERROR_PROCESS_ACTIVE,
            ERROR_SERVER_NOT_CONFIGURED,
            ERROR_UNKNOWN
        }

        /// <summary>
        /// These are parallel lists: entry i of the keys belongs to the process ID at index i. Both
        /// are created together and must be added to and removed from together.
        /// </summary>
        private static List<string> _sourcesDestinations;
        private static List<int> _sourcesDestinationsProcessIDs;


        /// <summary>
        /// This is the child owned by this instance, or null when there is none.
        /// </summary>
        private Process _process;

        public static bool Initialize(AlmeliaRegistry registry)
        {
            return true;
        }

        /// <summary>
        /// Any exception from the launch, such as robocopy.exe not being found, leaves the result
        /// false.
        /// </summary>
        public static bool IsAvailable()
        {
            bool result = false;

            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = "robocopy.exe";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;

            Process p = new Process();
            p.StartInfo = psi;

            try
            {
                // Availability is judged only by whether robocopy.exe can be launched. The probe
                // process is left to run and is not waited on; only its handle is released.
                if (p.Start())
                {
                    result = true;
                }
            }
            catch { }
            p.Close();

            return result;
        }
        /// <summary>
        /// Duplicates are not checked, and later lookups use IndexOf, so they see only the first
        /// match.
        /// </summary>
        private static void ProcessAdd (string source, string destination, int processID)
        {
            if (_sourcesDestinations == null)
            {
                _sourcesDestinations = new List<string>();
                _sourcesDestinationsProcessIDs = new List<int>();
            }
            _sourcesDestinations.Add(source + " - " + destination);
            _sourcesDestinationsProcessIDs.Add(processID);
        }
        
        /// <summary>
        /// Only the first entry with this ID is removed. Nothing happens if the ID is absent or the
        /// lists were never created.
        /// </summary>
        private static void ProcessRemove (int processID)
        {
            if (_sourcesDestinations != null)
            {
                int index = _sourcesDestinationsProcessIDs.IndexOf(processID);
                if (index >= 0)
                {
                    _sourcesDestinations.RemoveAt(index);
                    _sourcesDestinationsProcessIDs.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// The key must be built exactly as in ProcessAdd. For example, "C:\Data" and "D:\Backup"
        /// give "C:\Data - D:\Backup".
        /// </summary>
        private static bool ProcessIsActive(string source, string destination)
        {
            bool result = false;

            if (_sourcesDestinations != null)
            {
                int index = _sourcesDestinations.IndexOf(source + " - " + destination);
                if (index >= 0)
                {
                    try
                    {
                        // GetProcessById throws once the ID no longer belongs to a running
                        // process, and an ended child of this program reports HasExited. That
                        // stale entry is then dropped and the pair counts as inactive. The check
                        // shows only that some process still has that ID.
                        result = !Process.GetProcessById(_sourcesDestinationsProcessIDs[index]).HasExited;
                        if (!result)
                        {
                            ProcessRemove(_sourcesDestinationsProcessIDs[index]);
                        }
                    }
                    catch
                    {
                        ProcessRemove(_sourcesDestinationsProcessIDs[index]);
                    }
                }
            }
            return result;
        }
            
        /// <summary>
        /// These record what the current child was started with, so a request with different
        /// settings can be recognized.
        /// </summary>
        private string _processSource = String.Empty;
        private string _processDestination = String.Empty;
        private string _processArguments = String.Empty;

        public Robocopy()
        {

        }

        /// <summary>
        /// The finalizer kills a copy that is still running when the object is collected.
        /// </summary>
        ~Robocopy()
        {
            try
            {
                ProcessClose();
            }
            catch
            {
                // A copy that ends between the check and the kill must not end the program.
            }
        }

        private ErrorCodes ProcessStart(string source, string destination, string arguments, bool showShell, string userName, string password)
        {
            ErrorCodes result = ErrorCodes.ERROR_UNKNOWN;

            // A request whose source, destination or arguments differ from the current child's
            // first ends this instance's child.
            if (_processSource.Equals(source) == false ||
                _processDestination.Equals(destination) == false ||
                _processArguments.Equals(arguments) == false)
            {
                ProcessClose();
            }

            // The static check also sees children started by other instances. If the pair's child
            // still runs, no new copy starts and ERROR_PROCESS_ACTIVE is returned.
            if (ProcessIsActive(source, destination) == false)
            {
                // This clears this instance's child if it has already exited, so its fields and
                // table entry are reset before reuse.
                ProcessClose();

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "robocopy.exe";
                // The paths are quoted so that spaces survive, and the extra arguments are
                // appended unquoted.
                psi.Arguments = "\"" + source + "\" \"" + destination + "\" " + arguments;
                psi.CreateNoWindow = !showShell;
                psi.UseShellExecute = false;

                _process = new Process();
                _process.StartInfo = psi;

                // The fields are set before Start so that the catch below can reset them if the
                // launch throws.
                _processSource = source;
                _processDestination = destination;
                _processArguments = arguments;

                try
                {
                    if (_process.Start())
                    {
                        result = ErrorCodes.OK;
                        ProcessAdd(_processSource, _processDestination, _process.Id);
                    }
                }
                catch
                {
                    // After a failed launch the result stays ERROR_UNKNOWN and the instance holds
                    // no child.
                    _process = null;
                    _processSource = String.Empty;
                    _processDestination = String.Empty;
                    _processArguments = String.Empty;
                }
            }
            else
            {
                result = ErrorCodes.ERROR_PROCESS_ACTIVE;
            }

            return result;
        }

        /// <summary>
        /// Finding the child exited also closes it, which drops its table entry and clears the
        /// stored settings.
        /// </summary>
        private bool ProcessIsActive()
        {
            bool result = false;

            if (_process != null)
            {
                if (_process.HasExited == false)
                {
                    result = true;
                }
                else
                {
                    ProcessClose();
                }
            }
            return result;
        }

        private void ProcessClose()
        {
            if (_process != null)
            {
                // The ID is read before Close, because after Close the Process object no longer
                // refers to the process.
                int processID = _process.Id;
                if (_process.HasExited == false)
                {
                    _process.Kill();
                }
                _process.Close();
                _process = null;
                _processSource = String.Empty;
                _processDestination = String.Empty;
                _processArguments = String.Empty;
                ProcessRemove(processID);
            }
        }

        public Robocopy.ErrorCodes Synchronize(AlmeliaRegistry registry, string userName, string password)
        {
            string source = registry.UserRegistry.SyncSourceDirectory;
            string destination = registry.UserRegistry.SyncDestinationDirectory;

            // A reversed run swaps the two directories for this call only.
            if (registry.UserRegistry.SyncReverseNextSynchronization)
            {
                source = registry.UserRegistry.SyncDestinationDirectory;
                destination = registry.UserRegistry.SyncSourceDirectory;
            }

            // Appending a separator then taking GetDirectoryName strips any trailing separator, so
            // "C:\Data\" and "C:\Data" both become "C:\Data". Collapsing doubled backslashes first
            // keeps "C:\Data\\" from ending up as "C:\Data\". The first character is left out of
            // the collapse, so the leading "\\" of a network path stays.
            source += "\\";
            source = Path.GetDirectoryName(source.Substring(0, 1) + source.Substring(1).Replace("\\\\", "\\"));
            destination += "\\";
            destination = Path.GetDirectoryName(destination.Substring(0, 1) + destination.Substring(1).Replace("\\\\", "\\"));

            string arguments = registry.UserRegistry.SyncRobocopyArguments;
            // /PURGE is added only for a forward run, so a reversed run never deletes files that
            // are missing on the other side.
            if (registry.UserRegistry.SyncPurge && registry.UserRegistry.SyncReverseNextSynchronization == false)
            {
                arguments += " /PURGE";
            }
            if (registry.UserRegistry.SyncLogging)
            {
                arguments += " /LOG:";
                arguments += "\"";
                // The log goes to a fixed file in a subfolder of the user's application-data
                // folder, and /TEE also writes the output to the console.
                arguments += Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALMELIA"), "HiDrive" ) + "\\Robocopy.log";
                arguments += "\"";
                arguments += " /TEE";
            }

            // SyncOutput controls whether the child gets a visible console window.
            return ProcessStart(source, destination, arguments, registry.UserRegistry.SyncOutput, userName, password);
        }

        /// <summary>
        /// This becomes false once the child exits, and the check also clears the child's
        /// bookkeeping.
        /// </summary>
        public bool IsSynchronizing()
        {
            return ProcessIsActive();
        }

        /// <summary>
        /// This kills the child if it is running and clears its entry in the table.
        /// </summary>
        public void StopSynchronization()
        {
            ProcessClose();
        }
    }
}
