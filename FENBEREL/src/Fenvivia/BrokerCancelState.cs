namespace Fenvivia
{
    /// <summary>
    /// What BrokerConnection.CancelOrder did with a cancel request.
    /// </summary>
    public enum BrokerCancelState
    {
        CancelSent,
        CancelSending,
        CancelFailed,
        NotWorkingOrder,
        NotConnected
    }
}
