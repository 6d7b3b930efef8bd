namespace Fenvivia
{
    /// <summary>
    /// Bit 32 marks the orders of the wash machine: WashOut is held here unsent until its price is touched,
    /// WashOutPending is the order the wash machine sent once it was (BaseImplFENBEREL tests the WashOut bit
    /// and compares with WashOutPending).
    /// </summary>
    public enum APOrderType
    {
        Normal = 0,
        WashOut = 32,
        WashOutPending = 33
    }
}
