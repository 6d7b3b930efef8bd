using System.Runtime.InteropServices;

namespace QuadeRex
{
    /// <summary>
    /// Event interface of the order control. It stays without members: SOLRATIXOrdClass (a ComImport
    /// class that declares only the control's methods) and _DYTMCOrdEvents_EventProvider (which
    /// writes add_X/remove_X methods, not event accessors) both implement it, and no member shape
    /// fits both. Events are connected through the connection point instead.
    /// </summary>
    [ComVisible(false)]
    public interface _DYTMCOrdEvents_Event
    {
    }
}
