namespace Fenvivia
{
    /// <summary>
    /// Summary: the reported quantity and amount are the order's totals so far; Each: they are one fill.
    /// </summary>
    public enum MatchRptType
    {
        Summary,
        Each
    }
}
