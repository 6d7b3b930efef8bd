using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public struct SNewOrder {
        public OrderEType EType_;
        public int FromEntryAPOrderID_;
        public bool WashOrderFlag;
        public OrderPType PType_;
        public double Price_;
        public double StopLimitPrice_;
        public int Quantity_;
        public OrderSide Side_;
        public string APSymbolID_;
    }
}
