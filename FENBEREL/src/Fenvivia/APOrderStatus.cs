namespace Fenvivia
{
    /// <summary>
    /// State of an AP order; BaseImplFENBEREL tells a partly filled order by PartiallyFilled.
    /// </summary>
    public enum APOrderStatus
    {
        None = 0,
        Sending = 1,
        Rejected = 2,
        Submitted = 3,
        PendingCancel = 4,
        Canceled = 5,
        Filled = 6,
        PartiallyFilled = 7
    }
}
