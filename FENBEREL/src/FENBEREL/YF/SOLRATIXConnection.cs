/*
 * Connects the trading platform to the broker's order control. It logs in and turns the returned
 * account list into account records. It sends and cancels orders and answers order, fill and
 * position queries for local and foreign futures. Each send or cancel with a positive control work
 * ID waits in SendingOrders_ until the matching OnOrdResult or OnRfOrdResult arrives, while
 * reports and fills are matched by trade date and sequence number through UnmappedOrders_ and
 * WorkingOrders_. Each query raises a pending-request count that its result event lowers. Foreign
 * futures prices are rebuilt from a per-symbol denominator and Jump table loaded from XML at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Almedor.PELRATOR.TW;
using Microsoft.Win32;

namespace FENBEREL.YF
{
    internal partial class SOLRATIXConnection : Fenvivia.BrokerConnection, QuadeRex._DYTMCOrdEvents
    {
        /// <summary>
        /// Wrapper around the order control, created with this connection passed in; every call
        /// goes through its ocx member, and it is set to null once disposed.
        /// </summary>
        private AxYFOrd AxSOLRATIXOrd_;
        private Fenvivia.OEMtools oemtool;
        /// <summary>
        /// Holds reports that arrive before they can be matched to a sent order; it is emptied
        /// whenever all pending sends finish, on either clear and on reconnect.
        /// </summary>
        private Fenvivia.BrokerApiUnmappedOrders UnmappedOrders_ = new Fenvivia.BrokerApiUnmappedOrders();
        /// <summary>
        /// Orders still waiting for their asynchronous send or cancel result, keyed by the
        /// control's work ID.
        /// </summary>
        private Fenvivia.BrokerApiSendingOrders<int, SOLRATIXOrder> SendingOrders_ = new Fenvivia.BrokerApiSendingOrders<int, SOLRATIXOrder>();

        /// <summary>
        /// Picks a log folder, configures the control, creates the invoke control's handle and
        /// loads the foreign price table; the steps after the try block run even when log setup
        /// throws.
        /// </summary>
        public SOLRATIXConnection(Fenvivia.BrokerConnectionParam param, Fenvivia.BaseTradingCenter tradingCenter) : base(param, tradingCenter)
        {
            this.AxSOLRATIXOrd_ = new AxYFOrd(this);

            try
            {
                string logPath = string.Empty;
                // Without a trading center the log folder comes from the current user's registry;
                // a missing key throws inside the try and is only logged, and oemtool is then
                // never assigned.
                if (tradingCenter == null)
                {
                    string filePath = Registry.CurrentUser.OpenSubKey("SOFTWARE").OpenSubKey("TS Support").OpenSubKey("Obbera MultiCharts").GetValue("RootDirectory").ToString();
                    logPath = Path.Combine(filePath, "Log\\YTMCORD");
                    this.AxSOLRATIXOrd_.ocx.SetLog(1, logPath);
                }
                else
                {
                    logPath = Path.Combine(tradingCenter.CommonSettings.LogPath, "YTMCORD");
                    // Only this branch creates the log folder before handing it to SetLog.
                    if (!Directory.Exists(logPath))
                    {
                        Directory.CreateDirectory(logPath);
                    }
                    this.AxSOLRATIXOrd_.ocx.SetLog(1, logPath);
                }

                this.oemtool = new Fenvivia.OEMtools(this, "YOUR_OEM_KEY", @"TS Support\Obbera MultiCharts\DataFeeds\FENVIVIA\");
            }

            catch (Exception Ex)
            {
                WriteLogMsg(Fenvivia.MessageLevel.CONNECT, "API Log路徑Exception：" + Ex.Message);
            }

            this.AxSOLRATIXOrd_.ocx.SetWaitOrdResult(0);
            this.AxSOLRATIXOrd_.ocx.SetSource("A", "YOUR_SOURCE_ID");
            // Forces the handle to exist now, on the constructing thread, so BeginInvoke in
            // OnLogonS can queue control events onto that thread.
            invokerControl.CreateControl();
            LoadRfProductDenAndJump();
        }

        /// <summary>
        /// Logging is switched off before the control is disposed; the null check sends any later
        /// call straight to the base.
        /// </summary>
        public override void Dispose()
        {
            if (this.AxSOLRATIXOrd_ != null)
            {
                this.AxSOLRATIXOrd_.ocx.SetLog(0, "");
                this.AxSOLRATIXOrd_.Dispose();
                this.AxSOLRATIXOrd_ = null;
                this.invokerControl.Dispose();
            }
            base.Dispose();
        }

        private bool OcxConnectToBroker()
        {
            String host;
            int port;

            // A negative return from SetFutOrdConnection means the request failed at once; any
            // other value only means login is under way, and its outcome arrives in OnLogonS.
            this.Host2IpPort(out host, out port);
            int retCode = this.AxSOLRATIXOrd_.ocx.SetFutOrdConnection(this.ConnectionParam.UserID, this.ConnectionParam.PassWD, host, port);

            return retCode >= 0;
        }

        public override bool ConnectToBroker(string apiLogPath)
        {
            base.ConnectToBroker(apiLogPath);
            return this.OcxConnectToBroker();
        }

        public override bool DisconnectToBroker()
        {
            // Returns false without logging out while any send or cancel still waits for its
            // result in SendingOrders_.
            if (!SendingOrders_.IsEmpty)
                return false;
            this.AxSOLRATIXOrd_.ocx.DoLogout();
            return base.DisconnectToBroker();
        }

        /// <summary>
        /// Sends one position query for each futures market the account holds, so an account with
        /// both local and foreign futures raises the pending count by two. The second argument is a
        /// tag, a colon and the account's string form. It comes back as WorkID in
        /// OnUserDefinsFuncResult, which chooses the parser by the tag and rebuilds the account
        /// from the rest.
        /// </summary>
        protected override void QueryInventory(Fenvivia.AccRec accRec)
        {
            Fenvivia.AccMarket queryMarket = MarketLoader.TwFutAccMarket.AccMarket;

            if ((accRec.AccMarket & queryMarket) == queryMarket)
            {
                // The pending count rises only when the call returns lsQuerySending; any other
                // return leaves it unchanged.
                if ((int)ELinkStatus.lsQuerySending == this.AxSOLRATIXOrd_.ocx.UserDefinsFunc(string.Format("Func=FA009|Bhno={0}|Acno={1}|Suba={2}|Kind=A|FC=N", accRec.BrokerNo, accRec.AccNo, accRec.SubNo), "查庫存:" + accRec.ToString()))
                {
                    AdjQueryingRequestsCount(1);
                }
            }

            queryMarket = MarketLoader.FrFutAccMarket.AccMarket;

            if ((accRec.AccMarket & queryMarket) == queryMarket)
            {
                if ((int)ELinkStatus.lsQuerySending == this.AxSOLRATIXOrd_.ocx.UserDefinsFunc(string.Format("Func=RA004|Bhno={0}|Acno={1}|Suba={2}", accRec.BrokerNo, accRec.AccNo, accRec.SubNo), "查外期庫存:" + accRec.ToString()))
                {
                    AdjQueryingRequestsCount(1);
                }
            }
        }

        /// <summary>
        /// Same pattern as QueryInventory, but for today's orders; results arrive in OnReportQuery
        /// and OnRfReportQuery, which each lower the count by one.
        /// </summary>
        protected override void QueryOrders(Fenvivia.AccRec accRec)
        {
            //內期查詢這天的委託狀態
            Fenvivia.AccMarket queryMarket = MarketLoader.TwFutAccMarket.AccMarket;

            if ((accRec.AccMarket & queryMarket) == queryMarket)
            {
                if ((int)ELinkStatus.lsQuerySending == this.AxSOLRATIXOrd_.ocx.ReportQuery("F", accRec.BrokerNo, accRec.AccNo, accRec.SubNo, "0", "*", "1"))
                {
                    AdjQueryingRequestsCount(1);
                }
            }

            queryMarket = MarketLoader.FrFutAccMarket.AccMarket;

            if ((accRec.AccMarket & queryMarket) == queryMarket)
            {
                if ((int)ELinkStatus.lsQuerySending == this.AxSOLRATIXOrd_.ocx.RfReportQuery(accRec.BrokerNo, accRec.AccNo, accRec.SubNo, "0", "1", "*"))
                {
                    AdjQueryingRequestsCount(1);
                }
            }
        }


        /// <summary>
        /// Both clear overrides drop every pending send and unmapped report, whichever market the
        /// clear is for.
        /// </summary>
        protected override void ClearOrders()
        {
            base.ClearOrders();
            this.SendingOrders_.Clear();
            this.UnmappedOrders_.Clear();
        }

        protected override void ClearForeignOrders()
        {
            base.ClearForeignOrders();
            this.SendingOrders_.Clear();
            this.UnmappedOrders_.Clear();
        }

        /// <summary>
        /// Logs out and discards pending sends, unmapped reports and recorded order keys before
        /// logging in again, so results from the old session find nothing to match; the new login's
        /// outcome again arrives in OnLogonS.
        /// </summary>
        protected override void Reconnect()
        {
            SetConnectionState(Fenvivia.BrokerConnectionState.Connecting, "Reconnecting...");
            this.AxSOLRATIXOrd_.ocx.DoLogout();
            this.SendingOrders_.Clear();
            this.UnmappedOrders_.Clear();

            this.AccTDayOrderKeys_.Clear();

            this.OcxConnectToBroker();
        }

        /// <summary>
        /// Returns true only when the order is a SOLRATIXOrder, its immediate result parses, and its
        /// ResultCode is 0.
        /// </summary>
        protected override bool SendNewBrokerOrder(Fenvivia.BrokerOrder order, out string sendResult)
        {
            SOLRATIXOrder newOrder = order as SOLRATIXOrder;

            if (newOrder == null)
            {
                sendResult = order.SetUnknowBrokerOrder("SOLRATIX");
                return false;
            }

            sendResult = newOrder.SendNewOrder(this.AxSOLRATIXOrd_);
            if (!newOrder.ParseResult(sendResult, Fenvivia.BrokerResultType.SendingNew))
                return false;

            if (newOrder.ResultCode != 0)
                return false;

            // Only a positive work ID is tracked; otherwise the call still returns true, but no
            // later result event can find the order and it never holds back SendingOrdersFinished.
            if (newOrder.AxWorkID > 0)
            {
                {
                    SendingOrders_.AddBrokerOrder(newOrder.AxWorkID, newOrder);
                }
            }
            return true;
        }

        protected override void SendCancelOrder(Fenvivia.BrokerOrder order)
        {
            SOLRATIXOrder cancelOrder = order as SOLRATIXOrder;

            if (cancelOrder == null)
                return;

            {
                // Any entry under the old work ID is removed first, so the order is never listed
                // twice; after the cancel result is parsed it is added back under its current
                // AxWorkID, only if that is positive and the order is still working.
                this.SendingOrders_.TryGetBrokerOrderAndRemove(cancelOrder.AxWorkID);
                cancelOrder.ParseResult(cancelOrder.SendCancel(this.AxSOLRATIXOrd_), Fenvivia.BrokerResultType.SendingCancel);
                if (cancelOrder.AxWorkID > 0 && cancelOrder.IsWorkingOrder)
                    SendingOrders_.AddBrokerOrder(cancelOrder.AxWorkID, cancelOrder);
            }
        }

        protected override void SendingOrdersFinished()
        {
            // Unmapped reports are dropped before the base runs, once nothing is left waiting in
            // SendingOrders_.
            this.UnmappedOrders_.Clear();
            base.SendingOrdersFinished();
        }

        void QuadeRex._DYTMCOrdEvents.OnLogonS(int TLinkStatus, string AccList, string Casq, string Cast)
        {
            // Control events are queued onto the invoke control's thread, so account setup and
            // state changes run there and not on the calling thread.
            invokerControl.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    // A null account list becomes empty so parsing and the failure message still
                    // work.
                    if (AccList == null)
                    {
                        AccList = string.Empty;
                    }

                    if (TLinkStatus == (int)ELinkStatus.lsLogonOK)
                    {
                        #region ELinkStatus.lsLogonOK

                        Fenvivia.AccRecs accRecs = new Fenvivia.AccRecs();

                        accRecs.SetPersistentString(AccList, null);
                        foreach (Fenvivia.AccRec accRec in accRecs)
                        {
                            // AccMarket first holds the control's market flags and is then
                            // replaced: 0x1 adds local stock, 0x2 adds both local and foreign
                            // futures, and 0x4 adds foreign stock. Each stock market is added only
                            // when MarketLoader has it, so flags 3 give local stock plus both
                            // futures markets when local stock is loaded.
                            int currAccFlag = (int)accRec.AccMarket;
                            Fenvivia.AccMarket market = Fenvivia.AccMarket.None;

                            if ((currAccFlag & 0x1) == 0x1 && MarketLoader.TwStkAccMarket != null)
                            {
                                market |= MarketLoader.TwStkAccMarket.AccMarket;
                            }
                            if ((currAccFlag & 0x2) == 0x2)
                            {
                                market |= (MarketLoader.TwFutAccMarket.AccMarket | MarketLoader.FrFutAccMarket.AccMarket);
                            }
                            if ((currAccFlag & 0x4) == 0x4 && MarketLoader.FrStkAccMarket != null)
                            {
                                market |= MarketLoader.FrStkAccMarket.AccMarket;
                            }

                            accRec.AccMarket = market;
                            accRec.BrokerConnection = this;
                            // Creators are built from the final market set, so an account gets
                            // them only for markets it was mapped to.
                            accRec.OrderCreaters = SOLRATIXOrderCreaters.Creaters.CreateAccCreaters(market);
                        }

                        this.SetAccReady(accRecs);
                        this.oemtool.sentOEMInfo(accRecs);

                        #endregion
                    }
                    else
                    {
                        Fenvivia.BrokerConnectionState connState = Fenvivia.BrokerConnectionState.Disconnected;

                        // lsLinkFail and lsLinkBroken become BrokerDisconnected; every other
                        // non-ready status becomes Disconnected, and the message carries the
                        // status name and whatever AccList holds.
                        switch ((ELinkStatus)TLinkStatus)
                        {
                            case ELinkStatus.lsLinkFail:
                            case ELinkStatus.lsLinkBroken:
                                connState = Fenvivia.BrokerConnectionState.BrokerDisconnected;
                                break;
                            default:
                                connState = Fenvivia.BrokerConnectionState.Disconnected;
                                break;
                        }

                        SetConnectionState(connState, string.Format("登入失敗({0}): {1}", (ELinkStatus)TLinkStatus, AccList));
                    }
                }
                catch (Exception Ex)
                {
                    this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, " 登入OnLogonS Exception" + Ex.Message);
                }
            });
        }

        void QuadeRex._DYTMCOrdEvents.OnOrdResult(int ID, string result)
        {
            OnOrdResultImpl("OnOrdResult", ID, result);
        }

        /// <summary>
        /// Both report events forward only the fields matching needs; the foreign one passes O_Date
        /// where the local one passes T_Date as the trade date.
        /// </summary>
        void QuadeRex._DYTMCOrdEvents.OnOrdRptF(string Omkt, string Mktt, string Cmbf, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string O_Type, string Buys, string S_Buys, string O_Prc, string O_Qty, string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string T_Date, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag)
        {
            OnOrdRptImpl("OnOrdRptF", T_Date, Oseq_No, Order_No, Err_Code, Err_Msg, Ts_Msg, Kill_Qty, Deal_Qty, A_Prc);
        }

        void QuadeRex._DYTMCOrdEvents.OnOrdMatF(string Omkt, string Buys, string Cmbf, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string S_Buys, string O_Prc, string A_Prc, string O_Qty, string Deal_Qty, string T_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No)
        {
            OnOrdMatImpl("OnOrdMatF", T_Date, Oseq_No, Order_No, Deal_Qty, A_Prc, D_Time);
        }

        void QuadeRex._DYTMCOrdEvents.OnRfOrdResult(int ID, string result)
        {
            OnOrdResultImpl("OnRfOrdResult", ID, result);
        }

        void QuadeRex._DYTMCOrdEvents.OnRfOrdRptRF(string Exchange, string Omkt, string Statusc, string Ts_Code, string Ts_Msg, string Bhno, string AcNo, string Suba, string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string O_Qty,
                        string Work_Qty, string Kill_Qty, string Deal_Qty, string Order_No, string O_Date, string O_Time, string O_Src, string O_Lin, string A_Prc, string Oseq_No, string Err_Code, string Err_Msg, string R_Time, string D_Flag)
        {
            OnOrdRptImpl("OnRfOrdRptRF", O_Date, Oseq_No, Order_No, Err_Code, Err_Msg, Ts_Msg, Kill_Qty, Deal_Qty, A_Prc);
        }

        void QuadeRex._DYTMCOrdEvents.OnRfOrdMatRF(string Exchange, string Omkt, string Bhno, string AcNo, string Suba
         , string Symb, string Scnam, string O_Kind, string Buys, string S_Buys, string PriceType, string O_Prc1, string O_Prc2, string A_Prc, string O_Qty
         , string Deal_Qty, string O_Date, string D_Time, string Order_No, string O_Src, string O_Lin, string Oseq_No)
        {
            OnOrdMatImpl("OnRfOrdMatRF", O_Date, Oseq_No, Order_No, Deal_Qty, A_Prc, D_Time);
        }

        /// <summary>
        /// Finds the order for an asynchronous send or cancel result by work ID and removes it from
        /// SendingOrders_. An order without OrigOrderKey is parsed as a new order and any other as
        /// a cancel, and it is then passed with WorkingOrders_ to UnmappedOrders_.AssignTo. When
        /// nothing is left pending, SendingOrdersFinished runs and clears UnmappedOrders_; an
        /// unknown ID still triggers this check.
        /// </summary>
        private void OnOrdResultImpl(string fnName, int axID, string result)
        {
            this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("{0}({1},{2})", fnName, axID, result));
            {
                SOLRATIXOrder brokerOrder = SendingOrders_.TryGetBrokerOrderAndRemove(axID);
                if (brokerOrder != null)
                {
                    brokerOrder.ParseResult(result, string.IsNullOrEmpty(brokerOrder.OrigOrderKey) ? Fenvivia.BrokerResultType.SendingNew : Fenvivia.BrokerResultType.SendingCancel);
                    {
                        UnmappedOrders_.AssignTo(WorkingOrders_, brokerOrder);
                    }
                }
                if (SendingOrders_.IsEmpty)
                {
                    SendingOrdersFinished();
                }
            }
        }

        private void OnOrdRptImpl(string fnName, string T_Date, string Oseq_No, string Order_No, string Err_Code, string Err_Msg, string Ts_Msg, string Kill_Qty, string Deal_Qty, string A_Prc)
        {
            Err_Msg = Err_Msg.Trim();
            // An empty error message falls back to Ts_Msg.
            if (string.IsNullOrEmpty(Err_Msg))
                Err_Msg = Ts_Msg;

            if (LogDetailFlag >= Fenvivia.BrokerConnection.LogDetailFlagType.Open)
                this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("{0}({1},{2},{3},{4},{5})", fnName, T_Date, Oseq_No, Err_Code, Err_Msg, Kill_Qty));

            int yyyyMMdd;
            // An unparsable date leaves yyyyMMdd at 0.
            int.TryParse(T_Date, out yyyyMMdd);

            {
                Fenvivia.BrokerOrder brokerOrder;
                Fenvivia.BrokerOrderUnmapped unmappedOrder;

                // The last argument tells TryGetWorkingOrder whether sends are still pending; a
                // false return drops the report.
                if (UnmappedOrders_.TryGetWorkingOrder(WorkingOrders_, yyyyMMdd, Oseq_No, out brokerOrder, out unmappedOrder, SendingOrders_.IsEmpty == false)==false)
                    return;

                int nqty;
                // An unmapped report only stores the number, cancelled quantity, fill summary and
                // status until its order is known; a known order gets them directly.
                if (unmappedOrder != null)
                {
                    unmappedOrder.OrderNo = Order_No;
                    unmappedOrder.AmendOrderKey = Order_No;
                    if (int.TryParse(Kill_Qty, out nqty))
                        unmappedOrder.CanceledQuantity = nqty;
                    unmappedOrder.SetMatchSummary(Deal_Qty, A_Prc);
                    unmappedOrder.SetResult(Err_Code, Err_Msg, Fenvivia.BrokerResultType.OnOrderStatus);
                }
                else if (brokerOrder != null)
                {
                    brokerOrder.OrderNo = Order_No;
                    brokerOrder.SetResult(Err_Code, Err_Msg, brokerOrder.GuessCurrentResultType(Order_No));
                    brokerOrder.AmendOrderKey = Order_No;
                    // Cancelled quantity is applied only when it parses and is above zero, so a
                    // report with 0 never overwrites an earlier total.
                    if (int.TryParse(Kill_Qty, out nqty) && nqty > 0)
                    {
                        brokerOrder.SetTotalCanceledQuantity(nqty);
                    }

                    // The order leaves WorkingOrders_ once its status shows it is no longer
                    // working.
                    if (!brokerOrder.IsWorkingOrder)
                        WorkingOrders_.RemoveBrokerOrder(brokerOrder);
                }

            }
        }

        /// <summary>
        /// Applies a fill event. A known order first gets the order number and event time, while an
        /// unmapped report only stores Deal_Qty and A_Prc. For a known order, CalcMatchAmount turns
        /// those into a quantity and amount, applied as a Summary match, and the trade date is
        /// stored in FDayYYYYMMDD.
        /// </summary>
        private void OnOrdMatImpl(string fnName, string T_Date, string Oseq_No, string Order_No, string Deal_Qty, string A_Prc, string LastTime)
        {
            int yyyyMMdd;
            int.TryParse(T_Date, out yyyyMMdd);

            {
                Fenvivia.BrokerOrder brokerOrder;
                Fenvivia.BrokerOrderUnmapped unmappedOrder;

                if (UnmappedOrders_.TryGetWorkingOrder(WorkingOrders_, yyyyMMdd, Oseq_No, out brokerOrder, out unmappedOrder, SendingOrders_.IsEmpty == false)==false)
                    return;

                if (brokerOrder != null)
                {
                    brokerOrder.OrderNo = Order_No;
                    brokerOrder.AmendOrderKey = Order_No;
                    brokerOrder.StrLastTime = LastTime;
                }

                if (unmappedOrder != null)
                {
                    this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("{0}({1},{2},{3}):unmapped", fnName, Oseq_No, Deal_Qty, A_Prc));
                    unmappedOrder.SetMatchSummary(Deal_Qty, A_Prc);
                }
                else if (brokerOrder != null)
                {
                    this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("{0}({1},{2},{3})", fnName, Oseq_No, Deal_Qty, A_Prc));
                    int dealqty;
                    double dealAmt;
                    Fenvivia.BrokerOrder.CalcMatchAmount(Deal_Qty, A_Prc, out dealqty, out dealAmt);
                    brokerOrder.SetOrderMatch(dealqty, dealAmt, Fenvivia.MatchRptType.Summary);
                    brokerOrder.FDayYYYYMMDD = yyyyMMdd;
                    if (!brokerOrder.IsWorkingOrder)
                        WorkingOrders_.RemoveBrokerOrder(brokerOrder);
                }
            }
        }

        /// <summary>
        /// Handles one parsed row of an order query; the date comes from T_DATE, else O_DATE, and a
        /// row whose date is not a number is skipped. The key is recorded for the account first.
        /// The order is then taken from TDayUnchangeWorkingOrders_, or failing that from the
        /// account, updated with DEAL_QTY, A_PRC and KILL_QTY, and put back into WorkingOrders_
        /// only while it is still working.
        /// </summary>
        private void OnRptParsed(TTagValue values, Fenvivia.AccRec accRec)
        {
            string strDate = values.GetValueOrEmpty("T_DATE");
            if (string.IsNullOrEmpty(strDate))
                strDate = values.GetValueOrEmpty("O_DATE");

            int tday;
            if (!int.TryParse(strDate, out tday))
                return;

            string seqNo = values.GetValueOrEmpty("OSEQ_NO");

            AccTDayOrderKeys_.AddOrderKey(accRec, tday, seqNo);

            SOLRATIXOrder brokerOrder = TDayUnchangeWorkingOrders_.TryGetAndRemove(tday, seqNo) as SOLRATIXOrder;
            if (brokerOrder == null)
                brokerOrder = accRec.TryGetBrokerOrder(tday, seqNo) as SOLRATIXOrder;

            if (brokerOrder != null)
            {
                brokerOrder.SetOrderMatchSummary(values.GetValueOrEmpty("DEAL_QTY"), values.GetValueOrEmpty("A_PRC"));
                brokerOrder.SetTotalCanceledQuantity(values.GetValueOrEmpty("KILL_QTY"));
                if (brokerOrder.IsWorkingOrder)
                    WorkingOrders_.AddBrokerOrder(brokerOrder);
            }
        }

        void QuadeRex._DYTMCOrdEvents.OnReportQuery(int RowCount, string Results)
        {
            if (LogDetailFlag >= Fenvivia.BrokerConnection.LogDetailFlagType.Detail)
                this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("OnReportQuery: {0}, {1}", RowCount, Results));
            TTagValue values = new TTagValue();
            values.Parse(OnRptParsed, RowCount, Results);
            // Lowered once per result event, including one with no rows.
            AdjQueryingRequestsCount(-1);
        }

        /// <summary>
        /// Deal query results are not used.
        /// </summary>
        void QuadeRex._DYTMCOrdEvents.OnDealQuery(int RowCount, string Results)
        {

        }

        void QuadeRex._DYTMCOrdEvents.OnRfReportQuery(int RowCount, string Results)
        {
            if (LogDetailFlag >= Fenvivia.BrokerConnection.LogDetailFlagType.Detail)
                this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, string.Format("OnRfReportQuery: {0}, {1}", RowCount, Results));
            TTagValue values = new TTagValue();
            values.Parse(OnRptParsed, RowCount, Results);
            AdjQueryingRequestsCount(-1);
        }

        void QuadeRex._DYTMCOrdEvents.OnRfDealQuery(int RowCount, string Results)
        {

        }

        void QuadeRex._DYTMCOrdEvents.OnUserDefinsFuncResult(int RowCount, string Results, string WorkID)
        {
            if (LogDetailFlag >= Fenvivia.BrokerConnection.LogDetailFlagType.Detail)
                this.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, WorkID + ": " + Results);

            // WorkID is the tag set in QueryInventory; without a colon after at least one
            // character the result is ignored and the pending count is not lowered.
            int colon = WorkID.IndexOf(':');
            if (colon <= 0)
                return;

            string qryType = WorkID.Substring(0, colon);
            if (qryType == "查庫存")
            {
                if (RowCount > 0)
                {
                    // The text after the colon is the account's string form; it is rebuilt into a
                    // record and then resolved through AccRecs.GetAccRec.
                    Fenvivia.AccRec accRec = Fenvivia.AccRec.FetchAccRec(WorkID.Substring(colon + 1));
                    AccRecs.GetAccRec(ref accRec);

                    colon = 0;
                    string symb = null;

                    // At most RowCount rows are read; colon is reused as the scan position so each
                    // row's search starts after the previous row's fields, and a missing field
                    // ends the loop early.
                    for (; RowCount > 0; RowCount--)
                    {
                        colon = Results.IndexOf("SYMB=", colon);
                        if (colon < 0)
                            break;
                        colon += 5;

                        int bar = Results.IndexOf('|', colon);
                        if (bar < 0)
                            break;
                        symb = Results.Substring(colon, bar - colon).Trim();

                        int slen = symb.Length;
                        int num;
                        // A symbol longer than four characters whose last four are digits gets a
                        // dot before them, so ABC1234 becomes ABC.1234.
                        if (slen > 4 && int.TryParse(symb.Substring(slen - 4), out num))
                            symb = symb.Insert(slen - 4, ".");

                        colon = bar + 1;
                        int qty = 0;
                        // The first GetNetLots call reads the first NET_LOTS_B or NET_LOTS_S value
                        // and the second reads the next one, adding buys and subtracting sells, so
                        // B=3 then S=1 gives a net of 2; if either is missing the loop stops.
                        if (GetNetLots(Results, ref colon, ref qty) == false || GetNetLots(Results, ref colon, ref qty) == false)
                            break;

                        // inventory + : is B; - : is S
                        AddInventory(accRec, new Fenvivia.BrokerSymbol(symb), qty, true);
                    }
                }

                // Lowered whether or not rows arrived.
                AdjQueryingRequestsCount(-1);
            }
            else if (qryType == "查外期庫存")
            {
                if (RowCount > 0)
                {
                    Fenvivia.AccRec accRec = Fenvivia.AccRec.FetchAccRec(WorkID.Substring(colon + 1));
                    AccRecs.GetAccRec(ref accRec);

                    colon = 0;
                    string symb = null;

                    for (; RowCount > 0; RowCount--)
                    {
                        // Foreign rows name the symbol in comno= and carry one net quantity read
                        // by GetRfNetLots; AddInventory gets false here instead of true.
                        colon = Results.IndexOf("comno=", colon);
                        if (colon < 0)
                            break;
                        colon += 6;

                        int bar = Results.IndexOf('|', colon);
                        if (bar < 0)
                            break;
                        symb = Results.Substring(colon, bar - colon).Trim();

                        int slen = symb.Length;
                        int num;
                        if (slen > 4 && int.TryParse(symb.Substring(slen - 4), out num))
                            symb = symb.Insert(slen - 4, ".");

                        colon = bar + 1;
                        int qty = 0;
                        if (GetRfNetLots(Results, ref colon, ref qty) == false)
                            break;

                        // inventory + : is B; - : is S
                        AddInventory(accRec, new Fenvivia.BrokerSymbol(symb), qty, false);
                    }
                }

                AdjQueryingRequestsCount(-1);
            }
        }

        /// <summary>
        /// Scans from startIndex for a |NET_LOTS_ field followed by one letter and '='. Skipping
        /// the prefix plus one character lands on '=' for B or S but on the second letter for BS,
        /// so the BS field is passed over. The value up to the next '|' or the end is added for B
        /// and subtracted for S. An unparsable value changes nothing but still returns true, and
        /// startIndex is left on that '|' or at -1.
        /// </summary>
        private static bool GetNetLots(string Results, ref int startIndex, ref int qty)
        {
            char type;
            int fromIndex;
            string s;
            int i;

            for (;;)
            {
                startIndex = Results.IndexOf("|NET_LOTS_", startIndex);
                if (startIndex < 0)
                    return false;
                startIndex += 11;
                if (startIndex >= Results.Length)
                    return false;

                //                     |NET_LOTS_BS=0|NET_LOTS_B=1|NET_LOTS_S=0
                if (Results[startIndex] == '=')
                {
                    type = Results[startIndex - 1];
                    if (type == 'B' || type == 'S')
                        break;
                }
            }

            fromIndex = startIndex + 1;
            startIndex = Results.IndexOf('|', fromIndex);

            s = (startIndex < 0) ? Results.Substring(fromIndex) : Results.Substring(fromIndex, startIndex - fromIndex);
            if (int.TryParse(s.Trim(), out i))
                qty += (type == 'B') ? i : -i;

            return true;
        }

        /// <summary>
        /// Finds a |ps= field; after the skip startIndex sits on its '=', and the next character
        /// must be B or S, otherwise the scan continues. The quantity is read from seven characters
        /// past the '=' up to the next '|' or the end, added for B and subtracted for S, and the
        /// method returns true even when the text is not a number.
        /// </summary>
        private static bool GetRfNetLots(string Results, ref int startIndex, ref int qty)
        {
            char type;
            int fromIndex;
            string s;
            int i;

            for (;;)
            {
                startIndex = Results.IndexOf("|ps=", startIndex);
                if (startIndex < 0)
                    return false;
                startIndex += 3;
                if (startIndex >= Results.Length)
                    return false;
                if (Results[startIndex] == '=')
                {
                    type = Results[startIndex + 1];
                    if (type == 'B' || type == 'S')
                        break;
                }
            }

            fromIndex = startIndex + 7;
            startIndex = Results.IndexOf('|', fromIndex);

            s = (startIndex < 0) ? Results.Substring(fromIndex) : Results.Substring(fromIndex, startIndex - fromIndex);
            if (int.TryParse(s.Trim(), out i))
                qty += (type == 'B') ? i : -i;

            return true;
        }

        #region 分母與調整
        /// <summary>
        /// Its handle is created in the constructor; control events are queued onto its thread.
        /// </summary>
        private readonly Control invokerControl = new Control();
        /// <summary>
        /// Price table file in the application's startup folder.
        /// </summary>
        private readonly string PriceFilePath = Path.Combine(Application.StartupPath, "ObberaRfProd.xml");
        /// <summary>
        /// One row of the price table. length counts the digits of Denominator plus Jump with the
        /// decimal point removed, so 32 and 0.5 give 32.5 and a length of 3.
        /// </summary>
        public class RfPriceDen
        {
            public string SymbolID;
            public int Denominator;
            public double Jump;
            public int length { get { return (Denominator + Jump).ToString().Replace(".", string.Empty).Length; } }
        }
        readonly SortedList<string, RfPriceDen> RfProdList = new SortedList<string, RfPriceDen>();
        /// <summary>
        /// Reads each child of the root element as one product from its SymbolID, Denominator and
        /// Jump elements. TryParse overwrites the starting values, so unparsable text gives 0, as
        /// does a missing element. Entries without SymbolID are skipped, and a repeated SymbolID
        /// keeps the last one. Any exception, such as a missing file, is logged and leaves the
        /// products read so far.
        /// </summary>
        private void LoadRfProductDenAndJump()
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(PriceFilePath);
                System.Xml.XmlNodeList nodeList = doc.DocumentElement.ChildNodes;
                foreach (System.Xml.XmlNode node in nodeList)
                {
                    RfPriceDen tar = new RfPriceDen();
                    foreach (System.Xml.XmlNode node0 in node.ChildNodes)
                    {
                        if (node0.Name == "SymbolID")
                        {
                            tar.SymbolID = node0.InnerText;
                        }
                        else if (node0.Name == "Denominator")
                        {
                            int den = 1;
                            int.TryParse(node0.InnerText, out den);
                            tar.Denominator = den;
                        }
                        else if (node0.Name == "Jump")
                        {
                            double jump = 1;
                            double.TryParse(node0.InnerText, out jump);
                            tar.Jump = jump;
                        }
                    }
                    if (!string.IsNullOrEmpty(tar.SymbolID))
                    {
                        if (!RfProdList.ContainsKey(tar.SymbolID))
                        {
                            RfProdList.Add(tar.SymbolID, tar);
                        }
                        else
                        {
                            RfProdList.Remove(tar.SymbolID);
                            RfProdList.Add(tar.SymbolID, tar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                base.WriteLogMsg(Fenvivia.MessageLevel.CONNECT, "查詢外期商品分母及跳動點Exception:" + ex.Message);
            }
        }
        /// <summary>
        /// Symbols not in the table return strPrice unchanged. Otherwise Fenvivia.Tools.AssignPrice123
        /// returns two parts, price123 and decimal1, each parsed with 0 on failure. For a
        /// denominator other than 1, decimal1 is scaled by length: with Denominator 32 and Jump
        /// 0.5, length is 3 and Jump has one decimal, so 16 becomes 16 × 10 / 1000 = 0.16. With
        /// Denominator 4 and Jump 1, length is 1 and 3 becomes 0.3.
        /// </summary>
        public void GetRFPrice(string symbID, string strPrice, double dPrice, out string Price)
        {
            RfPriceDen tar = null;
            if (RfProdList.TryGetValue(symbID, out tar))
            {
                string price123 = "0";
                string decimal1 = "0";
                string errmsg = string.Empty;
                Fenvivia.Tools.AssignPrice123(strPrice, dPrice, out price123, out decimal1, out errmsg, tar.Denominator, tar.Jump);

                double dprice123 = 0;
                double ddecimal1 = 0;
                double.TryParse(price123, out dprice123);
                double.TryParse(decimal1, out ddecimal1);

                if (tar.Denominator != 1)
                {
                    if (tar.Jump < 1)
                    {
                        // jumpDigits is the number of digits after the point in Jump's text, so
                        // 0.25 gives 2.
                        int jumpDigits = tar.Jump.ToString().Substring(tar.Jump.ToString().IndexOf('.'), tar.Jump.ToString().Length - (tar.Jump.ToString().IndexOf('.')) - 1).Length;
                        ddecimal1 = ddecimal1 * Math.Pow(10, jumpDigits) / Math.Pow(10, tar.length);
                    }
                    else
                    {
                        ddecimal1 = ddecimal1 / Math.Pow(10, tar.length);
                    }
                    Price = (dprice123 + ddecimal1).ToString();
                }
                else
                {
                    Price = (dprice123 + ddecimal1).ToString();
                }
            }
            else
            {
                Price = strPrice;
            }
        }
        #endregion
    }
}
