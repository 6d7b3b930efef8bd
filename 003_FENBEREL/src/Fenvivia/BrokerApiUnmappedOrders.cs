using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerApiUnmappedOrders {
        public void Clear() { throw new NotImplementedException(); }
        public void AssignTo(BrokerWorkingOrders workingOrders, BrokerOrder order) { throw new NotImplementedException(); }
        public bool TryGetWorkingOrder(BrokerWorkingOrders workingOrders, int yyyyMMdd, string seqNo, out BrokerOrder brokerOrder, out BrokerOrderUnmapped unmappedOrder, bool hasSendingOrders) { throw new NotImplementedException(); }
    }
}
