using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public interface IConnectForAccs {
        bool IsConnected { get; }
        void Connect();
        void Disconnect();
    }
}
