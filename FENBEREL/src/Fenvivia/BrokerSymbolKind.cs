namespace Fenvivia
{
    /// <summary>
    /// Kind of one leg of a BrokerSymbol. Call/OptionCall and Put/OptionPut are the same values under the
    /// two names the callers use.
    /// </summary>
    public enum BrokerSymbolKind
    {
        Futures = 0,
        Call = 1,
        OptionCall = 1,
        Put = 2,
        OptionPut = 2,
        FutureSpreadM = 3,
        Stock = 4
    }
}
