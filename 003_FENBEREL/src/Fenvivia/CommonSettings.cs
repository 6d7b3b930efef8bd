using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class CommonSettings {
        public static CommonSettings Load(string commonRegKey, string defaultLogPath) { throw new NotImplementedException(); }
        public void Save(string commonRegKey) { throw new NotImplementedException(); }
        public string LogPath { get; set; }
        public double WashPriceRange { get; }
        public bool IsCheckWashPrice { get; }
        public LogDetailLevel LogDetailFlag { get; }
        public bool IsWashByOrderSymbol { get; }
        public bool IsOnlyTradeT { get; }
        public bool IsCheckCloseOrder { get; }
        public bool IsOrderWaitDataFeed { get; }
        public bool OrderReplacing { get; }
        public bool IsDisconnectDeny { get; }
        public bool IsSendAppMsg { get; }
    }
}
