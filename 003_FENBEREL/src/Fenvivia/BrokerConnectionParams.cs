using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerConnectionParams : System.Collections.Generic.List<Fenvivia.BrokerConnectionParam> {
        public static BrokerConnectionParams Load(string commonRegKey) { throw new NotImplementedException(); }
        public void Save(string commonRegKey) { throw new NotImplementedException(); }
    }
}
