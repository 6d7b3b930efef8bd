using System.Collections.Generic;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    /// <summary>
    /// A broker's order creaters, one per symbol market. CreateAccCreaters gives an account the creaters of the
    /// markets it holds (kept in AccRec.OrderCreaters); GetCreater picks the one for a symbol.
    /// </summary>
    public class BrokerOrderCreaters
    {
        private readonly List<BrokerOrderCreater> creaters_ = new List<BrokerOrderCreater>();

        // The creater of accRec.OrderCreaters (made by CreateAccCreaters) whose market holds bsymb, or null.
        public static BrokerOrderCreater GetCreater(AccRec accRec, BrokerSymbol bsymb)
        {
            List<BrokerOrderCreater> creaters = (accRec == null) ? null : accRec.OrderCreaters as List<BrokerOrderCreater>;
            SymbolMarket market = MarketLoader.GetSymbolMarket(bsymb);
            if (creaters == null || market == null)
                return null;
            return creaters.Find(c => c.SymbolMarket == market);
        }

        public void AddOrderCreater(BrokerOrderCreater creater)
        {
            creaters_.Add(creater);
        }

        /// <summary>
        /// The creaters whose symbol market an account with these markets may trade (a List&lt;BrokerOrderCreater&gt;).
        /// </summary>
        public object CreateAccCreaters(AccMarket market)
        {
            return creaters_.FindAll(c => c.SymbolMarket != null && c.SymbolMarket.HasAccMarket(market));
        }
    }
}
