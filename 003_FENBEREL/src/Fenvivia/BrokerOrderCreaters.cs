using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerOrderCreaters {
        // CONTRACT: the creater of accRec.OrderCreaters (made by CreateAccCreaters) whose market holds bsymb, or null.
        public static BrokerOrderCreater GetCreater(AccRec accRec, BrokerSymbol bsymb) { throw new NotImplementedException(); }
        public void AddOrderCreater(BrokerOrderCreater creater) { throw new NotImplementedException(); }
        public object CreateAccCreaters(AccMarket market) { throw new NotImplementedException(); }
    }
}
