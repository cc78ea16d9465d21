using System;
using System.Linq;
using Microsoft.Win32;


namespace TrayApplication.Support
{
    /// <summary>
    /// Best-effort removal of the vendor's leftover registry entries. Every step swallows its own
    /// exceptions, so a missing key or missing rights leaves that entry in place and moves on to
    /// the next step rather than aborting.
    /// </summary>
    class RegistryCleaner
    {
        /// <summary>
        /// Whether the named subkey carries the program's marker value; a subkey that cannot be
        /// opened counts as not created, and the opened one is closed again.
        /// </summary>
        private static bool IsCreatedByProgram(RegistryKey parent, string name)
        {
            using (RegistryKey key = parent.OpenSubKey(name))
            {
                return key != null && key.GetValue("Created by ALMELIA HiDrive") != null;
            }
        }

        public static void CleanAll()
        {
            RegistryKey registryKey = null;
            RegistryKey parentKey = null;
            string[] userKeys = null;
            string[] subKeys = null;

            #region Clean HKEY_USERS/XXX/Software/Almelia
            // PerUser keys:
            // Registry entries as created by a per-user installation (without elevation)
            // If a per-user installation is uninstalled with elevation, the HKEY_LOCAL_MACHINE entries are removed
            // but the registry entries in HKEY_USERS XX are left on the disk
            // Assumption: If a per-user installation is done, the program will not be installed system wide
            // That means the only keys that have to be cleaned up are HKEY_USERS XX entries

            userKeys = Microsoft.Win32.Registry.Users.GetSubKeyNames();

            // Walks every hive currently loaded under HKEY_USERS. This includes the default and
            // service hives and the "_Classes" hives, for which the paths below simply do not
            // exist. Users whose profile is not loaded are not visible here.
            for (int userCount = 0; userCount < userKeys.Count(); userCount++)
            {
                // delete HKEY_USERS/XXX/Software/Almelia/HiDrive
                try
                {
                    // clean up (delete) HiDrive folder; a hive without the vendor key is only read
                    parentKey =  Microsoft.Win32.Registry.Users.OpenSubKey(userKeys[userCount] + @"\Software\ALMELIA", true);
                    if (parentKey != null)
                    {
                        try
                        {
                            // Passing false means a missing child key is not an error. DeleteSubKey
                            // still throws if the child has subkeys of its own, which the catch
                            // below absorbs.
                            parentKey.DeleteSubKey("HiDrive", false);
                        }
                        finally
                        {
                            parentKey.Close();
                        }
                    }
                }
                catch
                {
                    // silent
                }

                // delete HKEY_USERS/XXX/Software/Almelia
                try
                {
                    // check if entity exists and has no subkeys and no values
                    registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(userKeys[userCount] + @"\Software\ALMELIA");
                    // The vendor key is only removed when it holds nothing. Any other values or
                    // subkeys stored under it survive.
                    if (registryKey != null && registryKey.ValueCount == 0 && registryKey.SubKeyCount == 0)
                    {
                        // cleanup (delete) ALMELIA folder
                        try
                        {
                            parentKey = Microsoft.Win32.Registry.Users.CreateSubKey(userKeys[userCount] + @"\Software");
                            // The tree delete is used only on a key already checked to be empty,
                            // so it removes just that one key.
                            parentKey.DeleteSubKeyTree("ALMELIA", false);
                            parentKey.Close();
                        }
                        catch
                        {
                            // silent
                        }
                    }

                    if (registryKey != null)
                    {
                        registryKey.Close();
                    }
                }
                catch
                {
                    // silent
                }

                // MountPoints2
                try
                {
                    // The key is opened read-only for enumeration. Each deletion goes through a
                    // separate writable handle obtained with CreateSubKey.
                    registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(userKeys[userCount] + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2");

                    if (registryKey != null)
                    {
                        subKeys = registryKey.GetSubKeyNames();

                        for (int subKey = 0; subKey < subKeys.Count(); subKey++)
                        {
                            // check if this registry entry was created by HiDrive installation
                            if (IsCreatedByProgram(registryKey, subKeys[subKey]))
                            {
                                // cleanup
                                try
                                {
                                    // A writable handle is reopened per match and closed right
                                    // after. The read-only handle stays open for the rest of the
                                    // loop.
                                    parentKey = Microsoft.Win32.Registry.Users.CreateSubKey(userKeys[userCount] + @"\Software\Microsoft\Windows\CurrentVersion\Explorer\MountPoints2");
                                    parentKey.DeleteSubKeyTree(subKeys[subKey], false);
                                    parentKey.Close();
                                }
                                catch
                                {
                                    // silent
                                }
                            }
                        }

                        registryKey.Close();
                    }
                }
                catch
                {
                    // silent
                }
            }
            #endregion

            #region Clean HKLM/Software/Microsoft/Windows/CurrentVersion/Explorer/DriveIcons
            try
            {
                // Drive icons are machine-wide. Deleting them needs write access to
                // HKEY_LOCAL_MACHINE, so without elevation the inner CreateSubKey throws and the
                // entry stays.
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons");

                if (registryKey != null)
                {
                    subKeys = registryKey.GetSubKeyNames();

                    for (int subKey = 0; subKey < subKeys.Count(); subKey++)
                    {
                        // check if this registry entry was created by HiDrive installation
                        if (IsCreatedByProgram(registryKey, subKeys[subKey]))
                        {
                            // cleanup
                            try
                            {
                                parentKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\DriveIcons");
                                parentKey.DeleteSubKeyTree(subKeys[subKey], false);
                                parentKey.Close();
                            }
                            catch
                            {
                                // silent
                            }
                        }
                    }

                    registryKey.Close();
                }
            }
            catch
            {
                // silent
            }
            #endregion

            #region Clean HKLM/Software/Almelia
            // Per machine keys:
            // Registry entries before the version that supports installing as user
            // per user installation it potentially could have left entries (but we don't know and silently try to cleanup)
            // or elevated
            try
            {
                // check if entity exists
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\ALMELIA\HiDrive");
                // The child key is removed first, so the empty check on the parent in the next
                // block can succeed.
                if (registryKey != null)
                {
                    parentKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\ALMELIA");
                    parentKey.DeleteSubKey("HiDrive", false);
                    parentKey.Close();
                    registryKey.Close();
                }
            }
            catch
            {
                // silent
            }

            // delete HKEY_LOCAL_MACHINE/Software/Almelia
            try
            {
                // check if entity exists and has no subkeys and no values
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\ALMELIA");
                // As in the per-user case, the parent key is deleted only when it has no values
                // and no subkeys left.
                if (registryKey != null && registryKey.ValueCount == 0 && registryKey.SubKeyCount == 0)
                {
                    // cleanup (delete) ALMELIA folder
                    try
                    {
                        parentKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software");
                        parentKey.DeleteSubKeyTree("ALMELIA", false);
                        parentKey.Close();
                    }
                    catch
                    {
                        // silent
                    }
                }

                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }
            catch
            {
                // silent
            }
            #endregion
        }
    }
}
