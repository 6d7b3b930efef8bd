// Logon account list format (the AccList that OnLogonS hands to SetPersistentString):
//   records separated by ';', fields of a record by ',':
//     branch,account,subaccount,marketflags
//   branch = broker/branch number (AccRec.BrokerNo), account = AccRec.AccNo, subaccount = AccRec.SubNo
//   (may be empty), marketflags = the control's market flags as a decimal integer (0x1 local stock,
//   0x2 local and foreign futures, 0x4 foreign stock; e.g. 2 or 3). Blank records are skipped.
//   Example: "F001,1234567,,2;F001,7654321,01,3"
using System;
using System.Collections;
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// The accounts of one logon, in list order.
    /// </summary>
    public class AccRecs : IEnumerable
    {
        private readonly List<AccRec> accRecs_ = new List<AccRec>();

        public int Count
        {
            get { return accRecs_.Count; }
        }

        /// <summary>
        /// Replaces the accounts with those of the list (format above). A record keeps its market flags in
        /// AccMarket; a record seen twice is kept once. arg is not used.
        /// </summary>
        public void SetPersistentString(string s, object arg)
        {
            accRecs_.Clear();
            foreach (string record in (s ?? string.Empty).Split(';'))
            {
                if (record.Trim().Length == 0)
                    continue;
                AccRec accRec = AccRec.FetchAccRec(record);
                if (accRec == null || accRec.AccNo.Length == 0 || accRecs_.Exists(a => a.AccKey == accRec.AccKey))
                    continue;
                accRecs_.Add(AccRec.Register(accRec));
            }
        }

        /// <summary>
        /// Replaces accRec with this list's account of the same key; leaves it as it is when there is none.
        /// </summary>
        public void GetAccRec(ref AccRec accRec)
        {
            if (accRec == null)
                return;
            string key = accRec.AccKey;
            AccRec found = accRecs_.Find(a => a.AccKey == key);
            if (found != null)
                accRec = found;
        }

        public IEnumerator GetEnumerator()
        {
            return accRecs_.GetEnumerator();
        }
    }
}
