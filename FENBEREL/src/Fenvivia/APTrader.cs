using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// One trader of the host: an account, a strategy and one symbol, with the orders placed through it.
    /// </summary>
    public class APTrader
    {
        private readonly SortedList<int, APOrder> orders_ = new SortedList<int, APOrder>();

        public APTrader(BaseTradingCenter tradingCenter, int apTraderID, AccRec accRec, string strategyName, TraderStrategy strategy, string apSymbolID, BrokerSymbol bsymb, SymbolMarket market)
        {
            TradingCenter = tradingCenter;
            APTraderID = apTraderID;
            AccRec = accRec;
            StrategyName = strategyName;
            Strategy = strategy;
            APSymbolID = apSymbolID;
            BrokerSymbol = bsymb;
            SymbolKey_ = bsymb.SymbolKey;
            SymbolMarket = market;
        }

        public BaseTradingCenter TradingCenter { get; private set; }
        public int APTraderID { get; private set; }
        public AccRec AccRec { get; private set; }
        public string StrategyName { get; private set; }
        /// <summary>
        /// Null when the strategy has no stored settings.
        /// </summary>
        public TraderStrategy Strategy { get; private set; }
        /// <summary>
        /// The host's symbol name.
        /// </summary>
        public string APSymbolID { get; private set; }
        public BrokerSymbol BrokerSymbol { get; private set; }
        public string SymbolKey_;
        /// <summary>
        /// Set by the host's order entry: the next stop order (or flagged limit order) is held for the wash
        /// machine, which sends it as a market order when its price is touched.
        /// </summary>
        public bool IsMCSet2MktOrder { get; set; }
        public SymbolMarket SymbolMarket { get; private set; }

        internal void AddAPOrder(APOrder apOrder)
        {
            lock (orders_)
            {
                orders_[apOrder.APOrderID] = apOrder;
            }
        }

        /// <summary>
        /// Orders with quantity still working (held ones included).
        /// </summary>
        public List<APOrder> WorkingOrders
        {
            get
            {
                lock (orders_)
                {
                    return new List<APOrder>(orders_.Values).FindAll(o => o.WorkLeavesQty > 0);
                }
            }
        }

        public int PlaceOrder(ref SNewOrder order, out APOrder apOrder, out string msgReject)
        {
            return TradingCenter.PlaceOrder(this, ref order, out apOrder, out msgReject);
        }

        public bool TryGetAPOrder(int apOrderID, out APOrder apOrder)
        {
            lock (orders_)
            {
                return orders_.TryGetValue(apOrderID, out apOrder);
            }
        }

        public BrokerCancelState CancelOrder(int apOrderID)
        {
            return TradingCenter.CancelOrder(this, apOrderID);
        }
    }
}
