using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerOrder {
        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps) { }
        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, double pri, int qty, OrderEType etype) { }
        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int qty) { }
        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int qty, OrderEType etype) { }
        public static void AddRestorer(string persistentName, BrokerOrderRestoreHandler handler) { throw new NotImplementedException(); }
        public static void CalcMatchAmount(string dealQty, string avgPrice, out int qty, out double amount) { throw new NotImplementedException(); }
        protected virtual void BuildPersistentString(PersistentBuilder sb) { throw new NotImplementedException(); }
        public virtual string RestorerName { get; }
        public virtual BrokerOrder CreateChgPriOrder(uint qty, OrderPType ptype, double newPri) { throw new NotImplementedException(); }
        public int OrigQuantity { get; }
        public double OrigPrice { get; }
        public double StpLmtPrice { get; }
        public OrderPType ChgNewPtype { get; set; }
        public OrderEType OrigEType { get; }
        public string StrOrigBS { get; }
        public string StrBSCode1 { get; }
        public string StrBSCode2 { get; }
        public string StrBSCode2_;
        public IBrokerOrderOwner BrokerOrderOwner { get; }
        public AccRec AccRec { get; }
        public string BrokerSymbolKey { get; }
        public BrokerConnection BrokerConnection { get; }
        public string OrderNo { get; set; }
        public string OrigOrderKey { get; set; }
        public string AmendOrderKey { get; set; }
        public string StrLastTime { get; set; }
        public int FDayYYYYMMDD { get; set; }
        public int ResultCode { get; }
        public string LastMessage { get; }
        public bool IsWorkingOrder { get; }
        public void SetResult(string code, string message, BrokerResultType resultType) { throw new NotImplementedException(); }
        public BrokerResultType GuessCurrentResultType(string orderNo) { throw new NotImplementedException(); }
        public string SetUnknowBrokerOrder(string brokerName) { throw new NotImplementedException(); }
        public void SetTotalCanceledQuantity(int qty) { throw new NotImplementedException(); }
        public void SetTotalCanceledQuantity(string qty) { throw new NotImplementedException(); }
        public void SetOrderMatch(int qty, double amount, MatchRptType type) { throw new NotImplementedException(); }
        public void SetOrderMatchSummary(string dealQty, string avgPrice) { throw new NotImplementedException(); }
    }
}
