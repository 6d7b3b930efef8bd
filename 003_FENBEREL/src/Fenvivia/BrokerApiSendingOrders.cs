using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerApiSendingOrders<TKey, TOrder> {
        public bool IsEmpty { get; }
        public void Clear() { throw new NotImplementedException(); }
        public void AddBrokerOrder(TKey key, TOrder order) { throw new NotImplementedException(); }
        public TOrder TryGetBrokerOrderAndRemove(TKey key) { throw new NotImplementedException(); }
    }
}
