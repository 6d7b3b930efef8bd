namespace Fenvivia
{
    /// <summary>
    /// How an inventory quantity is given: Net is signed (+ buy, - sell).
    /// </summary>
    public enum InventoryKind
    {
        Net,
        Buy,
        Sell
    }
}
