using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerSymbol {
        public BrokerSymbol(string symbolKeyOrName) { }
        public BrokerSymbolKind Kind1 { get; }
        public bool HasLeg2 { get; }
        public string SymbolID { get; }
        public int DeliveryYYYYMM1 { get; }
        public double StrikePrice1 { get; }
        public string SymbolKey { get; }
    }
}
