using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class APTrader {
        public int APTraderID { get; }
        public string StrategyName { get; }
        public string APSymbolID { get; }
        public string SymbolKey_;
        public bool IsMCSet2MktOrder { get; set; }
        public SymbolMarket SymbolMarket { get; }
        public int PlaceOrder(ref SNewOrder order, out APOrder apOrder, out string msgReject) { throw new NotImplementedException(); }
        public bool TryGetAPOrder(int apOrderID, out APOrder apOrder) { throw new NotImplementedException(); }
        public BrokerCancelState CancelOrder(int apOrderID) { throw new NotImplementedException(); }
    }
}
