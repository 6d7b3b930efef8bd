/*
 * Reads one strategy's notice settings from a registry key the caller has already opened into an
 * object whose properties only Load sets. Load neither opens nor closes the key, and takes the
 * name from its argument, not from the key.
 */
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// A trading strategy's notice settings, kept in HKCU\{commonRegKey}\Strategies\{Name} (values by property
    /// name; flags as "True"/"False").
    /// </summary>
    public class TraderStrategy
    {
        public const string SubKey = "Strategies";

        public string Name { get; private set; }
        public bool IsSMSOrderSend { get; private set; }
        public bool IsSMSOrderRpt { get; private set; }
        public bool IsMSNOrderSend { get; private set; }
        public bool IsMSNOrderRpt { get; private set; }
        public string SMSPhone { get; private set; }
        public string MSNAccount { get; private set; }

        public TraderStrategy(string name)
        {
            Name = name;
        }

        public static TraderStrategy Load(RegistryKey key, string name)
        {
            TraderStrategy t = new TraderStrategy(name);
            // A flag is true only when its value's text is exactly "True"; a missing value, "true"
            // or "1" all give false.
            t.IsSMSOrderSend = Tools.Object2String(key.GetValue("IsSMSOrderSend")) == bool.TrueString;
            t.IsSMSOrderRpt = Tools.Object2String(key.GetValue("IsSMSOrderRpt")) == bool.TrueString;
            t.IsMSNOrderSend = Tools.Object2String(key.GetValue("IsMSNOrderSend")) == bool.TrueString;
            t.IsMSNOrderRpt = Tools.Object2String(key.GetValue("IsMSNOrderRpt")) == bool.TrueString;
            // A missing string value gives an empty string, not null.
            t.SMSPhone = Tools.Object2String(key.GetValue("SMSPhone"));
            t.MSNAccount = Tools.Object2String(key.GetValue("MSNAccount"));
            return t;
        }
    }
}
