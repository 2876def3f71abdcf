/*
 * Edits registry keys for the installer in two ways: it moves a per-user settings key to and from
 * a temporary name, and it removes installer and uninstall registrations left in HKLM after an
 * uninstall. CopyAllSetting renames by copying the whole tree through CopyKey and RecurseCopyKey
 * and then deleting the source. TryToDeleteRegAfterUninstall runs its deletions in separate try
 * groups, using a DisplayName scan, fixed paths and a scan of value names.
 * DeleteLocalMachineSubKeyTree can retry in the explicit 32-bit and 64-bit views. Per-user keys
 * are resolved through Tool.GetLoggedOnUserSID, with HKCU as the fallback.
 */
using System;
using Microsoft.Win32;
using System.Linq;

namespace RECentral4_Installer.TOOL
{
    public static class RegistryTool
    {
        /// <summary>
        /// Returns false if the parent key cannot be opened for writing or if any step throws. For
        /// example, when the source subkey is absent, the copy receives a null key and throws. True
        /// means the rename completed.
        /// </summary>
        public static Boolean CopyAllSetting(Boolean bIsCopyToTemp, int nCurrentVersion = 4)
        {
            try
            {
                Boolean bIsGetSIDFromWmi = false;
                String strSID = "";
                try
                {
                    // Prefers the logged-on user's hive under HKEY_USERS. If the SID lookup
                    // throws, the code falls back to HKCU of the account running this process.
                    strSID = Tool.GetLoggedOnUserSID();
                    bIsGetSIDFromWmi = true;
                }
                catch
                {

                }

                String strParentPath = @"SOFTWARE\DorteRo\";
                // The key is opened writable because the rename creates and deletes subkeys under
                // it. A missing parent returns false.
                RegistryKey parentKey = bIsGetSIDFromWmi ? Microsoft.Win32.Registry.Users.OpenSubKey(strSID + "\\" + strParentPath, true) : Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strParentPath, true);
                if (parentKey == null)
                {
                    return false;
                }
                String strSourceKeyName = "";
                String strDestinationKeyName = "";
                // if copy to Temp   -> WebInstaller     copyto WebInstallertmp
                // if copy from Temp -> WebInstallertmp  copyto WebInstaller
                if (bIsCopyToTemp)
                {
                    strSourceKeyName = "WebInstaller";
                    strDestinationKeyName = "WebInstallertmp";
                }
                else
                {
                    strSourceKeyName = "WebInstallertmp";
                    strDestinationKeyName = "WebInstaller";
                }
                // The using block disposes the parent handle after the rename. An exception inside
                // it still reaches the catch below and returns false.
                using (parentKey)
                    RenameSubKey(parentKey, strSourceKeyName, strDestinationKeyName);
                return true;
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Renames a subkey of the passed in registry key since 
        /// the Framework totally forgot to include such a handy feature.
        /// </summary>
        /// <param name="parentKey">The Key that contains the subkey you want to rename (must be writeable)</param>
        /// <param name="subKeyName">The subkey to rename</param>
        /// <param name="newSubKeyName">The new name of the subkey</param>
        /// <returns>True if succeeds</returns>   
        private static Boolean RenameSubKey(RegistryKey parentKey, String subKeyName, String newSubKeyName)
        {
            // The subtree is copied to the new name before the source is deleted, so if the copy
            // throws, the source stays in place. The method returns true whenever it returns at
            // all.
            CopyKey(parentKey, subKeyName, newSubKeyName);
            parentKey.DeleteSubKeyTree(subKeyName);
            return true;
        }
        /// <summary>
        /// Copy a registry key.  The parentKey variable should be writeable.
        /// </summary>
        private static Boolean CopyKey(RegistryKey parentKey, String keyNameToCopy, String newKeyName)
        {
            //Create new key
            using (RegistryKey destinationKey = parentKey.CreateSubKey(newKeyName))
            //Open the sourceKey we are copying from
            using (RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy))
            {
                // CreateSubKey opens the destination if it already exists, so copied values
                // overwrite same-named ones and other values already there remain. The source is
                // opened read-only, which is enough for copying.
                RecurseCopyKey(sourceKey, destinationKey);
            }

            return true;
        }
        /// <summary>
        /// Copies depth-first: first every value of sourceKey with its original kind, then each
        /// subkey, which is created under destinationKey and filled by a recursive call. Example: a
        /// source with values A (DWORD) and B (ExpandString) and a child C yields the same two
        /// typed values, then C copied the same way.
        /// </summary>
        private static void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            //copy all the values
            String[] valueNames = sourceKey.GetValueNames();
            foreach (String valueName in valueNames)
            {
                // Read unexpanded, so an expandable string keeps its environment variables.
                Object objValue = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                // Passing the kind keeps DWORD, binary and multi-string values typed as they were,
                // rather than letting SetValue infer a type from the object.
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            //For Each subKey 
            //Create a new subKey on destinationKey 
            //Call myself 
            String[] sSubKeys = sourceKey.GetSubKeyNames();
            foreach (String sSubKeyName in sSubKeys)
            {
                // Both child handles are disposed as soon as their subtree is done, so the number
                // of open handles is bounded by the nesting depth.
                using (RegistryKey sourceSubKey = sourceKey.OpenSubKey(sSubKeyName))
                using (RegistryKey destSubKey = destinationKey.CreateSubKey(sSubKeyName))
                    RecurseCopyKey(sourceSubKey, destSubKey);
            }
        }

