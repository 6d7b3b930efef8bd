/*
 * Names three layouts; TraderAdditionalParamsForm.SetLayout takes one and changes nothing.
 */
namespace Fenvivia
{
    public enum LayoutType
    {
        Normal,
        OEM_FSA,
        YFLayout
    }
}
