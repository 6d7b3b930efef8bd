using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class AccTDayOrderKeys {
        public void Clear() { throw new NotImplementedException(); }
        public void AddOrderKey(AccRec accRec, int tday, string seqNo) { throw new NotImplementedException(); }
    }
}
