using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class AccRecs : System.Collections.IEnumerable {
        public void SetPersistentString(string s, object arg) { throw new NotImplementedException(); }
        public void GetAccRec(ref AccRec accRec) { throw new NotImplementedException(); }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
    }
}
