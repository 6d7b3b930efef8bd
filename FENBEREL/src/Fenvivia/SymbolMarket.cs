using System;

namespace Fenvivia
{
    /// <summary>
    /// A market that symbols trade in: the account markets allowed to trade it and how it takes stop
    /// orders. MarketLoader makes the markets and decides which one holds a symbol.
    /// </summary>
    public class SymbolMarket
    {
        public SymbolMarket(string name, AccMarket accMarket, SymbolMarketFlags flags)
        {
            Name = name;
            AccMarket = accMarket;
            Flags = flags;
        }

        public string Name { get; private set; }
        public AccMarket AccMarket { get; private set; }
        public SymbolMarketFlags Flags { get; private set; }

        /// <summary>
        /// True when an account with these markets may trade this market.
        /// </summary>
        public bool HasAccMarket(AccMarket accMarket)
        {
            return (accMarket & this.AccMarket) != AccMarket.None;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
