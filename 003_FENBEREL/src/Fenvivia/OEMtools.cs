using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class OEMtools {
        public OEMtools(BrokerConnection connection, string oemKey, string regRoot) { }
        public void sentOEMInfo(AccRecs accRecs) { throw new NotImplementedException(); }
    }
}
