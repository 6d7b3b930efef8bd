using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class TraderAdditionalParamsForm : System.Windows.Forms.Form {
        public void SetLayout(LayoutType layout, bool isOEM) { throw new NotImplementedException(); }
        public bool Execute(ulong parentHWND, IConnectForAccs plugin, TraderAdditionalParams par, string commonRegKey, bool flag) { throw new NotImplementedException(); }
        public TraderAdditionalParams TraderAdditionalParams { get; }
    }
}
