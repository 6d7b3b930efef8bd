/*
 * Receives the order control's events as COM calls and passes each event's arguments, unchanged
 * and in the same order, to the delegate stored for it. Each of the twelve handlers reads its own
 * public delegate field and does nothing when that field is null. The provider sets the fields and
 * the cookie, and no method here changes them.
 */
using System.Runtime.InteropServices;

namespace QuadeRex
{
    /// <summary>
    /// Event sink that _DYTMCOrdEvents_EventProvider advises on the control's connection point: one
    /// helper per subscription, forwarding each event to the delegate set for it (the others stay
    /// null and their events are dropped). m_dwCookie keeps what Advise returned, for Unadvise.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DYTMCOrdEvents_SinkHelper : _DYTMCOrdEvents
    {
        /// <summary>
        /// Holds 0 from construction until the provider stores the Advise cookie here.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Public so the provider can assign the handler directly after creating the helper.
        /// </summary>
        public _DYTMCOrdEvents_OnLogonSEventHandler m_OnLogonSDelegate;
        public _DYTMCOrdEvents_OnReportQueryEventHandler m_OnReportQueryDelegate;
        public _DYTMCOrdEvents_OnDealQueryEventHandler m_OnDealQueryDelegate;
        public _DYTMCOrdEvents_OnUserDefinsFuncResultEventHandler m_OnUserDefinsFuncResultDelegate;
        public _DYTMCOrdEvents_OnOrdRptFEventHandler m_OnOrdRptFDelegate;
        public _DYTMCOrdEvents_OnOrdMatFEventHandler m_OnOrdMatFDelegate;
        public _DYTMCOrdEvents_OnOrdResultEventHandler m_OnOrdResultDelegate;
        public _DYTMCOrdEvents_OnRfOrdRptRFEventHandler m_OnRfOrdRptRFDelegate;
        public _DYTMCOrdEvents_OnRfOrdMatRFEventHandler m_OnRfOrdMatRFDelegate;
        public _DYTMCOrdEvents_OnRfOrdResultEventHandler m_OnRfOrdResultDelegate;
        public _DYTMCOrdEvents_OnRfReportQueryEventHandler m_OnRfReportQueryDelegate;
        public _DYTMCOrdEvents_OnRfDealQueryEventHandler m_OnRfDealQueryDelegate;

        /// <summary>
        /// Leaves every delegate null and the cookie 0, so a new helper drops all events until a
        /// delegate is set.
        /// </summary>
        public _DYTMCOrdEvents_SinkHelper()
        {
        }

        /// <summary>
        /// Logon result: the link status number, the account list and two further strings, all
        /// passed on unparsed.
        /// </summary>
        public void OnLogonS(int TLinkStatus, string AccList, string Casq, string Cast)
        {
            if (m_OnLogonSDelegate != null)
                m_OnLogonSDelegate(TLinkStatus, AccList, Casq, Cast);
        }

        /// <summary>
        /// A query reply gives a row count and all rows in one Results string; this helper neither
        /// checks the count nor splits the string.
        /// </summary>
        public void OnReportQuery(int RowCount, string Results)
        {
            if (m_OnReportQueryDelegate != null)
                m_OnReportQueryDelegate(RowCount, Results);
        }

        public void OnDealQuery(int RowCount, string Results)
        {
            if (m_OnDealQueryDelegate != null)
                m_OnDealQueryDelegate(RowCount, Results);
        }

        /// <summary>
        /// WorkID is passed on unchanged beside the rows.
        /// </summary>
        public void OnUserDefinsFuncResult(int RowCount, string Results, string WorkID)
        {
            if (m_OnUserDefinsFuncResultDelegate != null)
                m_OnUserDefinsFuncResultDelegate(RowCount, Results, WorkID);
        }

        /// <summary>
        /// Order report of the non-Rf kind: every field, quantities and prices included, arrives as
        /// a string, and none is converted here.
        /// </summary>
        public void OnOrdRptF(string Omkt, string Mktt, string Cmbf, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string O_Type, string Buys, string S_Buys, string O_Prc, string O_Qty, string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string T_Date, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag)
        {
            if (m_OnOrdRptFDelegate != null)
                m_OnOrdRptFDelegate(Omkt, Mktt, Cmbf, Statusc, Ts_Code, Ts_Msg, Bhno, AcNo, Suba, Symb, Scnam, O_Kind, O_Type, Buys, S_Buys, O_Prc, O_Qty, Work_Qty, Kill_Qty, Deal_Qty, Order_No, T_Date, O_Date, O_Time, O_Src, O_Lin, A_Prc, Oseq_No, Err_Code, Err_Msg, R_Time, D_Flag);
        }

        /// <summary>
        /// Fill report of the non-Rf kind: one order price O_Prc and the fill price A_Prc, both as
        /// strings.
        /// </summary>
        public void OnOrdMatF(string Omkt, string Buys, string Cmbf, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string S_Buys, string O_Prc, string A_Prc, string O_Qty, string Deal_Qty, string T_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No)
        {
            if (m_OnOrdMatFDelegate != null)
                m_OnOrdMatFDelegate(Omkt, Buys, Cmbf, Bhno, AcNo, Suba, Symb, Scnam, O_Kind, S_Buys, O_Prc, A_Prc, O_Qty, Deal_Qty, T_Date, D_Time, Order_No, O_Src, O_Lin, Oseq_No);
        }

        /// <summary>
        /// The int ID and the result text are passed on together.
        /// </summary>
        public void OnOrdResult(int ID, string result)
        {
            if (m_OnOrdResultDelegate != null)
                m_OnOrdResultDelegate(ID, result);
        }

        /// <summary>
        /// Differs from OnOrdRptF in its fields: it starts with Exchange and has PriceType and two
        /// order prices (O_Prc1, O_Prc2) in place of O_Prc. It has no Mktt, Cmbf, O_Type or T_Date.
        /// </summary>
        public void OnRfOrdRptRF(string Exchange, string Omkt, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string O_Qty, string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag)
        {
            if (m_OnRfOrdRptRFDelegate != null)
                m_OnRfOrdRptRFDelegate(Exchange, Omkt, Statusc, Ts_Code, Ts_Msg, Bhno, AcNo, Suba, Symb, Scnam, O_Kind, Buys, S_Buys, PriceType, O_Prc1, O_Prc2, O_Qty, Work_Qty, Kill_Qty, Deal_Qty, Order_No, O_Date, O_Time, O_Src, O_Lin, A_Prc, Oseq_No, Err_Code, Err_Msg, R_Time, D_Flag);
        }

        /// <summary>
        /// Compared with OnOrdMatF, this adds Exchange, PriceType and both order prices, drops
        /// Cmbf, has O_Date where T_Date was, and moves Buys to after O_Kind.
        /// </summary>
        public void OnRfOrdMatRF(string Exchange, string Omkt, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string A_Prc, string O_Qty, string Deal_Qty, string O_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No)
        {
            if (m_OnRfOrdMatRFDelegate != null)
                m_OnRfOrdMatRFDelegate(Exchange, Omkt, Bhno, AcNo, Suba, Symb, Scnam, O_Kind, Buys, S_Buys, PriceType, O_Prc1, O_Prc2, A_Prc, O_Qty, Deal_Qty, O_Date, D_Time, Order_No, O_Src, O_Lin, Oseq_No);
        }

        /// <summary>
        /// Same shape as OnOrdResult but on its own delegate, so the two kinds of result can go to
        /// different handlers.
        /// </summary>
        public void OnRfOrdResult(int ID, string result)
        {
            if (m_OnRfOrdResultDelegate != null)
                m_OnRfOrdResultDelegate(ID, result);
        }

        /// <summary>
        /// The Rf queries keep their own delegates, apart from OnReportQuery and OnDealQuery, with
        /// the same row count and Results string.
        /// </summary>
        public void OnRfReportQuery(int RowCount, string Results)
        {
            if (m_OnRfReportQueryDelegate != null)
                m_OnRfReportQueryDelegate(RowCount, Results);
        }

        public void OnRfDealQuery(int RowCount, string Results)
        {
            if (m_OnRfDealQueryDelegate != null)
                m_OnRfDealQueryDelegate(RowCount, Results);
        }
    }
}
