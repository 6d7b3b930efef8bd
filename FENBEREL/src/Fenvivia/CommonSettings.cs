/*
 * Loads and saves the plug-in settings as registry strings, one value per public property, found
 * by reflection. Load starts from the constructor's defaults and overwrites each property whose
 * value is present and converts. Save writes every property back and creates the key when it is
 * absent. Both directions use the invariant culture, so a saved double reads back the same
 * whatever the user's locale.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// Settings shared by the plug-in, kept as string values in HKCU\{commonRegKey}\CommonSettings (value
    /// names are the property names). Missing or unreadable values keep their defaults.
    /// </summary>
    public class CommonSettings
    {
        private const string SubKey = "CommonSettings";

        public string LogPath { get; set; }
        public double WashPriceRange { get; set; }
        public bool IsCheckWashPrice { get; set; }
        public LogDetailLevel LogDetailFlag { get; set; }
        public bool IsWashByOrderSymbol { get; set; }
        public bool IsOnlyTradeT { get; set; }
        public bool IsCheckCloseOrder { get; set; }
        public bool IsOrderWaitDataFeed { get; set; }
        public bool OrderReplacing { get; set; }
        public bool IsDisconnectDeny { get; set; }
        public bool IsSendAppMsg { get; set; }

        /// <summary>
        /// These are the defaults that Load keeps for missing or bad values: WashPriceRange 0.5,
        /// wash-price check on, Normal logging and order replacing on. The other bools start false.
        /// </summary>
        public CommonSettings(string defaultLogPath = null)
        {
            LogPath = defaultLogPath ?? string.Empty;
            WashPriceRange = 0.5;
            IsCheckWashPrice = true;
            LogDetailFlag = LogDetailLevel.Normal;
            OrderReplacing = true;
        }

        public static CommonSettings Load(string commonRegKey, string defaultLogPath)
        {
            CommonSettings cs = new CommonSettings(defaultLogPath);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commonRegKey + "\\" + SubKey))
            {
                if (key == null)
                    return cs;
                foreach (var p in typeof(CommonSettings).GetProperties())
                {
                    // A value stored as a non-string type, such as a DWORD, reads as null and is
                    // skipped like a missing one.
                    string s = key.GetValue(p.Name) as string;
                    if (s == null)
                        continue;
                    try
                    {
                        // Enums parse by name, which is what Save writes. Other types convert with
                        // the invariant culture, so "0.5" stays 0.5 on a comma-decimal locale.
                        object v = p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, s) : Convert.ChangeType(s, p.PropertyType, CultureInfo.InvariantCulture);
                        p.SetValue(cs, v, null);
                    }
                    catch (Exception)
                    {
                        // A bad value keeps the default.
                    }
                }
            }
            return cs;
        }

        public void Save(string commonRegKey)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(commonRegKey + "\\" + SubKey))
            {
                foreach (var p in typeof(CommonSettings).GetProperties())
                {
                    // A null property is written as an empty string. On Load, an empty string for
                    // a non-string property fails to convert and keeps the default.
                    key.SetValue(p.Name, Convert.ToString(p.GetValue(this, null), CultureInfo.InvariantCulture) ?? string.Empty);
                }
            }
        }
    }
}
