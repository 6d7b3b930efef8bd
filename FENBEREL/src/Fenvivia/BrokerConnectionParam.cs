/*
 * Immutable record of one broker's connection and logon settings, filled once by the constructor
 * and read by BrokerConnectionParams when it saves the list to the registry or loads it back.
 */
using System;

namespace Fenvivia
{
    /// <summary>
    /// How to reach and log on to one broker. HostParam is "host:port".
    /// </summary>
    [Serializable]
    public class BrokerConnectionParam
    {
        /// <summary>
        /// Each null string becomes empty, so every property is non-null and Save can pass it to
        /// RegistryKey.SetValue, which rejects null values.
        /// </summary>
        public BrokerConnectionParam(bool enabled, string brokerName, string userID, string passWD, string hostParam, string otherParam1, string loginParam, string timeJobsDesp)
        {
            Enabled = enabled;
            BrokerName = brokerName ?? string.Empty;
            UserID = userID ?? string.Empty;
            PassWD = passWD ?? string.Empty;
            HostParam = hostParam ?? string.Empty;
            OtherParam1 = otherParam1 ?? string.Empty;
            LoginParam = loginParam ?? string.Empty;
            TimeJobsDesp = timeJobsDesp ?? string.Empty;
        }

        public bool Enabled { get; private set; }
        public string BrokerName { get; private set; }
        public string UserID { get; private set; }
        public string PassWD { get; private set; }
        public string HostParam { get; private set; }
        public string OtherParam1 { get; private set; }
        public string LoginParam { get; private set; }
        public string TimeJobsDesp { get; private set; }
    }
}
