using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class TraderAdditionalParams {
        public string BranchID { get; set; }
        public string AcNo { get; set; }
        public string SubAcNo { get; set; }
        public string StrategyName { get; set; }
    }
}
