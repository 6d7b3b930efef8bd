/*
 * Declares the dispatch interface that the COM order object exposes: thirteen members, each bound
 * to a fixed DispId, taking strings marshaled as BSTR and returning an int, a string or nothing.
 * Because the interface is IDispatch-only, every call goes through IDispatch::Invoke with the
 * member's DispId, not through a vtable slot. SOLRATIXOrdClass implements this interface with the
 * same DispIds, and its extern methods reach the native object through it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuadeRex
{
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("AB8B593A-9834-4A7A-B9CE-C580F51E3AFC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	public interface _DYTMCOrd
	{
		/// <summary>
		/// The three connection values are passed as BSTRs and Port as a plain int; the int result
		/// is handed back unchanged.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int SetFutOrdConnection([MarshalAs(UnmanagedType.BStr)] [In] string ID, [MarshalAs(UnmanagedType.BStr)] [In] string Pass, [MarshalAs(UnmanagedType.BStr)] [In] string IP, int Port);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void DoLogout();

		/// <summary>
		/// Two of the members return a string and take their arguments by position: this one with
		/// fifteen and RfSendOrder with thirteen. Reordering or dropping a parameter would shift
		/// every value that follows it.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string SendOrderF([MarshalAs(UnmanagedType.BStr)] [In] string FCode, [MarshalAs(UnmanagedType.BStr)] [In] string CommodityType, [MarshalAs(UnmanagedType.BStr)] [In] string BranchID, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string SubAcNo, [MarshalAs(UnmanagedType.BStr)] [In] string OrdNo, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo, [MarshalAs(UnmanagedType.BStr)] [In] string Pri1, [MarshalAs(UnmanagedType.BStr)] [In] string Qty1, [MarshalAs(UnmanagedType.BStr)] [In] string OffSet, [MarshalAs(UnmanagedType.BStr)] [In] string PriType, [MarshalAs(UnmanagedType.BStr)] [In] string OrdCond, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode2, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo2);

		/// <summary>
		/// ReportQuery and DealQuery both begin with Func, Bhno, AcNo and Suba. ReportQuery then
		/// takes Stus, Kind and Cflg, while DealQuery takes only Kind.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		int ReportQuery([MarshalAs(UnmanagedType.BStr)] [In] string Func, [MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Stus, [MarshalAs(UnmanagedType.BStr)] [In] string Kind, [MarshalAs(UnmanagedType.BStr)] [In] string Cflg);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int DealQuery([MarshalAs(UnmanagedType.BStr)] [In] string Func, [MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Kind);

		/// <summary>
		/// Both arguments are opaque strings passed through unchanged; the int result is returned
		/// as the native side gives it.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int UserDefinsFunc([MarshalAs(UnmanagedType.BStr)] [In] string Params, [MarshalAs(UnmanagedType.BStr)] [In] string WorkID);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetLog(int Enable, [MarshalAs(UnmanagedType.BStr)] [In] string LogPath);

		/// <summary>
		/// Wait is an int, like Enable in SetLog, so callers pass a number rather than a bool.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetWaitOrdResult(int Wait);

		/// <summary>
		/// All thirteen parameters are [In] BSTRs, so this member's result comes only through the
		/// returned string.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(9)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string RfSendOrder([MarshalAs(UnmanagedType.BStr)] [In] string FCode, [MarshalAs(UnmanagedType.BStr)] [In] string OrderMarket, [MarshalAs(UnmanagedType.BStr)] [In] string BranchID, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string SubAcNo, [MarshalAs(UnmanagedType.BStr)] [In] string OrdNo, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo, [MarshalAs(UnmanagedType.BStr)] [In] string PriceType, [MarshalAs(UnmanagedType.BStr)] [In] string Pri1, [MarshalAs(UnmanagedType.BStr)] [In] string Pri2, [MarshalAs(UnmanagedType.BStr)] [In] string Qty, [MarshalAs(UnmanagedType.BStr)] [In] string OffSet);

		/// <summary>
		/// These two queries drop the leading Func argument of ReportQuery and DealQuery and add
		/// Exch at the end, so they are not interchangeable with them.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(10)]
		int RfReportQuery([MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Stus, [MarshalAs(UnmanagedType.BStr)] [In] string Cflg, [MarshalAs(UnmanagedType.BStr)] [In] string Exch);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int RfDealQuery([MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Exch);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(12)]
		void SetSource([MarshalAs(UnmanagedType.BStr)] [In] string ordSource, [MarshalAs(UnmanagedType.BStr)] [In] string flag);

		/// <summary>
		/// The return is marshaled as a VARIANT and reaches managed code as object, so callers must
		/// check or cast its runtime type before use.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object getSelf();
	}
}
