using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class SymbolMarket {
        public bool HasAccMarket(AccMarket accMarket) { throw new NotImplementedException(); }
        public SymbolMarketFlags Flags { get; }
    }
}
