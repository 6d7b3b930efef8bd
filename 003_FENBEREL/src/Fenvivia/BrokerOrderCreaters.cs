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
        public void AddOrderCreater(BrokerOrderCreater creater) { throw new NotImplementedException(); }
        public object CreateAccCreaters(AccMarket market) { throw new NotImplementedException(); }
    }
}
