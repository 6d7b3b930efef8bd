using System;
using System.Collections;
using System.Collections.Generic;

namespace QuadeRex
{
    public class _DYTMCOrdEvents_SinkHelper : QuadeRex._DYTMCOrdEvents {
        public int m_dwCookie;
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
        public _DYTMCOrdEvents_SinkHelper() { }
        public void OnLogonS(int TLinkStatus, string AccList, string Casq, string Cast) { throw new NotImplementedException(); }
        public void OnReportQuery(int RowCount, string Results) { throw new NotImplementedException(); }
        public void OnDealQuery(int RowCount, string Results) { throw new NotImplementedException(); }
        public void OnUserDefinsFuncResult(int RowCount, string Results, string WorkID) { throw new NotImplementedException(); }
        public void OnOrdRptF(string Omkt, string Mktt, string Cmbf, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string O_Type, string Buys, string S_Buys, string O_Prc, string O_Qty, string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string T_Date, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag) { throw new NotImplementedException(); }
        public void OnOrdMatF(string Omkt, string Buys, string Cmbf, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string S_Buys, string O_Prc, string A_Prc, string O_Qty, string Deal_Qty, string T_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No) { throw new NotImplementedException(); }
        public void OnOrdResult(int ID, string result) { throw new NotImplementedException(); }
        public void OnRfOrdRptRF(string Exchange, string Omkt, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string O_Qty, string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag) { throw new NotImplementedException(); }
        public void OnRfOrdMatRF(string Exchange, string Omkt, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string A_Prc, string O_Qty, string Deal_Qty, string O_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No) { throw new NotImplementedException(); }
        public void OnRfOrdResult(int ID, string result) { throw new NotImplementedException(); }
        public void OnRfReportQuery(int RowCount, string Results) { throw new NotImplementedException(); }
        public void OnRfDealQuery(int RowCount, string Results) { throw new NotImplementedException(); }
    }
}
