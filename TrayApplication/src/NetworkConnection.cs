/*
 * Maps a network share, optionally to a drive letter, with the given credentials through the
 * Windows networking API, then dresses the drive for Explorer. After a successful mapping the
 * constructor sets the drive icon through the elevation helper and waits the configured time. It
 * then writes a label into the share's MountPoints2 registry subkey and opens a start file or
 * folder. Disposal, explicit or by the finalizer, cancels the connection, deletes that subkey and
 * resets the icon. GetMountPoint is shared by both paths to find the subkey from the remote name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using Utilities;

namespace TrayApplication
{
    public class NetworkConnection : IDisposable
    {
        /// <summary>
        /// Set only by Dispose; the constructor tests it before each drive step so no further step
        /// runs once disposal has begun.
        /// </summary>
        Boolean _disposeStarted = false;

        // Drive parameters
        private readonly String _driveIconFileName;
        private readonly Int32 _driveIconIndex;
        private readonly String _driveLabel;
        private readonly String _driveLetter;
        private readonly String _networkName;
        private readonly String _openAfterLogin;
        /// <summary>
        /// Passed to Thread.Sleep between the icon and label steps; 0 only yields the thread.
        /// </summary>
        private readonly Int32 _windowsExplorerTimeInMS;

        /// <summary>
        /// Returns 0 on success, otherwise a Win32 error code that the constructor wraps in a
        /// Win32Exception.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mpr.dll")]
        private static extern Int32 WNetAddConnection2(NetResource netResource, String password, String username, Int32 flags);

        /// <summary>
        /// With force true the connection is dropped even if files on it are still open.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mpr.dll")]
        private static extern Int32 WNetCancelConnection2(String name, Int32 flags, Boolean force);

        private RunAsAdministratorElevation _runAsAdministratorElevation = new RunAsAdministratorElevation();

        /// <summary>
        /// The credentials must not be null, because their Password and UserName are read for the
        /// mapping.
        /// </summary>
        public NetworkConnection(NetworkCredential credentials, Int32 windowsExplorerTimeInMS,
            String networkName, String driveLetter, String driveIconFileName, Int32 driveIconIndex, String driveLabel, String openAfterLogin)
        {
            _windowsExplorerTimeInMS = windowsExplorerTimeInMS;
            _networkName = networkName;
            _driveLetter = driveLetter;
            _driveIconFileName = driveIconFileName;
            _driveIconIndex = driveIconIndex;
            _driveLabel = driveLabel;
            _openAfterLogin = openAfterLogin;

            #region Network connection initialization

            // An empty drive letter leaves LocalName empty, so the share is connected without a
            // local device.
            var netResource = new NetResource
            {
                Scope = ResourceScope.GlobalNetwork,
                ResourceType = ResourceType.Disk,
                DisplayType = ResourceDisplaytype.Share,
                LocalName = driveLetter,
                RemoteName = networkName
            };

            // A nonzero result throws, so no icon, label or folder step runs. The finalizer is
            // suppressed first, so it cannot undo a drive this object never mapped.
            var result = WNetAddConnection2(netResource, credentials.Password, credentials.UserName, 0);

            if (result != 0)
            {
                GC.SuppressFinalize(this);
                throw new Win32Exception(result);
            }

            #endregion

            #region Drive initialization

            // Set the new icon
            if (!_disposeStarted && !string.IsNullOrEmpty(_driveLetter))
            {
                // Only the first character is passed, so "Z:" becomes 'Z'.
                _runAsAdministratorElevation.Drive_SetIcon(_driveLetter[0], _driveIconFileName, _driveIconIndex);
            }

            // Wheather undocumented, small time in windows explorer is needed. 
            Thread.Sleep(_windowsExplorerTimeInMS);

            if (!_disposeStarted)
            {
                try
                {
                    // Set the new drive label
                    var mountPoint = GetMountPoint();
                    // A null mount point means Explorer has no subkey for this share yet, and the
                    // label is then skipped.
                    if (!string.IsNullOrEmpty(mountPoint))
                    {
                        using (var mountPointKey =
                            Registry.CurrentUser.OpenSubKey(
                                @"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2\" + mountPoint))
                        {
                            if (mountPointKey != null)
                            {
                                // The key is only opened to prove it exists; its read-only handle
                                // is closed and the key reopened writable by CreateSubKey.
                                mountPointKey.Close();
                                var driveKey =
                                    Registry.CurrentUser.CreateSubKey(
                                        @"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2\" + mountPoint);
                                // Explorer shows the _LabelFromReg value as the drive's name.
                                driveKey.SetValue("_LabelFromReg", _driveLabel, RegistryValueKind.String);
                                // A second value records when the label was written, as
                                // "yyyy-MM-dd HH:mm:ss".
                                driveKey.SetValue(@"Created by ALMELIA HiDrive", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), RegistryValueKind.String);
                                driveKey.Close();
                            }
                        }
                    }
                }
                catch
                {
                }
            }


            // Empty openAfterLogin means nothing is opened.
            if (!_disposeStarted && !string.IsNullOrEmpty(_openAfterLogin))
            {
                try
                {
                    // For "Z:" and "\Docs\" this gives "Z:\\Docs\", which the replace collapses to
                    // "Z:\Docs\"; a file name stays without a separator after it. It is opened only if
                    // it exists.
                    var nextStartFileName = _driveLetter + "\\" + _openAfterLogin;
                    nextStartFileName = nextStartFileName.Replace(@"\\", @"\");
                    // Mono does not read a backslash after a drive letter as a separator.
                    nextStartFileName = nextStartFileName.Replace('\\', Path.DirectorySeparatorChar);

                    if (File.Exists(nextStartFileName) || Directory.Exists(nextStartFileName))
                    {
                        FormWork.ShowURL(nextStartFileName);
                    }
                }
                catch
                {
                }
            }

            #endregion
        }

        #region IDisposable Members

        /// <summary>
        /// Runs the same cleanup as Dispose, since Dispose(Boolean) does not branch on disposing.
        /// </summary>
        ~NetworkConnection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Marks disposal first so that any constructor step not yet run is skipped.
            _disposeStarted = true;
            // With a drive letter the connection is cancelled by its device name; without one it
            // was made deviceless and is cancelled by the remote name.
            if (!string.IsNullOrEmpty(_driveLetter))
            {
                WNetCancelConnection2(_driveLetter, 0, true);
            }
            else
            {
                WNetCancelConnection2(_networkName, 0, true);
            }


            // Clean-up registry key

            try
            {
                // The subkey is looked up after cancelling, from the remote name alone, so it does
                // not depend on the connection still existing.
                var mountPoint = GetMountPoint();
                if (!string.IsNullOrEmpty(mountPoint))
                {
                    // CreateSubKey opens the parent writable, creating it if absent.
                    using (
                        var mountPointKey =
                            Registry.CurrentUser.CreateSubKey(
                                @"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2"))
                    {
                        // With false as the second argument, a subkey that is already gone raises
                        // no error.
                        mountPointKey.DeleteSubKeyTree(mountPoint, false);
                        mountPointKey.Close();
                    }
                }
            }
            catch
            {
            }

            #region Reset drive icon

            if (!string.IsNullOrEmpty(_driveLetter))
            {
                // The icon is reset only when a drive letter was mapped, matching the
                // constructor's icon step.
                _runAsAdministratorElevation.Drive_ResetIcon(_driveLetter[0]);
            }

            #endregion
        }

        /// <summary>
        /// Finds the MountPoints2 subkey Explorer keeps for this remote. It returns null when the
        /// network name is empty, when nothing matches or when any step throws. Example:
        /// "\\srv\share" becomes "##srv#share" once slashes turn to '#', and
        /// "https://srv/dir" becomes "##srv#dir", which matches Explorer's
        /// "##srv@SSL#DavWWWRoot#dir".
        /// </summary>
        private string GetMountPoint()
        {
            string mountPoint = null;
            try
            {
                if (!string.IsNullOrEmpty(_networkName))
                {
                    string lowerRemoteName = _networkName.ToLowerInvariant();
                    lowerRemoteName = lowerRemoteName.Replace("http:", "");
                    lowerRemoteName = lowerRemoteName.Replace("https:", "");
                    lowerRemoteName = lowerRemoteName.Replace("\\", "#");
                    lowerRemoteName = lowerRemoteName.Replace("/", "#");
                    // A trailing separator is dropped, so "\\srv\share\" also gives "##srv#share".
                    lowerRemoteName = lowerRemoteName.TrimEnd('#');

                    using (
                        var mountPointKey =
                            Registry.CurrentUser.OpenSubKey(
                                @"Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2"))
                    {
                        // If MountPoints2 is missing, OpenSubKey yields null, the call throws and
                        // the catch leaves the result null.
                        var keys = mountPointKey.GetSubKeyNames();
                        foreach (string key in keys)
                        {
                            // Both sides are lowered, and only the subkey of this share is taken.
                            if (key.ToLowerInvariant().Replace("@ssl", "").Replace("#davwwwroot", "") == lowerRemoteName)
                            {
                                mountPoint = key;
                                // The first matching subkey wins; later ones are not checked.
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return mountPoint;
        }

        #endregion
    }
}
