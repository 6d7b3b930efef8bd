/*
 * Keeps one shared set of order creators, one per supported symbol market. The TwFut creator
 * builds SOLRATIXOrderFut, the three Fr markets share a creator that builds SOLRATIXOrderRf, and
 * the TwStk creator never builds an order. Each creator checks the account's market against its
 * symbol market and reports the outcome through the result out-parameter. Roll-over requests map
 * the inventory roll-over method onto the no-price order constructors.
 */
using TW = Almedor.PELRATOR.TW;

namespace FENBEREL.YF {
    using System.Runtime.InteropServices;
    using Fenvivia;

    [ComVisible(false)]
    internal class SOLRATIXOrderCreaters : BrokerOrderCreaters {

        /// <summary>
        /// Built once on first use of the type, registering five creators.
        /// </summary>
        public static readonly BrokerOrderCreaters Creaters = new SOLRATIXOrderCreaters();

        public SOLRATIXOrderCreaters() {
            this.AddOrderCreater(new OrderCreater_TwStk());
            this.AddOrderCreater(new OrderCreater_TwFut());
            this.AddOrderCreater(new OrderCreater_RfBase(TW.MarketLoader.FrFutHSymbolMarket));
            this.AddOrderCreater(new OrderCreater_RfBase(TW.MarketLoader.FrFutLSymbolMarket));
            this.AddOrderCreater(new OrderCreater_RfBase(TW.MarketLoader.FrFutMSymbolMarket));
        }

        /// <summary>
        /// Switches over the roll-over methods. Close and Roll keep the inventory quantity; Roll
        /// also passes the new delivery so the symbol id gains a second leg. SdstClose and
        /// SdstOffset negate the quantity and pass etype, so an inventory of 3 becomes an order
        /// quantity of -3. Offset and any method not listed return null.
        /// </summary>
        abstract class OrderCreater_TwFutBase : BrokerOrderCreater {
            public OrderCreater_TwFutBase(SymbolMarket market) : base(market) {
            }
            public override BrokerOrder CreateRollOverOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, InventoryRollOverMethod method, OrderEType etype) {
                switch (method) {
                case InventoryRollOverMethod.Close:
                    return new SOLRATIXOrderFut(owner, accRec, bsymb, 0, qtyInventory);
                case InventoryRollOverMethod.Offset:
                    break;
                case InventoryRollOverMethod.Roll:
                    return new SOLRATIXOrderFut(owner, accRec, bsymb, newDeliveryYYYYMM, qtyInventory);
                case InventoryRollOverMethod.SdstClose:
                    return new SOLRATIXOrderFut(owner, accRec, bsymb, 0, -qtyInventory, etype);
                case InventoryRollOverMethod.SdstOffset:
                    return new SOLRATIXOrderFut(owner, accRec, bsymb, 0, -qtyInventory, etype);
                }
                return null;
            }
        }

        class OrderCreater_TwFut : OrderCreater_TwFutBase {
            public OrderCreater_TwFut() : base(TW.MarketLoader.TwFutSymbolMarket) {
            }
            /// <summary>
            /// An account whose market is not in this symbol market gets AccMarketNotSupport and no
            /// order.
            /// </summary>
            public override BrokerOrder CreateBrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype, out CreateBrokerOrderResult result) {
                if (this.SymbolMarket.HasAccMarket(accRec.AccMarket)) {
                    result = CreateBrokerOrderResult.ResultOK;
                    return new SOLRATIXOrderFut(owner, accRec, bsymb, ptype, pri, qty, etype);
                } else {
                    result = CreateBrokerOrderResult.AccMarketNotSupport;
                    return null;
                }
            }
        }

        /// <summary>
        /// Always returns null; the result only says whether the account market is supported
        /// (NoRollOverOrder) or not (AccMarketNotSupport).
        /// </summary>
        class OrderCreater_TwStk : BrokerOrderCreater_NoRollOverOrder {
            public OrderCreater_TwStk() : base(TW.MarketLoader.TwStkSymbolMarket) {
            }
            public override BrokerOrder CreateBrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype, out CreateBrokerOrderResult result) {
                result = this.SymbolMarket.HasAccMarket(accRec.AccMarket) ? CreateBrokerOrderResult.NoRollOverOrder : CreateBrokerOrderResult.AccMarketNotSupport;
                return null;
            }
        }

        /// <summary>
        /// Shared by the three Fr markets; each instance differs only in the symbol market passed
        /// in.
        /// </summary>
        class OrderCreater_RfBase : BrokerOrderCreater {
            public OrderCreater_RfBase(SymbolMarket market) : base(market) {
            }
            public override BrokerOrder CreateBrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype, out CreateBrokerOrderResult result) {
                // The spread check comes before the market check, so a spread symbol reports
                // NoSpreadOrder even when the account market is unsupported.
                if (bsymb.HasLeg2) {
                    result = CreateBrokerOrderResult.NoSpreadOrder;
                    return null;
                }
                if (this.SymbolMarket.HasAccMarket(accRec.AccMarket)) {
                    result = CreateBrokerOrderResult.ResultOK;
                    // The market flags decide how a stop order is encoded in SOLRATIXOrderRf.
                    return new SOLRATIXOrderRf(owner, accRec, bsymb, ptype, pri, qty, etype, this.SymbolMarket.Flags);
                } else {
                    result = CreateBrokerOrderResult.AccMarketNotSupport;
                    return null;
                }
            }
            /// <summary>
            /// Same method mapping as the TwFut creator, building SOLRATIXOrderRf instead, with the
            /// same quantity negation for the Sdst methods.
            /// </summary>
            public override BrokerOrder CreateRollOverOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, InventoryRollOverMethod method, OrderEType etype) {
                switch (method) {
                case InventoryRollOverMethod.Close:
                    return new SOLRATIXOrderRf(owner, accRec, bsymb, 0, qtyInventory);
                case InventoryRollOverMethod.Offset:
                    break;
                case InventoryRollOverMethod.Roll:
                    return new SOLRATIXOrderRf(owner, accRec, bsymb, newDeliveryYYYYMM, qtyInventory);
                case InventoryRollOverMethod.SdstClose:
                    return new SOLRATIXOrderRf(owner, accRec, bsymb, 0, -qtyInventory, etype);
                case InventoryRollOverMethod.SdstOffset:
                    return new SOLRATIXOrderRf(owner, accRec, bsymb, 0, -qtyInventory, etype);
                }
                return null;
            }
        }
    }
}
