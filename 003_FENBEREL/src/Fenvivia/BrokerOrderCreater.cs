using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerOrderCreater {
        public BrokerOrderCreater(SymbolMarket market) { }
        public SymbolMarket SymbolMarket { get; }
        public virtual BrokerOrder CreateBrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype, out CreateBrokerOrderResult result) { throw new NotImplementedException(); }
        public virtual BrokerOrder CreateRollOverOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, InventoryRollOverMethod method, OrderEType etype) { throw new NotImplementedException(); }
    }
}
