namespace Fenvivia
{
    /// <summary>
    /// Open/close kind of an order: New (Entry) opens, Cover (Exit) leaves it to the broker, Roll closes.
    /// </summary>
    public enum OrderEType
    {
        None = 0,
        New = 1,
        Entry = New,
        Cover = 2,
        Exit = Cover,
        Roll = 3
    }
}
