namespace Fenvivia
{
    /// <summary>
    /// Who placed a broker order. The order calls its owner when the broker reports a change; an order that
    /// the broker reports but nobody here placed has no owner. A refusal that BrokerConnection.SendNewOrder
    /// returns as false (with its message) is not reported again.
    /// </summary>
    public interface IBrokerOrderOwner
    {
        // A BrokerOrder calls its owner when the broker reports a change.
        void OnBrokerOrderSubmitted(BrokerOrder border);
        void OnBrokerOrderRejected(BrokerOrder border);
        void OnBrokerOrderFilled(BrokerOrder border, int thisFilled, double thisFilledAmount);
        void OnBrokerOrderCanceled(BrokerOrder border, int thisCanceled);
        void OnBrokerOrderTDayChanged(BrokerOrder border, int thisWorkingQty);
    }
}
