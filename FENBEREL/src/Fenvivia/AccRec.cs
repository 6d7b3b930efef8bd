using System;
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// One broker account (branch, account, subaccount). Accounts made by AccRecs.SetPersistentString are
    /// kept in a process-wide table for TryGetAccRec; the string form (ToString, read by FetchAccRec) is
    /// one record of the logon account-list format written at the top of AccRecs.cs.
    /// </summary>
    public class AccRec
    {
        private static readonly Dictionary<string, AccRec> allAccRecs_ = new Dictionary<string, AccRec>();
        private readonly Dictionary<string, BrokerOrder> tdayOrders_ = new Dictionary<string, BrokerOrder>();

        public AccRec(string brokerNo, string accNo, string subNo, AccMarket accMarket)
        {
            BrokerNo = brokerNo ?? string.Empty;
            AccNo = accNo ?? string.Empty;
            SubNo = subNo ?? string.Empty;
            AccMarket = accMarket;
        }

        public AccMarket AccMarket { get; set; }
        public BrokerConnection BrokerConnection { get; set; }
        public object OrderCreaters { get; set; }
        public string BrokerNo { get; private set; }
        public string AccNo { get; private set; }
        public string SubNo { get; private set; }

        /// <summary>
        /// The account name shown to the host: branch-account, with -subaccount when there is one.
        /// </summary>
        public string AccKey
        {
            get { return MakeKey(BrokerNo, AccNo, SubNo); }
        }

        private static string MakeKey(string brokerNo, string accNo, string subNo)
        {
            // Always branch-account-subaccount: the plug-in splits account names on '-' into three parts.
            return string.Format("{0}-{1}-{2}", (brokerNo ?? string.Empty).Trim(), (accNo ?? string.Empty).Trim(), (subNo ?? string.Empty).Trim());
        }

        internal static AccRec Register(AccRec accRec)
        {
            lock (allAccRecs_)
            {
                allAccRecs_[accRec.AccKey] = accRec;
            }
            return accRec;
        }

        public static string[] AccKeys { get { lock (allAccRecs_) { return new List<string>(allAccRecs_.Keys).ToArray(); } } }

        public static AccRec TryGetAccRec(string brokerNo, string accNo, string subNo)
        {
            AccRec accRec;
            lock (allAccRecs_)
            {
                allAccRecs_.TryGetValue(MakeKey(brokerNo, accNo, subNo), out accRec);
            }
            return accRec;
        }

        /// <summary>
        /// Rebuilds an account from its string form; it is not looked up (AccRecs.GetAccRec does that).
        /// Returns null for a string that is not a record.
        /// </summary>
        public static AccRec FetchAccRec(string persistent)
        {
            if (persistent == null)
                return null;
            string[] fields = persistent.Split(',');
            if (fields.Length < 2)
                return null;
            int flags = 0;
            if (fields.Length > 3)
                int.TryParse(fields[3].Trim(), out flags);
            return new AccRec(fields[0].Trim(), fields[1].Trim(), (fields.Length > 2) ? fields[2].Trim() : string.Empty, (AccMarket)flags);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", BrokerNo, AccNo, SubNo, (int)AccMarket);
        }

        /// <summary>
        /// Keeps a broker order under its trading day and sequence number, for TryGetBrokerOrder.
        /// </summary>
        public void AddBrokerOrder(int tday, string seqNo, BrokerOrder order)
        {
            lock (tdayOrders_)
            {
                tdayOrders_[tday + ":" + seqNo] = order;
            }
        }

        public void RemoveBrokerOrder(int tday, string seqNo)
        {
            lock (tdayOrders_)
            {
                tdayOrders_.Remove(tday + ":" + seqNo);
            }
        }

        public BrokerOrder TryGetBrokerOrder(int tday, string seqNo)
        {
            BrokerOrder order;
            lock (tdayOrders_)
            {
                tdayOrders_.TryGetValue(tday + ":" + seqNo, out order);
            }
            return order;
        }
    }
}
