/*
 * Declares the dispatch-only COM event interface that the trading component calls to report logon,
 * query results, order acknowledgements, order status and fills. It also declares managed delegate
 * types whose parameter lists repeat those callbacks one for one. The component reaches each
 * member through IDispatch by its DispId, and every text argument travels as a BSTR. The
 * Rf-prefixed members are a parallel set of the same callbacks. Because of this, changing one
 * signature means checking its counterpart and the delegate that mirrors it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuadeRex
{
    // ==================== COM Interface ====================
    [Guid("47B92F99-405C-4A78-A7FE-AA0E7AC02262")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface _DYTMCOrdEvents
    {
        /// <summary>
        /// OnLogonS is DispId 1. With an IDispatch-only interface, arguments are bound by position
        /// and DispId, not by name. Renaming a parameter is therefore harmless, but reordering,
        /// retyping or renumbering breaks the binding. PreserveSig means no HRESULT is turned into
        /// a managed exception. TLinkStatus is the only numeric logon value; the account list, Casq
        /// and Cast arrive as BSTR text whose layout the component defines.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnLogonS(
            int TLinkStatus,
            [MarshalAs(UnmanagedType.BStr)] string AccList,
            [MarshalAs(UnmanagedType.BStr)] string Casq,
            [MarshalAs(UnmanagedType.BStr)] string Cast);

        /// <summary>
        /// Every query callback in this interface passes the row count as a separate int beside a
        /// single Results string. A handler can therefore check or size its parsing from RowCount
        /// without first scanning the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnReportQuery(
            int RowCount,
            [MarshalAs(UnmanagedType.BStr)] string Results);

        /// <summary>
        /// DispId 3 has the same two-argument shape as DispId 2. Only the DispId tells the two
        /// apart, so swapping their numbers would silently route each result set to the other
        /// handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnDealQuery(
            int RowCount,
            [MarshalAs(UnmanagedType.BStr)] string Results);

        /// <summary>
        /// This is the only query callback with a third argument. WorkID is passed back as text
        /// alongside the results, so a handler can tell which invocation a given result set
        /// answers.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void OnUserDefinsFuncResult(
            int RowCount,
            [MarshalAs(UnmanagedType.BStr)] string Results,
            [MarshalAs(UnmanagedType.BStr)] string WorkID);

        /// <summary>
        /// This order status callback carries 32 BSTR arguments. Prices, quantities, dates and
        /// times all arrive as strings, so any arithmetic needs explicit parsing by the handler.
        /// For example, Work_Qty, Kill_Qty and Deal_Qty must each be converted before they can be
        /// compared with O_Qty. Ts_Code/Ts_Msg and Err_Code/Err_Msg are separate pairs of fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        void OnOrdRptF(
            [MarshalAs(UnmanagedType.BStr)] string Omkt,
            [MarshalAs(UnmanagedType.BStr)] string Mktt,
            [MarshalAs(UnmanagedType.BStr)] string Cmbf,
            [MarshalAs(UnmanagedType.BStr)] string Statusc,
            [MarshalAs(UnmanagedType.BStr)] string Ts_Code,
            [MarshalAs(UnmanagedType.BStr)] string Ts_Msg,
            [MarshalAs(UnmanagedType.BStr)] string Bhno,
            [MarshalAs(UnmanagedType.BStr)] string AcNo,
            [MarshalAs(UnmanagedType.BStr)] string Suba,
            [MarshalAs(UnmanagedType.BStr)] string Symb,
            [MarshalAs(UnmanagedType.BStr)] string Scnam,
            [MarshalAs(UnmanagedType.BStr)] string O_Kind,
            [MarshalAs(UnmanagedType.BStr)] string O_Type,
            [MarshalAs(UnmanagedType.BStr)] string Buys,
            [MarshalAs(UnmanagedType.BStr)] string S_Buys,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc,
            [MarshalAs(UnmanagedType.BStr)] string O_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Work_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Kill_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Order_No,
            [MarshalAs(UnmanagedType.BStr)] string T_Date,
            [MarshalAs(UnmanagedType.BStr)] string O_Date,
            [MarshalAs(UnmanagedType.BStr)] string O_Time,
            [MarshalAs(UnmanagedType.BStr)] string O_Src,
            [MarshalAs(UnmanagedType.BStr)] string O_Lin,
            [MarshalAs(UnmanagedType.BStr)] string A_Prc,
            [MarshalAs(UnmanagedType.BStr)] string Oseq_No,
            [MarshalAs(UnmanagedType.BStr)] string Err_Code,
            [MarshalAs(UnmanagedType.BStr)] string Err_Msg,
            [MarshalAs(UnmanagedType.BStr)] string R_Time,
            [MarshalAs(UnmanagedType.BStr)] string D_Flag);

        /// <summary>
        /// The fill callback orders its fields differently from the status callback. Buys is the
        /// second argument here but the fourteenth in OnOrdRptF. It also carries D_Time instead of
        /// O_Time and has no status, work, kill or error fields. Code shared between the two
        /// handlers cannot rely on argument position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        void OnOrdMatF(
            [MarshalAs(UnmanagedType.BStr)] string Omkt,
            [MarshalAs(UnmanagedType.BStr)] string Buys,
            [MarshalAs(UnmanagedType.BStr)] string Cmbf,
            [MarshalAs(UnmanagedType.BStr)] string Bhno,
            [MarshalAs(UnmanagedType.BStr)] string AcNo,
            [MarshalAs(UnmanagedType.BStr)] string Suba,
            [MarshalAs(UnmanagedType.BStr)] string Symb,
            [MarshalAs(UnmanagedType.BStr)] string Scnam,
            [MarshalAs(UnmanagedType.BStr)] string O_Kind,
            [MarshalAs(UnmanagedType.BStr)] string S_Buys,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc,
            [MarshalAs(UnmanagedType.BStr)] string A_Prc,
            [MarshalAs(UnmanagedType.BStr)] string O_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
            [MarshalAs(UnmanagedType.BStr)] string T_Date,
            [MarshalAs(UnmanagedType.BStr)] string D_Time,
            [MarshalAs(UnmanagedType.BStr)] string Order_No,
            [MarshalAs(UnmanagedType.BStr)] string O_Src,
            [MarshalAs(UnmanagedType.BStr)] string O_Lin,
            [MarshalAs(UnmanagedType.BStr)] string Oseq_No);

        /// <summary>
        /// DispId 7 delivers a plain int ID with a BSTR result. Any matching of ID to an earlier
        /// request is left to the handler; nothing in this interface ties them together.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        void OnOrdResult(
            int ID,
            [MarshalAs(UnmanagedType.BStr)] string result);

        /// <summary>
        /// DispId 8 is the Rf counterpart of OnOrdRptF and has 31 arguments. It adds Exchange and
        /// PriceType, and splits the single order price into O_Prc1 and O_Prc2. It drops Mktt,
        /// Cmbf, O_Type and T_Date. A handler written for OnOrdRptF cannot be reused by position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        void OnRfOrdRptRF(
            [MarshalAs(UnmanagedType.BStr)] string Exchange,
            [MarshalAs(UnmanagedType.BStr)] string Omkt,
            [MarshalAs(UnmanagedType.BStr)] string Statusc,
            [MarshalAs(UnmanagedType.BStr)] string Ts_Code,
            [MarshalAs(UnmanagedType.BStr)] string Ts_Msg,
            [MarshalAs(UnmanagedType.BStr)] string Bhno,
            [MarshalAs(UnmanagedType.BStr)] string AcNo,
            [MarshalAs(UnmanagedType.BStr)] string Suba,
            [MarshalAs(UnmanagedType.BStr)] string Symb,
            [MarshalAs(UnmanagedType.BStr)] string Scnam,
            [MarshalAs(UnmanagedType.BStr)] string O_Kind,
            [MarshalAs(UnmanagedType.BStr)] string Buys,
            [MarshalAs(UnmanagedType.BStr)] string S_Buys,
            [MarshalAs(UnmanagedType.BStr)] string PriceType,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc1,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc2,
            [MarshalAs(UnmanagedType.BStr)] string O_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Work_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Kill_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Order_No,
            [MarshalAs(UnmanagedType.BStr)] string O_Date,
            [MarshalAs(UnmanagedType.BStr)] string O_Time,
            [MarshalAs(UnmanagedType.BStr)] string O_Src,
            [MarshalAs(UnmanagedType.BStr)] string O_Lin,
            [MarshalAs(UnmanagedType.BStr)] string A_Prc,
            [MarshalAs(UnmanagedType.BStr)] string Oseq_No,
            [MarshalAs(UnmanagedType.BStr)] string Err_Code,
            [MarshalAs(UnmanagedType.BStr)] string Err_Msg,
            [MarshalAs(UnmanagedType.BStr)] string R_Time,
            [MarshalAs(UnmanagedType.BStr)] string D_Flag);

        /// <summary>
        /// DispId 9 mirrors OnOrdMatF for the Rf side with 22 arguments. It adds Exchange,
        /// PriceType and two order prices, drops Cmbf, and carries O_Date where the stock fill
        /// carries T_Date. Buys also moves from second to ninth position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        void OnRfOrdMatRF(
            [MarshalAs(UnmanagedType.BStr)] string Exchange,
            [MarshalAs(UnmanagedType.BStr)] string Omkt,
            [MarshalAs(UnmanagedType.BStr)] string Bhno,
            [MarshalAs(UnmanagedType.BStr)] string AcNo,
            [MarshalAs(UnmanagedType.BStr)] string Suba,
            [MarshalAs(UnmanagedType.BStr)] string Symb,
            [MarshalAs(UnmanagedType.BStr)] string Scnam,
            [MarshalAs(UnmanagedType.BStr)] string O_Kind,
            [MarshalAs(UnmanagedType.BStr)] string Buys,
            [MarshalAs(UnmanagedType.BStr)] string S_Buys,
            [MarshalAs(UnmanagedType.BStr)] string PriceType,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc1,
            [MarshalAs(UnmanagedType.BStr)] string O_Prc2,
            [MarshalAs(UnmanagedType.BStr)] string A_Prc,
            [MarshalAs(UnmanagedType.BStr)] string O_Qty,
            [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
            [MarshalAs(UnmanagedType.BStr)] string O_Date,
            [MarshalAs(UnmanagedType.BStr)] string D_Time,
            [MarshalAs(UnmanagedType.BStr)] string Order_No,
            [MarshalAs(UnmanagedType.BStr)] string O_Src,
            [MarshalAs(UnmanagedType.BStr)] string O_Lin,
            [MarshalAs(UnmanagedType.BStr)] string Oseq_No);

        /// <summary>
        /// DispId 10 has the same shape as DispId 7. Only the DispId separates Rf order results
        /// from stock order results.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        void OnRfOrdResult(
            int ID,
            [MarshalAs(UnmanagedType.BStr)] string result);

        /// <summary>
        /// DispId 11 has the same row-count-plus-text shape as DispId 2. The DispId alone decides
        /// which query stream a call belongs to.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        void OnRfReportQuery(
            int RowCount,
            [MarshalAs(UnmanagedType.BStr)] string Results);

        /// <summary>
        /// The last member is DispId 12. Any new callback needs a DispId that the component
        /// actually raises, because unknown numbers are never invoked.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        void OnRfDealQuery(
            int RowCount,
            [MarshalAs(UnmanagedType.BStr)] string Results);
    }

    // ==================== Delegates ====================
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnDealQueryEventHandler(int RowCount, [MarshalAs(UnmanagedType.BStr)] string Results);

    /// <summary>
    /// Each delegate repeats its interface method's parameter list, including the BStr marshaling
    /// attributes. That lets a sink pass its arguments straight through. ComVisible(false) keeps
    /// these delegate types out of what is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnLogonSEventHandler(int TLinkStatus, [MarshalAs(UnmanagedType.BStr)] string AccList, [MarshalAs(UnmanagedType.BStr)] string Casq, [MarshalAs(UnmanagedType.BStr)] string Cast);

    /// <summary>
    /// The argument order matches OnOrdMatF exactly, with Buys second. Forwarding the sink's
    /// arguments in this order keeps every field on its right parameter.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnOrdMatFEventHandler(
        [MarshalAs(UnmanagedType.BStr)] string Omkt,
        [MarshalAs(UnmanagedType.BStr)] string Buys,
        [MarshalAs(UnmanagedType.BStr)] string Cmbf,
        [MarshalAs(UnmanagedType.BStr)] string Bhno,
        [MarshalAs(UnmanagedType.BStr)] string AcNo,
        [MarshalAs(UnmanagedType.BStr)] string Suba,
        [MarshalAs(UnmanagedType.BStr)] string Symb,
        [MarshalAs(UnmanagedType.BStr)] string Scnam,
        [MarshalAs(UnmanagedType.BStr)] string O_Kind,
        [MarshalAs(UnmanagedType.BStr)] string S_Buys,
        [MarshalAs(UnmanagedType.BStr)] string O_Prc,
        [MarshalAs(UnmanagedType.BStr)] string A_Prc,
        [MarshalAs(UnmanagedType.BStr)] string O_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
        [MarshalAs(UnmanagedType.BStr)] string T_Date,
        [MarshalAs(UnmanagedType.BStr)] string D_Time,
        [MarshalAs(UnmanagedType.BStr)] string Order_No,
        [MarshalAs(UnmanagedType.BStr)] string O_Src,
        [MarshalAs(UnmanagedType.BStr)] string O_Lin,
        [MarshalAs(UnmanagedType.BStr)] string Oseq_No);

    /// <summary>
    /// Mirrors OnOrdResult (DispId 7). It is also the same shape as the Rf result delegate below,
    /// so the compiler will not catch a handler attached to the wrong event.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnOrdResultEventHandler(int ID, [MarshalAs(UnmanagedType.BStr)] string result);

    /// <summary>
    /// Mirrors the 32-argument OnOrdRptF signature field for field. Adding, removing or moving a
    /// parameter in either place without the other misaligns every later field when a sink forwards
    /// the call.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnOrdRptFEventHandler(
        [MarshalAs(UnmanagedType.BStr)] string Omkt,
        [MarshalAs(UnmanagedType.BStr)] string Mktt,
        [MarshalAs(UnmanagedType.BStr)] string Cmbf,
        [MarshalAs(UnmanagedType.BStr)] string Statusc,
        [MarshalAs(UnmanagedType.BStr)] string Ts_Code,
        [MarshalAs(UnmanagedType.BStr)] string Ts_Msg,
        [MarshalAs(UnmanagedType.BStr)] string Bhno,
        [MarshalAs(UnmanagedType.BStr)] string AcNo,
        [MarshalAs(UnmanagedType.BStr)] string Suba,
        [MarshalAs(UnmanagedType.BStr)] string Symb,
        [MarshalAs(UnmanagedType.BStr)] string Scnam,
        [MarshalAs(UnmanagedType.BStr)] string O_Kind,
        [MarshalAs(UnmanagedType.BStr)] string O_Type,
        [MarshalAs(UnmanagedType.BStr)] string Buys,
        [MarshalAs(UnmanagedType.BStr)] string S_Buys,
        [MarshalAs(UnmanagedType.BStr)] string O_Prc,
        [MarshalAs(UnmanagedType.BStr)] string O_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Work_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Kill_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Order_No,
        [MarshalAs(UnmanagedType.BStr)] string T_Date,
        [MarshalAs(UnmanagedType.BStr)] string O_Date,
        [MarshalAs(UnmanagedType.BStr)] string O_Time,
        [MarshalAs(UnmanagedType.BStr)] string O_Src,
        [MarshalAs(UnmanagedType.BStr)] string O_Lin,
        [MarshalAs(UnmanagedType.BStr)] string A_Prc,
        [MarshalAs(UnmanagedType.BStr)] string Oseq_No,
        [MarshalAs(UnmanagedType.BStr)] string Err_Code,
        [MarshalAs(UnmanagedType.BStr)] string Err_Msg,
        [MarshalAs(UnmanagedType.BStr)] string R_Time,
        [MarshalAs(UnmanagedType.BStr)] string D_Flag);

    /// <summary>
    /// Shares its signature with the DealQuery and RfDealQuery delegates. Handlers are
    /// interchangeable at compile time even though they serve different result sets.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnReportQueryEventHandler(int RowCount, [MarshalAs(UnmanagedType.BStr)] string Results);

    /// <summary>
    /// Mirrors OnRfDealQuery (DispId 12): a row count plus one BSTR of results.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnRfDealQueryEventHandler(int RowCount, [MarshalAs(UnmanagedType.BStr)] string Results);

    /// <summary>
    /// Mirrors the 22-argument OnRfOrdMatRF signature, with Exchange first and the split
    /// O_Prc1/O_Prc2 prices. It is not positionally compatible with the stock fill delegate above.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnRfOrdMatRFEventHandler(
        [MarshalAs(UnmanagedType.BStr)] string Exchange,
        [MarshalAs(UnmanagedType.BStr)] string Omkt,
        [MarshalAs(UnmanagedType.BStr)] string Bhno,
        [MarshalAs(UnmanagedType.BStr)] string AcNo,
        [MarshalAs(UnmanagedType.BStr)] string Suba,
        [MarshalAs(UnmanagedType.BStr)] string Symb,
        [MarshalAs(UnmanagedType.BStr)] string Scnam,
        [MarshalAs(UnmanagedType.BStr)] string O_Kind,
        [MarshalAs(UnmanagedType.BStr)] string Buys,
        [MarshalAs(UnmanagedType.BStr)] string S_Buys,
        [MarshalAs(UnmanagedType.BStr)] string PriceType,
        [MarshalAs(UnmanagedType.BStr)] string O_Prc1,
        [MarshalAs(UnmanagedType.BStr)] string O_Prc2,
        [MarshalAs(UnmanagedType.BStr)] string A_Prc,
        [MarshalAs(UnmanagedType.BStr)] string O_Qty,
        [MarshalAs(UnmanagedType.BStr)] string Deal_Qty,
        [MarshalAs(UnmanagedType.BStr)] string O_Date,
        [MarshalAs(UnmanagedType.BStr)] string D_Time,
        [MarshalAs(UnmanagedType.BStr)] string Order_No,
        [MarshalAs(UnmanagedType.BStr)] string O_Src,
        [MarshalAs(UnmanagedType.BStr)] string O_Lin,
        [MarshalAs(UnmanagedType.BStr)] string Oseq_No);

    /// <summary>
    /// Mirrors OnRfOrdResult (DispId 10). Its int ID and result text reach the handler unchanged
    /// from the sink.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DYTMCOrdEvents_OnRfOrdResultEventHandler(int ID, [MarshalAs(UnmanagedType.BStr)] string result);
}
