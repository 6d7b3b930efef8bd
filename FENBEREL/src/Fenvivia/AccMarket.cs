using System;

namespace Fenvivia
{
    /// <summary>
    /// Markets an account may trade. Before OnLogonS replaces it, AccRec.AccMarket holds the broker
    /// control's own flags (0x1 local stock, 0x2 futures, 0x4 foreign stock) cast to this type.
    /// </summary>
    [Flags]
    public enum AccMarket
    {
        None = 0,
        TwStk = 0x10,
        TwFut = 0x20,
        FrFut = 0x40,
        FrStk = 0x80
    }
}
