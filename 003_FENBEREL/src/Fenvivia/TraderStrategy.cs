using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class TraderStrategy {
        public bool IsSMSOrderSend { get; }
        public bool IsSMSOrderRpt { get; }
        public bool IsMSNOrderSend { get; }
        public bool IsMSNOrderRpt { get; }
    }
}
