namespace Fenvivia
{
    /// <summary>
    /// Orders that were working when the accounts became ready again, waiting for the broker's order query to
    /// list them for the trading day; those it does not list have had their trading day changed.
    /// </summary>
    public class BrokerTDayUnchangeWorkingOrders : BrokerWorkingOrders
    {
        /// <summary>
        /// The order listed under this key, removed; an order whose trading day is not known yet takes tday.
        /// </summary>
        public BrokerOrder TryGetAndRemove(int tday, string seqNo)
        {
            BrokerOrder order = TryGetBrokerOrder(tday, seqNo);
            if (order != null)
                RemoveBrokerOrder(order);
            return order;
        }
    }
}
