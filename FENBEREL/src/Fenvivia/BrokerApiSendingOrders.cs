using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// Orders whose asynchronous send or cancel result has not arrived yet, keyed by the broker API's request ID.
    /// </summary>
    public class BrokerApiSendingOrders<TKey, TOrder>
    {
        private readonly Dictionary<TKey, TOrder> orders_ = new Dictionary<TKey, TOrder>();

        public bool IsEmpty
        {
            get { lock (orders_) return orders_.Count == 0; }
        }

        public void Clear()
        {
            lock (orders_)
                orders_.Clear();
        }

        public void AddBrokerOrder(TKey key, TOrder order)
        {
            lock (orders_)
                orders_[key] = order;
        }

        /// <summary>
        /// The order sent under key, removed; default (null) when there is none.
        /// </summary>
        public TOrder TryGetBrokerOrderAndRemove(TKey key)
        {
            TOrder order;
            lock (orders_)
            {
                if (orders_.TryGetValue(key, out order))
                    orders_.Remove(key);
            }
            return order;
        }
    }
}
