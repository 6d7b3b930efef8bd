namespace Fenvivia
{
    /// <summary>
    /// Log detail, compared by order (BaseImplFENBEREL logs extra detail at Detail and Debug).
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
