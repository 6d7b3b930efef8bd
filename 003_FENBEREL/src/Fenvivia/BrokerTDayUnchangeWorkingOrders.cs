using System;
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// Orders that were working when the accounts became ready again, waiting for the broker's order query to
    /// list them for the trading day; those it does not list have had their trading day changed.
    /// </summary>
    public class BrokerTDayUnchangeWorkingOrders
    {
        private readonly List<BrokerOrder> orders_ = new List<BrokerOrder>();

        public void AddBrokerOrder(BrokerOrder order)
        {
            lock (orders_)
                orders_.Add(order);
        }

        public BrokerOrder TryGetAndRemove(int tday, string seqNo)
        {
            lock (orders_)
            {
                BrokerOrder order = orders_.Find(o => !string.IsNullOrEmpty(o.SeqNo) && o.SeqNo == seqNo && (o.TDay == tday || o.TDay == 0));
                if (order == null)
                    return null;
                orders_.Remove(order);
                order.SetOrderKey(tday, seqNo);
                return order;
            }
        }

        public List<BrokerOrder> TakeAll(Predicate<BrokerOrder> match)
        {
            lock (orders_)
            {
                List<BrokerOrder> taken = orders_.FindAll(o => match == null || match(o));
                orders_.RemoveAll(o => taken.Contains(o));
                return taken;
            }
        }
    }
}
