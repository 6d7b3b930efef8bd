using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public enum OrderPType { Limit, MKT, Market, Stop, StopLimit, SL_Limit, LimitPrice, MarketPrice, StopOrder }
}
