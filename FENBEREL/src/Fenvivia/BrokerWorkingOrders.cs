using System;
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// The orders of a connection that are still working, found by trading day and sequence number.
    /// </summary>
    public class BrokerWorkingOrders
    {
        protected readonly List<BrokerOrder> orders_ = new List<BrokerOrder>();

        public int Count
        {
            get { lock (orders_) return orders_.Count; }
        }

        public void AddBrokerOrder(BrokerOrder order)
        {
            lock (orders_)
            {
                if (!orders_.Contains(order))
                    orders_.Add(order);
            }
        }

        public void RemoveBrokerOrder(BrokerOrder order)
        {
            lock (orders_)
                orders_.Remove(order);
        }

        /// <summary>
        /// The order with this sequence number; an order whose trading day is not known yet takes tday.
        /// </summary>
        public BrokerOrder TryGetBrokerOrder(int tday, string seqNo)
        {
            BrokerOrder order;
            lock (orders_)
            {
                order = orders_.Find(o => !string.IsNullOrEmpty(o.SeqNo) && o.SeqNo == seqNo && (o.TDay == tday || o.TDay == 0));
            }
            if (order != null)
                order.SetOrderKey(tday, seqNo);
            return order;
        }

        /// <summary>
        /// Removes and returns the orders that match (all when match is null).
        /// </summary>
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
