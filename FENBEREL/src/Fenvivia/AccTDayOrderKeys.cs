/*
 * Keeps, under a lock on the set, the order keys the broker's order query listed;
 * BrokerConnection.AdjQueryingRequestsCount marks each carried-over order whose key is absent as
 * having changed trading day.
 */
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// The order keys (account, trading day, sequence number) that the broker's order query listed.
    /// </summary>
    public class AccTDayOrderKeys
    {
        private readonly HashSet<string> keys_ = new HashSet<string>();

        /// <summary>
        /// Account X, day 5 and sequence 7 give "X|5|7"; a null account gives "|5|7".
        /// </summary>
        private static string MakeKey(AccRec accRec, int tday, string seqNo)
        {
            return string.Format("{0}|{1}|{2}", (accRec == null) ? string.Empty : accRec.AccKey, tday, seqNo);
        }

        public void Clear()
        {
            lock (keys_)
                keys_.Clear();
        }

        public void AddOrderKey(AccRec accRec, int tday, string seqNo)
        {
            lock (keys_)
                keys_.Add(MakeKey(accRec, tday, seqNo));
        }

        public bool Contains(AccRec accRec, int tday, string seqNo)
        {
            lock (keys_)
                return keys_.Contains(MakeKey(accRec, tday, seqNo));
        }
    }
}
