/*
 * Declares a COM class whose methods are all extern and have no managed body, so every call is
 * handed by the runtime to a native COM object. Creating the class with new starts that object
 * through COM activation under the class's Guid. Its thirteen methods carry the same names and
 * DispIds, 1 through 13, as the _DYTMCOrd dispatch interface, and calls are matched to native
 * members by those numbers. It also implements _DYTMCOrdEvents_Event, which pairs with the event
 * source interface named in its attributes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuadeRex
{
	/// <summary>
	/// The string form of this attribute holds interface names separated by null characters and
	/// ended by two, so the trailing \0\0 closes a list with one entry: _DYTMCOrdEvents, the
	/// interface the COM object raises its events through.
	/// </summary>
	[ComSourceInterfaces("QuadeRex._DYTMCOrdEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("123EF3EE-622E-426A-BE88-C1804D488613")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	public class SOLRATIXOrdClass : _DYTMCOrd, SOLRATIXOrd, _DYTMCOrdEvents_Event
	{
		/// <summary>
		/// The DispId on each method must equal the DispId of the same member in _DYTMCOrd; a
		/// mismatch would send the call to another native member or fail to find one.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern int SetFutOrdConnection([MarshalAs(UnmanagedType.BStr)] [In] string ID, [MarshalAs(UnmanagedType.BStr)] [In] string Pass, [MarshalAs(UnmanagedType.BStr)] [In] string IP, int Port);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2)]
		public virtual extern void DoLogout();

		/// <summary>
		/// The fifteen string arguments are passed by position, so their order here must match the
		/// native member exactly. All are marked [In], so nothing is copied back into them, and the
		/// only output is the returned BSTR, which arrives as a managed string.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string SendOrderF([MarshalAs(UnmanagedType.BStr)] [In] string FCode, [MarshalAs(UnmanagedType.BStr)] [In] string CommodityType, [MarshalAs(UnmanagedType.BStr)] [In] string BranchID, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string SubAcNo, [MarshalAs(UnmanagedType.BStr)] [In] string OrdNo, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo, [MarshalAs(UnmanagedType.BStr)] [In] string Pri1, [MarshalAs(UnmanagedType.BStr)] [In] string Qty1, [MarshalAs(UnmanagedType.BStr)] [In] string OffSet, [MarshalAs(UnmanagedType.BStr)] [In] string PriType, [MarshalAs(UnmanagedType.BStr)] [In] string OrdCond, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode2, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo2);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern int ReportQuery([MarshalAs(UnmanagedType.BStr)] [In] string Func, [MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Stus, [MarshalAs(UnmanagedType.BStr)] [In] string Kind, [MarshalAs(UnmanagedType.BStr)] [In] string Cflg);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(5)]
		public virtual extern int DealQuery([MarshalAs(UnmanagedType.BStr)] [In] string Func, [MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Kind);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(6)]
		public virtual extern int UserDefinsFunc([MarshalAs(UnmanagedType.BStr)] [In] string Params, [MarshalAs(UnmanagedType.BStr)] [In] string WorkID);

		/// <summary>
		/// Enable is passed as a plain int rather than a bool, so the value given reaches the
		/// native side unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(7)]
		public virtual extern void SetLog(int Enable, [MarshalAs(UnmanagedType.BStr)] [In] string LogPath);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(8)]
		public virtual extern void SetWaitOrdResult(int Wait);

		/// <summary>
		/// The argument list differs from SendOrderF: PriceType comes before the prices, a second
		/// price Pri2 is added, Qty takes the place of Qty1, and OrdCond, BSCode2 and FutNo2 are
		/// absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(9)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string RfSendOrder([MarshalAs(UnmanagedType.BStr)] [In] string FCode, [MarshalAs(UnmanagedType.BStr)] [In] string OrderMarket, [MarshalAs(UnmanagedType.BStr)] [In] string BranchID, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string SubAcNo, [MarshalAs(UnmanagedType.BStr)] [In] string OrdNo, [MarshalAs(UnmanagedType.BStr)] [In] string BSCode, [MarshalAs(UnmanagedType.BStr)] [In] string FutNo, [MarshalAs(UnmanagedType.BStr)] [In] string PriceType, [MarshalAs(UnmanagedType.BStr)] [In] string Pri1, [MarshalAs(UnmanagedType.BStr)] [In] string Pri2, [MarshalAs(UnmanagedType.BStr)] [In] string Qty, [MarshalAs(UnmanagedType.BStr)] [In] string OffSet);

		/// <summary>
		/// RfReportQuery and RfDealQuery have no Func argument and take Exch as their last argument
		/// instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(10)]
		public virtual extern int RfReportQuery([MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Stus, [MarshalAs(UnmanagedType.BStr)] [In] string Cflg, [MarshalAs(UnmanagedType.BStr)] [In] string Exch);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(11)]
		public virtual extern int RfDealQuery([MarshalAs(UnmanagedType.BStr)] [In] string Bhno, [MarshalAs(UnmanagedType.BStr)] [In] string AcNo, [MarshalAs(UnmanagedType.BStr)] [In] string Suba, [MarshalAs(UnmanagedType.BStr)] [In] string Exch);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(12)]
		public virtual extern void SetSource([MarshalAs(UnmanagedType.BStr)] [In] string ordSource, [MarshalAs(UnmanagedType.BStr)] [In] string flag);

		/// <summary>
		/// UnmanagedType.Struct on an object return means the native side returns a VARIANT, which
		/// the runtime converts to a managed object whose type depends on the variant's contents.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(13)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object getSelf();
	}
}
