/*
 * Names the two order sides, Buy being 0 and Sell 1.
 */
namespace Fenvivia
{
    public enum OrderSide
    {
        Buy,
        Sell
    }
}
