/*
 * Reads the account group names from the registry on demand; ModNames returns the list from the
 * most recent Load.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// Names of the account groups: the subkeys of HKCU\{commonRegKey}\AccGroupMods. Empty until loaded.
    /// </summary>
    public class AccGroupMods
    {
        private List<string> modNames_ = new List<string>();

        public IEnumerable<string> ModNames
        {
            get { return modNames_; }
        }

        public void Load(string commonRegKey)
        {
            List<string> names = new List<string>();
            // A missing key yields an empty list. The new list replaces the old one only after
            // reading, so a read that throws keeps the previous names.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commonRegKey + "\\AccGroupMods"))
            {
                if (key != null)
                    names.AddRange(key.GetSubKeyNames());
            }
            modNames_ = names;
        }
    }
}
