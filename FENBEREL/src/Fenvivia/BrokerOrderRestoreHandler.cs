namespace Fenvivia
{
    /// <summary>
    /// Rebuilds an order of one class from its persisted fields (BrokerOrder.AddRestorer, BrokerOrder.Restore).
    /// </summary>
    public delegate BrokerOrder BrokerOrderRestoreHandler(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps);
}
