using System.Runtime.InteropServices;

namespace QuadeRex
{
    /// <summary>
    /// Coclass interface of the order control: the default interface _DYTMCOrd (same IID) together
    /// with the control's events, so that new SOLRATIXOrd() makes a SOLRATIXOrdClass.
    /// </summary>
    [ComImport]
    [Guid("AB8B593A-9834-4A7A-B9CE-C580F51E3AFC")]
    [CoClass(typeof(SOLRATIXOrdClass))]
    public interface SOLRATIXOrd : _DYTMCOrd, _DYTMCOrdEvents_Event
    {
    }
}
