using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerOrderUnmapped {
        public string OrderNo { get; set; }
        public string AmendOrderKey { get; set; }
        public int CanceledQuantity { get; set; }
        public void SetMatchSummary(string dealQty, string avgPrice) { throw new NotImplementedException(); }
        public void SetResult(string code, string message, BrokerResultType resultType) { throw new NotImplementedException(); }
    }
}
