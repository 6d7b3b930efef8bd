using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class AccRec {
        public AccMarket AccMarket { get; set; }
        public BrokerConnection BrokerConnection { get; set; }
        public object OrderCreaters { get; set; }
        public string BrokerNo { get; }
        public string AccNo { get; }
        public string SubNo { get; }
        public string AccKey { get; }
        public static AccRec TryGetAccRec(string brokerNo, string accNo, string subNo) { throw new NotImplementedException(); }
        public static AccRec FetchAccRec(string persistent) { throw new NotImplementedException(); }
        public BrokerOrder TryGetBrokerOrder(int tday, string seqNo) { throw new NotImplementedException(); }
    }
}
