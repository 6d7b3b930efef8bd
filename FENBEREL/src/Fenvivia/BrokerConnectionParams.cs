/*
 * Loads and saves the broker parameter list as numbered registry subkeys under the current user.
 * Load walks indices upward from 0 until the first missing subkey and rebuilds each entry from its
 * named string values. Save deletes the whole subkey tree and writes the list back in list order,
 * so after a save the stored entries match the list exactly, with nothing left over from an
 * earlier, longer list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// The broker connection parameters, kept in HKCU\{commonRegKey}\BrokerConnectionParams\{0,1,...}, one
    /// subkey per entry with the constructor's values by name.
    /// </summary>
    [Serializable]
    public class BrokerConnectionParams : List<BrokerConnectionParam>
    {
        private const string SubKey = "BrokerConnectionParams";

        public static BrokerConnectionParams Load(string commonRegKey)
        {
            BrokerConnectionParams list = new BrokerConnectionParams();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commonRegKey + "\\" + SubKey))
            {
                // A missing key means nothing was stored yet, so an empty list comes back rather
                // than an error.
                if (key == null)
                    return list;
                // Indices must be contiguous: a gap ends the read, so entry 2 is never loaded when
                // subkey 1 is missing.
                for (int i = 0; ; i++)
                {
                    using (RegistryKey k = key.OpenSubKey(i.ToString()))
                    {
                        if (k == null)
                            break;
                        // Enabled is written as bool.ToString(), so only the exact text "True"
                        // reads back as enabled.
                        list.Add(new BrokerConnectionParam(Tools.Object2String(k.GetValue("Enabled")) == bool.TrueString,
                            Tools.Object2String(k.GetValue("BrokerName")), Tools.Object2String(k.GetValue("UserID")),
                            Tools.Object2String(k.GetValue("PassWD")), Tools.Object2String(k.GetValue("HostParam")),
                            Tools.Object2String(k.GetValue("OtherParam1")), Tools.Object2String(k.GetValue("LoginParam")),
                            Tools.Object2String(k.GetValue("TimeJobsDesp"))));
                    }
                }
            }
            return list;
        }

        public void Save(string commonRegKey)
        {
            // Creates the parent key when it is absent, because OpenSubKey with write access
            // returns null for a missing key.
            Registry.CurrentUser.CreateSubKey(commonRegKey).Close();
            using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(commonRegKey, true))
            {
                // Clearing first removes subkeys beyond the new count; false means a missing tree
                // is not an error.
                parent.DeleteSubKeyTree(SubKey, false);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(commonRegKey + "\\" + SubKey))
            {
                // List position becomes the subkey name, so two entries are written as subkeys 0
                // and 1.
                for (int i = 0; i < this.Count; i++)
                {
                    BrokerConnectionParam p = this[i];
                    using (RegistryKey k = key.CreateSubKey(i.ToString()))
                    {
                        k.SetValue("Enabled", p.Enabled.ToString());
                        k.SetValue("BrokerName", p.BrokerName);
                        k.SetValue("UserID", p.UserID);
                        k.SetValue("PassWD", p.PassWD);
                        k.SetValue("HostParam", p.HostParam);
                        k.SetValue("OtherParam1", p.OtherParam1);
                        k.SetValue("LoginParam", p.LoginParam);
                        k.SetValue("TimeJobsDesp", p.TimeJobsDesp);
                    }
                }
            }
        }
    }
}
