namespace Fenvivia
{
    /// <summary>
    /// Makes a broker's orders for one symbol market. The base makes none: AccMarketNotSupport.
    /// </summary>
    public class BrokerOrderCreater
    {
        public BrokerOrderCreater(SymbolMarket market)
        {
            SymbolMarket = market;
        }

        public SymbolMarket SymbolMarket { get; private set; }

        public virtual BrokerOrder CreateBrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype, out CreateBrokerOrderResult result)
        {
            result = CreateBrokerOrderResult.AccMarketNotSupport;
            return null;
        }

        /// <summary>
        /// An order that closes or rolls an inventory of qtyInventory (signed) to newDeliveryYYYYMM; null when the
        /// market has none.
        /// </summary>
        public virtual BrokerOrder CreateRollOverOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, InventoryRollOverMethod method, OrderEType etype)
        {
            return null;
        }
    }
}
