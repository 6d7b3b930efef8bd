using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerWorkingOrders {
        public void AddBrokerOrder(BrokerOrder order) { throw new NotImplementedException(); }
        public void RemoveBrokerOrder(BrokerOrder order) { throw new NotImplementedException(); }
    }
}
