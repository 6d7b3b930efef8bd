using System;

namespace Fenvivia
{
    /// <summary>
    /// How a symbol market takes stop orders (SOLRATIXOrderRf): LO sends the trigger alone, MO sends the
    /// trigger with the stop-limit price.
    /// </summary>
    [Flags]
    public enum SymbolMarketFlags
    {
        None = 0,
        StopOrder_LO = 1,
        StopOrder_MO = 2
    }
}