        /// <summary>
        /// Each group sits in its own try, so an exception in one group is logged and the later
        /// groups still run. The groups run in this order: a DisplayName scan of the dependency and
        /// uninstall keys; fixed paths in the WOW6432Node branch; fixed native paths with the view
        /// fallback; two separate retries of the user-data products key; then the value-name scans
        /// and the per-user settings key.
        /// </summary>
        public static void TryToDeleteRegAfterUninstall()
        {
            Tool.DebugView("[TryToDeleteRegAfterUninstall] +");

            // 2014-11-21 support to reinstall RECentral 4.
            try
            {
                FindRECentral4DisPlayNameAndDelete("SOFTWARE\\Classes\\Installer\\Dependencies");
                FindRECentral4DisPlayNameAndDelete("SOFTWARE\\WOW6432Node\\Classes\\Installer\\Dependencies");
                FindRECentral4DisPlayNameAndDelete("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
                FindRECentral4DisPlayNameAndDelete("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall");
            }
            catch (Exception ex)
            {
                Tool.DebugView("[TryToDeleteRegAfterUninstall] A Fail" + ex.Message);
            }
            try
            {
                // These fixed paths pass no parent or key name, so DeleteLocalMachineSubKeyTree
                // tries only the default view and returns false, after logging, if the key is
                // absent.
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Classes\\Installer\\Dependencies\\{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Classes\\Installer\\Features\\C10AFFF3DDD8FF44BBDA939EB9793C3F");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Classes\\Installer\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}");
            }
            catch (Exception ex)
            {
                Tool.DebugView("[TryToDeleteRegAfterUninstall] B Fail" + ex.Message);
            }
            try
            {
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F");
                // Where a parent path and a key name are given, a failed default-view delete is
                // retried under that parent in the explicit 32-bit and 64-bit views.
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Classes\\Installer\\Dependencies\\{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}", "SOFTWARE\\Classes\\Installer\\Dependencies", "{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Classes\\Installer\\Features\\C10AFFF3DDD8FF44BBDA939EB9793C3F");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Classes\\Installer\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F", "SOFTWARE\\Classes\\Installer\\Products", "C10AFFF3DDD8FF44BBDA939EB9793C3F");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}", "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\", "{3FFFA01C-8DDD-44FF-BBAD-39E99B97C3F3}");
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F", "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\", "C10AFFF3DDD8FF44BBDA939EB9793C3F");
            }
            catch (Exception ex)
            {

                Tool.DebugView("[TryToDeleteRegAfterUninstall] C Fail" + ex.Message);
            }
            try
            {
                // Retries the products key from the previous group in a try of its own, so it runs
                // even if an earlier call in that group threw.
                DeleteLocalMachineSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F", "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\", "C10AFFF3DDD8FF44BBDA939EB9793C3F");
            }
            catch (Exception ex)
            {

                Tool.DebugView("[TryToDeleteRegAfterUninstall] D Fail" + ex.Message);
            }

            try
            {
                DeleteLocalMachineSubKeyTree("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\C10AFFF3DDD8FF44BBDA939EB9793C3F", "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\", "C10AFFF3DDD8FF44BBDA939EB9793C3F");
            }
            catch (Exception ex)
            {

                Tool.DebugView("[TryToDeleteRegAfterUninstall] E Fail" + ex.Message);
            }

            try
            {
                FindRECentral4KeyAndDelete("SOFTWARE\\Classes\\Installer\\UpgradeCodes");
                FindRECentral4KeyAndDelete("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UpgradeCodes");
                FindRECentral4KeyAndDelete("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Components");

                FindRECentral4KeyAndDelete("SOFTWARE\\WOW6432Node\\Classes\\Installer\\UpgradeCodes");
                FindRECentral4KeyAndDelete("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Installer\\UpgradeCodes");
                FindRECentral4KeyAndDelete("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Components");

                // This step is skipped when
                // Singleton.InstallViewModel.bUnInstallAPOnlyWithoutSetting is true; otherwise the
                // logged-on user's settings key is removed as well.
                if (!Singleton.InstallViewModel.bUnInstallAPOnlyWithoutSetting)
                {
                    // delete key by user 
                    // WebInstaller
                    DeleteSoftwareInfo();
                }
            }
            catch (Exception ex)
            {

                Tool.DebugView("[TryToDeleteRegAfterUninstall] F Fail" + ex.Message);
            }
            Tool.DebugView("[TryToDeleteRegAfterUninstall] -");
        }

        /// <summary>
        /// copy from DeleteSubKeyTree , if strParentPath , strKey all exist,then DeleteSubKeyTree(strKey)
        /// </summary>
        public static Boolean DeleteLocalMachineSubKeyTree(String strPath, string strParentPath = "", string strKey = "")
        {
            try
            {
                // Tries a plain delete through Registry.LocalMachine first and returns true on
                // success. DeleteSubKeyTree throws when the key is missing or access is denied.
                // After such a failure, and only if strParentPath and strKey are both non-blank,
                // the parent is opened writable in the 32-bit view and then in the 64-bit view,
                // and strKey is deleted under each. Both views are always tried, and the result is
                // true if either delete succeeded. Example: if only the 64-bit view holds the key,
                // the 32-bit attempt logs not found, the 64-bit one deletes it, and true is
                // returned.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(strPath);
                Tool.DebugView("[TryToDeleteRegAfterUninstall][A] OK       " + strPath);
                return true;
            }
            catch (Exception ex)
            {
                Tool.DebugView("[TryToDeleteRegAfterUninstall][A] strPath Fail" + strPath);
                Tool.DebugView("[TryToDeleteRegAfterUninstall][A] ex Fail, " + ex.Message);
            }
            if (string.IsNullOrWhiteSpace(strParentPath) || string.IsNullOrWhiteSpace(strKey))
            {
                return false;
            }
            Boolean bRet = false;
            try
            {
                using (RegistryKey localKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    if (localKey32 == null)
                    {
                        Tool.DebugView("[TryToDeleteRegAfterUninstall][32] strPath Not Found    " + strPath);
                    }
                    else
                    {
                        RegistryKey keyParent = localKey32.OpenSubKey(strParentPath, true);
                        if (keyParent == null)
                        {
                            Tool.DebugView("[TryToDeleteRegAfterUninstall][32] strPath Not Found    " + strParentPath);
                        }
                        else
                        {
                            try
                            {
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][32] strPath Found    " + strPath);
                                keyParent.DeleteSubKeyTree(strKey);
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][32] OK       " + strPath);
                                bRet = true;
                            }
                            catch (Exception ex)
                            {
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][32] strPath Fail" + strPath);
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][32] ex Fail, " + ex.Message);
                            }
                            // The parent is closed after the inner try, so its handle is released
                            // whether or not the delete succeeded.
                            keyParent.Close();

                        }
                    }
                }
                using (RegistryKey localKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (localKey64 == null)
                    {
                        Tool.DebugView("[TryToDeleteRegAfterUninstall][32] strPath Not Found    " + strPath);
                    }
                    else
                    {
                        RegistryKey keyParent = localKey64.OpenSubKey(strParentPath, true);
                        if (keyParent == null)
                        {
                            Tool.DebugView("[TryToDeleteRegAfterUninstall][64] strPath Not Found    " + strParentPath);
                        }
                        else
                        {
                            try
                            {
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][64] strPath Found    " + strPath);
                                keyParent.DeleteSubKeyTree(strKey);
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][64] OK       " + strPath);
                                bRet = true;
                            }
                            catch (Exception ex)
                            {

                                Tool.DebugView("[TryToDeleteRegAfterUninstall][64] strPath Fail" + strPath);
                                Tool.DebugView("[TryToDeleteRegAfterUninstall][64] ex Fail, " + ex.Message);
                            }
                            keyParent.Close();
                        }
                    }
                }
                // Any exception outside the per-view try blocks, such as a failure to open a
                // parent for writing, is swallowed below and gives false.
                return bRet;
            }
            catch (Exception)
            {
            }
            Tool.DebugView("[TryToDeleteRegAfterUninstall] Fail=====================================================");

            return false;
        }

        /// <summary>
        /// Deletes strPath under the logged-on user's HKEY_USERS hive, opened writable, or under
        /// HKCU when the SID lookup throws. Any failure returns false rather than throwing,
        /// including a missing key or a hive that cannot be opened.
        /// </summary>
        public static Boolean DeleteLocalCurrentUserSubKeyTree(String strPath)
        {
            try
            {
                Boolean bIsGetSIDFromWmi = false;
                String strSID = "";
                try
                {
                    strSID = Tool.GetLoggedOnUserSID();
                    bIsGetSIDFromWmi = true;
                }
                catch
                {

                }
                using (RegistryKey currentUser = bIsGetSIDFromWmi ? Registry.Users.OpenSubKey(strSID, true) : Microsoft.Win32.Registry.CurrentUser)
                    currentUser.DeleteSubKeyTree(strPath);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Deletes every subkey of strPath that holds a value whose name exactly equals the fixed
        /// code string; LINQ Contains makes this an ordinal, case-sensitive match. The first pass
        /// uses the default view and deletes by full path only. The second pass repeats the scan in
        /// the explicit 32-bit view and then the 64-bit view, and passes the parent and key so the
        /// view fallback in DeleteLocalMachineSubKeyTree applies. Subkey names are read into an
        /// array before any deletion, so deleting does not disturb the loop.
        /// </summary>
        private static void FindRECentral4KeyAndDelete(String strPath)
        {
            try
            {
                RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strPath);
                if (key1 != null)
                {
                    String[] names = key1.GetSubKeyNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strPath + "\\" + names[i]);
                        if (key != null)
                        {
                            String[] valueNames = key.GetValueNames();
                            // The child handle is closed before the delete, so this code holds no
                            // handle on the key being removed.
                            key.Close();
                            if (valueNames.Contains("C10AFFF3DDD8FF44BBDA939EB9793C3F"))
                            {
                                key = null;
                                DeleteLocalMachineSubKeyTree(strPath + "\\" + names[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // A blank path is checked only here, after the first pass, and it ends the method
            // before the view-specific passes.
            if (string.IsNullOrWhiteSpace(strPath))
            {
                return;
            }
            try
            {
                using (RegistryKey localKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    if (localKey32 == null)
                    {
                        Tool.DebugView("[FindRECentral4KeyAndDelete][32] strPath Not Found    " + strPath);
                    }
                    else
                    {
                        // A parent missing in this view is logged, and the 64-bit pass still runs.
                        RegistryKey keyParent = localKey32.OpenSubKey(strPath, true);
                        if (keyParent == null)
                        {
                            Tool.DebugView("[FindRECentral4KeyAndDelete][32] strPath Not Found    " + strPath);
                        }
                        else
                        {
                            try
                            {
                                String[] names = keyParent.GetSubKeyNames();
                                for (int i = 0; i < names.Length; i++)
                                {
                                    RegistryKey key = keyParent.OpenSubKey(names[i]);
                                    if (key != null)
                                    {
                                        String[] valueNames = key.GetValueNames();
                                        key.Close();
                                        if (valueNames.Contains("C10AFFF3DDD8FF44BBDA939EB9793C3F"))
                                        {
                                            key = null;
                                            DeleteLocalMachineSubKeyTree(strPath + "\\" + names[i], strPath, names[i]);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Tool.DebugView("[FindRECentral4KeyAndDelete][32] strPath Fail" + strPath);
                                Tool.DebugView("[FindRECentral4KeyAndDelete][32] ex Fail, " + ex.Message);
                            }
                        }
                    }
                }
                using (RegistryKey localKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (localKey64 == null)
                    {
                        Tool.DebugView("[FindRECentral4KeyAndDelete][32] strPath Not Found    " + strPath);
                    }
                    else
                    {
                        RegistryKey keyParent = localKey64.OpenSubKey(strPath, true);
                        if (keyParent == null)
                        {
                            Tool.DebugView("[FindRECentral4KeyAndDelete][64] strPath Not Found    " + strPath);
                        }
                        else
                        {
                            try
                            {
                                String[] names = keyParent.GetSubKeyNames();
                                for (int i = 0; i < names.Length; i++)
                                {
                                    RegistryKey key = keyParent.OpenSubKey(names[i]);
                                    if (key != null)
                                    {
                                        String[] valueNames = key.GetValueNames();
                                        key.Close();
                                        if (valueNames.Contains("C10AFFF3DDD8FF44BBDA939EB9793C3F"))
                                        {
                                            key = null;

                                            DeleteLocalMachineSubKeyTree(strPath + "\\" + names[i], strPath, names[i]);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Tool.DebugView("[FindRECentral4KeyAndDelete][64] strPath Fail" + strPath);
                                Tool.DebugView("[FindRECentral4KeyAndDelete][64] ex Fail, " + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Scans the subkeys of strPath in the default view and deletes each one whose DisplayName
        /// string contains a fixed name. The delete goes by full path only, so no 32-bit or 64-bit
        /// retry applies. A non-string DisplayName reads as null and is skipped, and the substring
        /// test is case-sensitive. Every exception is swallowed, so a failure leaves the remaining
        /// subkeys unscanned.
        /// </summary>
        private static void FindRECentral4DisPlayNameAndDelete(String strPath)
        {
            try
            {
                RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strPath);
                if (key1 != null)
                {
                    String[] names = key1.GetSubKeyNames();
                    for (int i = 0; i < names.Length; i++)
                    {
                        RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strPath + "\\" + names[i]);
                        if (key != null)
                        {
                            String disPlayName = key.GetValue("DisplayName") as String;
                            key.Close();
                            if (!string.IsNullOrEmpty(disPlayName) && disPlayName.Contains("DorteRo Assist Central"))
                            {
                                key = null;
                                DeleteLocalMachineSubKeyTree(strPath + "\\" + names[i]);
                            }
                            if (!string.IsNullOrEmpty(disPlayName) && disPlayName.Contains("DorteRo Assist Central"))
                            {
                                key = null;
                                DeleteLocalMachineSubKeyTree(strPath + "\\" + names[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Removes the WebInstaller settings key of the logged-on user, or of HKCU when the SID
        /// lookup fails. The callee reports failure only as a false return, and this method ignores
        /// it.
        /// </summary>
        private static void DeleteSoftwareInfo()
        {
            try
            {
                RegistryTool.DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\WebInstaller");
            }
            catch (Exception)
            {
            }
        }
    }
}
