using System;
using System.Diagnostics;
using System.IO;

using Microsoft.Win32;

using Utilities.ServiceReferenceRunAsAdministratorElevation;

namespace Utilities
{
    /// <summary>
    /// Class with associated methods, which need administrator rights to work.
    /// </summary>
    public class RunAsAdministratorElevationCore
    {
        /// <summary>
        /// Determines whether the current user is in the administrator group.
        /// </summary>
        /// <returns>
        /// TRUE if current user is administrator, FALSE otherwise.
        /// </returns>
        public static bool IsAdministrator()
        {
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
        /// <summary>
        /// Starts the process resource specified by the parameter containing process start information (for example, the file name of the process to start) and associates the resource with a new Process component.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <param name="startInfo">StartInformation, which contains the file name of the document to start.</param>
        /// <param name="securityID">The security ID (MD5 hash sum) of the executable file.</param>
        /// <returns>
        /// TRUE if a process resource is started; FALSE if no new process resource is started.
        /// </returns>
        public virtual bool Process_Start(out int processID, out string processName, ProcessStartInfo startInfo, string securityID)
        {
            processID = -1;
            processName = null;
            if (!File.Exists(startInfo.FileName))
            {
                return false;
            }
            if (!securityID.Equals(FileHash.ComputeMD5HashSwapped(startInfo.FileName)))
            {
                return false;
            }
            Process process = new Process();
            process.StartInfo = startInfo;
            try
            {
                if (!IsAdministrator())
                {
                    process.StartInfo.Verb = "runas";
                }
                if (process.Start())
                {
                    processID = process.Id;
                    // The name the running process reports (its file name without extension);
                    // read from the new process now, it may still be that of its parent.
                    processName = Path.GetFileNameWithoutExtension(startInfo.FileName);
                    return true;
                }
                return false;
            }
            catch
            {
                processID = -1;
                processName = null;
                return false;
            }
        }

        /// <summary>
        /// Immediately stops the process component and any child processes associated with it.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <returns>
        /// TRUE if process is killed; FALSE if the process cannot be terminated or is not running.
        /// </returns>
        public virtual bool Process_Kill(int processID, string processName)
        {
            if ((processID < 0) || String.IsNullOrEmpty(processName))
            {
                return false;
            }
            try
            {
                Process process = Process.GetProcessById(processID);
                if (!process.ProcessName.Equals(processName))
                {
                    return false;
                }
                process.Kill();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Immediately checks if the process has exited.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <returns>
        /// TRUE if process exited, is not running or was never started; FALSE if process is running.
        /// </returns>
        public virtual bool Process_HasExited(int processID, string processName)
        {
            if ((processID < 0) || String.IsNullOrEmpty(processName))
            {
                return true;
            }
            try
            {
                Process process = Process.GetProcessById(processID);
                if (!process.ProcessName.Equals(processName))
                {
                    return true;
                }
                return process.HasExited;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Set Drive Icon from file.
        /// </summary>
        /// <param name="device">The device letter of the drive that should get the new icon.</param>
        /// <param name="fileName">The icon file name.</param>
        /// <param name="index">The index in the icon file.</param>
        /// <returns>
        /// TRUE if the drive icon could be set; FALSE if any error occurred.
        /// </returns>
        public virtual bool Drive_SetIcon(char device, string fileName, int index)
        {
            if (!Char.IsLetter(device))
            {
                return false;
            }
            if (!File.Exists(fileName))
            {
                return false;
            }
            if (index < 0)
            {
                return false;
            }
            try
            {
                if (IsAdministrator())
                {
                    RegistryKey registrySubKey = null;
                    try
                    {
                        registrySubKey = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons\" + Char.ToUpperInvariant(device));
                        registrySubKey.SetValue(@"Created by ALMELIA HiDrive", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), RegistryValueKind.String);
                        registrySubKey.Close();
                        registrySubKey = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons\" + Char.ToUpperInvariant(device) + @"\DefaultIcon");
                        registrySubKey.SetValue("", fileName + "," + index.ToString(), RegistryValueKind.String);
                        registrySubKey.Close();
                        return true;
                    }
                    catch
                    {
                        // A key left open by a failed write is released.
                        if (registrySubKey != null)
                        {
                            registrySubKey.Close();
                        }
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reset Drive Icon to original one.
        /// </summary>
        /// <param name="device">The device letter of the drive that should get the new icon.</param>
        /// <returns>
        /// TRUE if the drive icon could be reset; FALSE if any error occurred.
        /// </returns>
        public virtual bool Drive_ResetIcon(char device)
        {
            if (!Char.IsLetter(device))
            {
                return false;
            }
            try
            {
                if (IsAdministrator())
                {
                    RegistryKey registrySubKey = null;
                    try
                    {
                        registrySubKey = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons");
                        registrySubKey.DeleteSubKeyTree(Char.ToUpperInvariant(device).ToString(), false);
                        registrySubKey.Close();
                        return true;
                    }
                    catch
                    {
                        // A key left open by a failed write is released.
                        if (registrySubKey != null)
                        {
                            registrySubKey.Close();
                        }
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Class with associated methods, which work for all accounts.
    /// </summary>
    public class RunAsAdministratorElevation : RunAsAdministratorElevationCore
    {
        private static RunAsAdministratorElevationClient runAsAdministratorElevationClient;
        private static bool runAsAdministratorElevationClient_Checked;
        private static bool runAsAdministratorElevationClient_Use;
        private static bool UseRunAsAdministratorElevationService()
        {
            if (!runAsAdministratorElevationClient_Checked)
            {
                if (!RunAsAdministratorElevationCore.IsAdministrator())
                {
                    try
                    {
                        if (runAsAdministratorElevationClient == null)
                        {
                            runAsAdministratorElevationClient = new RunAsAdministratorElevationClient();
                        }
                        runAsAdministratorElevationClient_Use = runAsAdministratorElevationClient.IsServiceAvailable();
                    }
                    catch
                    {
                        runAsAdministratorElevationClient = null;
                        runAsAdministratorElevationClient_Use = false;
                    }
                }
                else
                {
                    runAsAdministratorElevationClient_Use = false;
                }
                runAsAdministratorElevationClient_Checked = true;
            }
            return runAsAdministratorElevationClient_Use;
        }

        /// <summary>
        /// Starts the process resource specified by the parameter containing process start information (for example, the file name of the process to start) and associates the resource with a new Process component.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <param name="startInfo">StartInformation, which contains the file name of the document to start.</param>
        /// <param name="securityID">The security ID (MD5 hash sum) of the executable file.</param>
        /// <returns>
        /// TRUE if a process resource is started; FALSE if no new process resource is started.
        /// </returns>
        public override bool Process_Start(out int processID, out string processName, ProcessStartInfo startInfo, string securityID)
        {
            processID = -1;
            processName = null;
            if (UseRunAsAdministratorElevationService())
            {
                return runAsAdministratorElevationClient.Process_Start(out processID, out processName, startInfo, securityID);
            }
            else
            {
                return base.Process_Start(out processID, out processName, startInfo, securityID);
            }
        }

        /// <summary>
        /// Immediately stops the process component and any child processes associated with it.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <returns>
        /// TRUE if process is killed; FALSE if the process cannot be terminated or is not running.
        /// </returns>
        public override bool Process_Kill(int processID, string processName)
        {
            if (UseRunAsAdministratorElevationService())
            {
                return runAsAdministratorElevationClient.Process_Kill(processID, processName);
            }
            else
            {
                return base.Process_Kill(processID, processName);
            }
        }

        /// <summary>
        /// Immediately checks if the process has exited.
        /// </summary>
        /// <param name="processID">The ID of the started process.</param>
        /// <param name="processName">The name of the started process.</param>
        /// <returns>
        /// TRUE if process exited, is not running or was never started; FALSE if process is running.
        /// </returns>
        public override bool Process_HasExited(int processID, string processName)
        {
            if (UseRunAsAdministratorElevationService())
            {
                return runAsAdministratorElevationClient.Process_HasExited(processID, processName);
            }
            else
            {
                return base.Process_HasExited(processID, processName);
            }
        }

        /// <summary>
        /// Set Drive Icon from file.
        /// </summary>
        /// <param name="device">The device letter of the drive that should get the new icon.</param>
        /// <param name="fileName">The icon file name.</param>
        /// <param name="index">The index in the icon file.</param>
        /// <returns>
        /// TRUE if the drive icon could be set; FALSE if any error occurred.
        /// </returns>
        public override bool Drive_SetIcon(char device, string fileName, int index)
        {
            if (UseRunAsAdministratorElevationService())
            {
                return runAsAdministratorElevationClient.Drive_SetIcon(device, fileName, index);
            }
            else
            {
                return base.Drive_SetIcon(device, fileName, index);
            }
        }

        /// <summary>
        /// Reset Drive Icon to original one.
        /// </summary>
        /// <param name="device">The device letter of the drive that should get the new icon.</param>
        /// <returns>
        /// TRUE if the drive icon could be reset; FALSE if any error occurred.
        /// </returns>
        public override bool Drive_ResetIcon(char device)
        {
            if (UseRunAsAdministratorElevationService())
            {
                return runAsAdministratorElevationClient.Drive_ResetIcon(device);
            }
            else
            {
                return base.Drive_ResetIcon(device);
            }
        }
    }
}
