using System;

namespace Fenvivia
{
    /// <summary>
    /// Flag set: WarningMessage and StateFireMessage carry the OriginMessage bit, and the BrokerNotify*
    /// levels carry the BrokerNotifyMessage bit, so BaseImplFENBEREL.WriteLogMsg tests the bit first and
    /// then tells them apart by the whole value.
    /// </summary>
    [Flags]
    public enum MessageLevel
    {
        Message = 0x1,
        CONNECT = 0x2,
        Error = 0x4,
        ErrorMessage = 0x8,
        OriginMessage = 0x100,
        WarningMessage = OriginMessage | 0x10,
        StateFireMessage = OriginMessage | 0x20,
        BrokerNotifyMessage = 0x1000,
        BrokerNotifyWarnMessage = BrokerNotifyMessage | 0x10,
        BrokerNotifyErrorMessage = BrokerNotifyMessage | 0x20,
        BrokerNotifyStateMessage = BrokerNotifyMessage | 0x40,
        BrokerNotifyFireMessage = BrokerNotifyMessage | 0x80
    }
}
