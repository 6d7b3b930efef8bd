using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    [Flags]
    public enum MessageLevel { Message = 1, CONNECT = 2, Error = 4, ErrorMessage = 8, WarningMessage = 16, OriginMessage = 32, StateFireMessage = 64, BrokerNotifyMessage = 128, BrokerNotifyWarnMessage = 256, BrokerNotifyErrorMessage = 512, BrokerNotifyStateMessage = 1024, BrokerNotifyFireMessage = 2048 }
}
