using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class APOrder {
        public int APOrderID { get; }
        public string APSymbolID { get; }
        public int APFilledQuantity { get; }
        public double AvgFillPrice { get; }
        public double LastFillPrice { get; }
        public APTrader Owner { get; }
        public int WorkLeavesQty { get; }
        public APOrderType APOrderType { get; }
        public SNewOrder AfterChgSOrder { get; }
        public int AfterChgQty { get; }
        public APOrderStatus OrderStatus { get; }
        public int OrigQuantity { get; }
        public SNewOrder OrigOrder { get; }
        public OrderPType OrigPType { get; }
        public bool isRptSubmitted { get; }
        public string LastMessage { get; }
        public void ChgPri(SNewOrder order) { throw new NotImplementedException(); }
        public void ChgOrder(SNewOrder order, int workQty) { throw new NotImplementedException(); }
    }
}
