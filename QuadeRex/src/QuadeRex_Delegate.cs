/*
 * Declares three delegate types whose signatures fix how callback arguments cross the COM interop
 * boundary: every string parameter is marshalled as a BSTR and counts pass as plain 32-bit ints.
 */
using System.Runtime.InteropServices;

namespace QuadeRex;

/// <summary>
/// Hidden from COM type export by ComVisible(false); takes thirty-one parameters, all BSTR strings,
/// so even quantity- and price-like fields such as O_Qty or O_Prc1 reach handlers as text to be
/// parsed there.
/// </summary>
[ComVisible(false)]
public delegate void _DYTMCOrdEvents_OnRfOrdRptRFEventHandler([MarshalAs(UnmanagedType.BStr)] string Exchange, [MarshalAs(UnmanagedType.BStr)] string Omkt, [MarshalAs(UnmanagedType.BStr)] string Statusc, [MarshalAs(UnmanagedType.BStr)] string Ts_Code, [MarshalAs(UnmanagedType.BStr)] string Ts_Msg, [MarshalAs(UnmanagedType.BStr)] string Bhno, [MarshalAs(UnmanagedType.BStr)] string AcNo, [MarshalAs(UnmanagedType.BStr)] string Suba, [MarshalAs(UnmanagedType.BStr)] string Symb, [MarshalAs(UnmanagedType.BStr)] string Scnam, [MarshalAs(UnmanagedType.BStr)] string O_Kind, [MarshalAs(UnmanagedType.BStr)] string Buys, [MarshalAs(UnmanagedType.BStr)] string S_Buys, [MarshalAs(UnmanagedType.BStr)] string PriceType, [MarshalAs(UnmanagedType.BStr)] string O_Prc1, [MarshalAs(UnmanagedType.BStr)] string O_Prc2, [MarshalAs(UnmanagedType.BStr)] string O_Qty, [MarshalAs(UnmanagedType.BStr)] string Work_Qty, [MarshalAs(UnmanagedType.BStr)] string Kill_Qty, [MarshalAs(UnmanagedType.BStr)] string Deal_Qty, [MarshalAs(UnmanagedType.BStr)] string Order_No, [MarshalAs(UnmanagedType.BStr)] string O_Date, [MarshalAs(UnmanagedType.BStr)] string O_Time, [MarshalAs(UnmanagedType.BStr)] string O_Src, [MarshalAs(UnmanagedType.BStr)] string O_Lin, [MarshalAs(UnmanagedType.BStr)] string A_Prc, [MarshalAs(UnmanagedType.BStr)] string Oseq_No, [MarshalAs(UnmanagedType.BStr)] string Err_Code, [MarshalAs(UnmanagedType.BStr)] string Err_Msg, [MarshalAs(UnmanagedType.BStr)] string R_Time, [MarshalAs(UnmanagedType.BStr)] string D_Flag);

/// <summary>
/// Pairs an int RowCount with one BSTR Results string, so any splitting of Results into rows is
/// left to the handler.
/// </summary>
[ComVisible(false)]
public delegate void _DYTMCOrdEvents_OnRfReportQueryEventHandler(int RowCount, [MarshalAs(UnmanagedType.BStr)] string Results);

/// <summary>
/// Same shape as the query handler plus a third BSTR, WorkID; ComVisible(false) likewise keeps this
/// type out of COM type export.
/// </summary>
[ComVisible(false)]
public delegate void _DYTMCOrdEvents_OnUserDefinsFuncResultEventHandler(int RowCount, [MarshalAs(UnmanagedType.BStr)] string Results, [MarshalAs(UnmanagedType.BStr)] string WorkID);
