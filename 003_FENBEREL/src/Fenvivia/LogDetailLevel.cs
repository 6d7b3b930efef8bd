namespace Fenvivia
{
    /// <summary>
    /// Log detail, compared by value (BaseImplFENBEREL logs extra detail at 3 and 4).
    /// </summary>
    public enum LogDetailLevel
    {
        None = 0,
        ExceptionMessage = 1,
        Normal = 2,
        Detail = 3,
        Debug = 4
    }
}
