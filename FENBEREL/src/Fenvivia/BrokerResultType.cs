namespace Fenvivia
{
    /// <summary>
    /// What a broker result answers: the sending of a new order, the sending of a cancel, or an order report.
    /// </summary>
    public enum BrokerResultType
    {
        SendingNew,
        SendingCancel,
        OnOrderStatus
    }
}
