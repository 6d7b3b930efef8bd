using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// Reports of orders that no working order matches yet, kept while sends still wait for their results.
    /// </summary>
    public class BrokerApiUnmappedOrders
    {
        private readonly List<BrokerOrderUnmapped> orders_ = new List<BrokerOrderUnmapped>();

        public void Clear()
        {
            lock (orders_)
                orders_.Clear();
        }

        /// <summary>
        /// Gives the order the reports kept under its sequence number, then keeps it among the working orders
        /// while it is working.
        /// </summary>
        public void AssignTo(BrokerWorkingOrders workingOrders, BrokerOrder order)
        {
            BrokerOrderUnmapped unmapped = null;
            if (!string.IsNullOrEmpty(order.SeqNo))
            {
                lock (orders_)
                {
                    unmapped = orders_.Find(u => u.SeqNo == order.SeqNo && (u.TDay == order.TDay || order.TDay == 0));
                    if (unmapped != null)
                        orders_.Remove(unmapped);
                }
            }
            if (unmapped != null)
            {
                order.SetOrderKey(unmapped.TDay, unmapped.SeqNo);
                unmapped.ApplyTo(order);
            }
            if (order.IsWorkingOrder)
                workingOrders.AddBrokerOrder(order);
            else
                workingOrders.RemoveBrokerOrder(order);
        }

        /// <summary>
        /// A working order with this key gives brokerOrder. Otherwise, while sends wait for their results, the
        /// report is kept (unmappedOrder) for the order that a result will name. False: nothing to report to.
        /// </summary>
        public bool TryGetWorkingOrder(BrokerWorkingOrders workingOrders, int yyyyMMdd, string seqNo, out BrokerOrder brokerOrder, out BrokerOrderUnmapped unmappedOrder, bool hasSendingOrders)
        {
            unmappedOrder = null;
            brokerOrder = workingOrders.TryGetBrokerOrder(yyyyMMdd, seqNo);
            if (brokerOrder != null)
                return true;
            lock (orders_)
            {
                unmappedOrder = orders_.Find(u => u.TDay == yyyyMMdd && u.SeqNo == seqNo);
                if (unmappedOrder == null && hasSendingOrders)
                {
                    unmappedOrder = new BrokerOrderUnmapped(yyyyMMdd, seqNo);
                    orders_.Add(unmappedOrder);
                }
            }
            return unmappedOrder != null;
        }
    }
}
