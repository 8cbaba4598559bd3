using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace GfxUI.DataHandler
{
    /// <summary>
    /// Reads store application identities from the package activation classes in the registry,
    /// walking three levels: package, server, then class entries.
    /// </summary>
    class MetroAppsDetails
    {
        const string packagePath = @"Software\Classes\ActivatableClasses\Package";
        /// <summary>
        /// Matches names such as Publisher.App_1.2.3_x86_id; the digit after the underscore marks
        /// the version start.
        /// </summary>
        const string pattern = @"^([A-Za-z]+)\.([A-Za-z0-9]+)_([0-9])([A-Za-z0-9\._]*)$";
        const string packageDelimeters = "[._]";

        public static void GetMetroAppList(ref List<string> packages, ref List<string> exeNames, bool isHKCU = true)
        {        
            RegistryKey packageKey;
                       
            if (isHKCU)
            {
                packageKey = Registry.CurrentUser.OpenSubKey(packagePath);
            }                
            else 
            {
                packageKey = Registry.LocalMachine.OpenSubKey(packagePath);
            }                
            try
            {
                String packageName = String.Empty;

                if (packageKey != null)
                {
                    GetSubKeys(packageKey, ref packageName, ref packages, ref exeNames);
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns "First Second" from the first two tokens split on dots or underscores, or empty
        /// when the key does not match the pattern.
        /// </summary>
        private static string GetPackageName(string pattern, string packageDelimeters, string subkey)
        {
            string name;

            if (Regex.IsMatch(subkey, pattern))
            {
                string[] splitStrings = Regex.Split(subkey, packageDelimeters);
                name = splitStrings[0] + " " + splitStrings[1];
            }
            else
            {
                name = String.Empty;
            }

            return name;
        }

        /// <summary>
        /// Recursive walk; level 0 is packages, level 1 keeps only subkeys containing "server", and
        /// level 2 reads the app identity. packageName carries the package label down to level 2.
        /// </summary>
        public static void GetSubKeys(RegistryKey key, ref string packageName, ref List<string> packages, ref List<string> exeNames, int level = 0)
        {
            // get all the subkey names
            String[] subKeys = key.GetSubKeyNames();
            
            foreach (String subkey in subKeys)
            {
                // First level is package Names "Installed.Package..Stuff"
                // Only Want those that have DisplayName e.g. GraphicEQ.SampleController_1.1.0.3_x86_8wekyb3d8bbwe"
                if (0 == level)
                {
                    String currentPackage = GetPackageName(pattern, packageDelimeters, subkey);

                    if (Regex.IsMatch(subkey, pattern))
                    {   
                        if (String.Empty != currentPackage)
                        {
                            RegistryKey subKey = key.OpenSubKey(subkey, false);
                            if (subKey != null)
                                GetSubKeys(subKey, ref currentPackage, ref packages, ref exeNames, level + 1);
                        }
                    }
                    else 
                    {   
                        // Look inside for packages that we were unable to pick up with the regular expression
                        // but are found inside folders
                        RegistryKey subKey = key.OpenSubKey(subkey, false);

                        //FOR WIN 10:REDOING GetSUBKEYS FOR SUB-PATH 
                        GetSubKeys(subKey, ref currentPackage, ref packages, ref exeNames, level + 1);                        
                    }
                }
                // Second level is the server that contains the exe's (My Understanding)
                else if (1 == level && subkey.ToLower().Contains("server"))
                {
                    // Move on to last sub key level
                    RegistryKey subKey = key.OpenSubKey(subkey, false);
                    GetSubKeys(subKey, ref packageName, ref packages, ref exeNames, level + 1);
                }
                // Last level is the exe's and the properties
                else if ((2 == level) && (!packages.Contains(packageName)) && (!packages.Contains(packageName.Replace(' ', '.'))))
                {
                    // Get Details
                    RegistryKey subKey = key.OpenSubKey(subkey, false); 
                    
                    string tempName = GetAppUserModelId(subKey);

                    if (String.Empty != tempName)
                    {
                        if (ProfileUtils.IsWindowStoreApp(tempName))
                        {
                            // "Publisher App" becomes "Publisher.App", and that replaces the
                            // AppUserModelId as the name to store.
                            int index = packageName.IndexOf(' ');
                            if (-1 != index)
                            {
                                //remove space and insert dot in the package name
                                tempName = packageName.Remove(index, 1).Insert(index, @".");
                            }

                            //verifies whether the tempName is not empty string.
                            //Found exception here: When Switchable Graphics Disabled.does not have AppUserModelID list of registriesChanged this to separators are explicitly used to split the string.
                            if (tempName != string.Empty)
                            {
                                // Keeps the text before the first '_', '-' or tab; e.g.
                                // "Publisher.App_x" yields "Publisher.App". Description and exe
                                // lists get the same value to stay parallel.
                                char[] separator = new char[] { '_', '_', '-', '\t' };
                                string[] parts = tempName.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                                if (0 < parts.Count())
                                {

                                    exeNames.Add(parts[0]);
                                    packages.Add(parts[0]);
                                }
                            }                            
                        }
                        else
                        {
                            // Non-store ids are treated as file paths and listed under their file
                            // description unless it already appears in the package label.
                            String appDescription = ProfileUtils.FileDescriptionFromAppPath(tempName);

                            if (appDescription != null
                                && String.Empty != appDescription
                                && (!packageName.Contains(appDescription)))
                            {
                                packages.Add(appDescription);
                                exeNames.Add(tempName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last ExePath value that isn't a background task or transfer host, or empty
        /// when none qualifies.
        /// </summary>
        public static string GetExePath(RegistryKey key)
        {
            String exeString = String.Empty;

            // get all the name value pair at the current key level
            String[] valueNames = key.GetValueNames();

            foreach (String valueName in valueNames)
            {
                if (valueName == "ExePath")
                {
                    if (key.GetValue(valueName) != null)
                    {
                        String tempString = key.GetValue(valueName).ToString();
                        if (!tempString.ToLower().Contains(@"backgroundtaskhost.exe")
                        && !tempString.ToLower().Contains(@"backgroundtransferhost.exe"))
                            exeString = tempString;
                    }
                }
            }
            return exeString;
        }

        /// <summary>
        /// Returns the AppUserModelId value or empty; every value is read with ToString first, so a
        /// null value on any name throws NullReferenceException.
        /// </summary>
        public static string GetAppUserModelId(RegistryKey key)
        {
            String appUserModelId = String.Empty;

            // get all the name value pair at the current key level
            String[] valueNames = key.GetValueNames();

            // get all the name value pair at the current key level
            foreach (String valueName in valueNames)
            {
                string tempString = key.GetValue(valueName).ToString();
                if (valueName == "AppUserModelId")
                {
                    if (key.GetValue(valueName) != null)
                    {
                        appUserModelId = tempString;
                    }
                }
            }
            return appUserModelId;
        }
    }
}
