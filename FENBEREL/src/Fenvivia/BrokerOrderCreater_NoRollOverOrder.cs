/*
 * Creater for a market that has no roll-over orders; order creation itself is left to the base or
 * to subclasses.
 */
namespace Fenvivia
{
    /// <summary>
    /// A creater for a market without roll-over orders.
    /// </summary>
    public class BrokerOrderCreater_NoRollOverOrder : BrokerOrderCreater
    {
        public BrokerOrderCreater_NoRollOverOrder(SymbolMarket market) : base(market)
        {
        }

        /// <summary>
        /// Sealed, so no subclass can bring roll-over orders back; it always returns null.
        /// </summary>
        public sealed override BrokerOrder CreateRollOverOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, InventoryRollOverMethod method, OrderEType etype)
        {
            return null;
        }
    }
}
