using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    [Flags]
    public enum SymbolMarketFlags { None = 1, StopOrder_LO = 2, StopOrder_MO = 4 }
}
