using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class CheckOrdersDlg {
        public void ExcuteShowMessage(string msg) { throw new NotImplementedException(); }
        public bool ExcuteCloseOrder(string account, string action, string kind, int qty) { throw new NotImplementedException(); }
    }
}
