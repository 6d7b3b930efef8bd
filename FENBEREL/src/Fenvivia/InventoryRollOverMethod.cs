/*
 * Names the five inventory roll-over methods, numbered 0 to 4.
 */
namespace Fenvivia
{
    public enum InventoryRollOverMethod
    {
        Close,
        Offset,
        Roll,
        SdstClose,
        SdstOffset
    }
}
