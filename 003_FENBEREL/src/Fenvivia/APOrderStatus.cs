namespace Fenvivia
{
    /// <summary>
    /// BaseImplFENBEREL compares with 7 for a partly filled order.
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
