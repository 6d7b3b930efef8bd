using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BaseTradingCenter {
        // CONTRACT (broker side -> trading center): BrokerConnection calls these.
        public virtual void OnBrokerConnectionState(BrokerConnection conn, BrokerConnectionState state, string message) { throw new NotImplementedException(); }
        public virtual void OnAccReady(BrokerConnection conn, AccRecs accRecs) { throw new NotImplementedException(); }
        public virtual void AddInventoryOutsideOrd(AccRec accRec, BrokerSymbol bsymb, InventoryKind invKind, int quantity, double amount, bool isResetQty) { throw new NotImplementedException(); }
        public virtual void InventoryChange(AccRec accRec, BrokerSymbol oldbsym, BrokerSymbol newbsym, int quantity) { throw new NotImplementedException(); }
        public static Dictionary<string, string> SymbolPriceScaleGroups;
        public CommonSettings CommonSettings { get; }
        public CommonSettings CommonSettings_;
        public virtual void WriteLogMsg(MessageLevel messageLevel, string text) { throw new NotImplementedException(); }
        public void WriteErrLogMsg(string text) { throw new NotImplementedException(); }
        public virtual bool ChkForWM(int MCOrderID) { throw new NotImplementedException(); }
        public bool TryGetTrader(int apTraderID, out APTrader trader) { throw new NotImplementedException(); }
        public BrokerCancelState CancelOrder(APTrader trader, int apOrderID) { throw new NotImplementedException(); }
        public int PlaceOrder(APTrader trader, ref SNewOrder order, out APOrder apOrder, out string msgReject) { throw new NotImplementedException(); }
        public void DeleteTrader(int apTraderID) { throw new NotImplementedException(); }
    }
}
