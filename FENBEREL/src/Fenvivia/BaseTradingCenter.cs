/*
 * Holds a trading center's settings, log files, strategies and traders, and routes each trader's
 * orders to the broker side. PlaceOrder numbers an order from a counter shared by every instance
 * and attaches it to its trader. It then either holds the order for the wash machine, or builds a
 * broker order through BrokerOrderCreaters and sends it on the account's BrokerConnection. Sends
 * and reports are logged and may raise SMS or MSN notices according to the trader's strategy. Post
 * runs work on the invoker control's thread. The virtual On* and inventory members only log here,
 * and subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// Settings, logging, strategies, traders and their orders. Broker reports reach the OnOrder* members on the
    /// invoker control's thread (the thread that made the trading center), never inside the call that sent.
    /// </summary>
    public class BaseTradingCenter
    {
        public static Dictionary<string, string> SymbolPriceScaleGroups = new Dictionary<string, string>();

        /// <summary>
        /// Static, so APOrderIDs are unique across every trading center in the process; the first
        /// one handed out is 1.
        /// </summary>
        private static int apOrderID_;
        /// <summary>
        /// Keyed by APTraderID; every access locks this list, since traders are added and looked up
        /// from more than one thread.
        /// </summary>
        private readonly SortedList<int, APTrader> traders_ = new SortedList<int, APTrader>();
        /// <summary>
        /// Names come from registry subkey names, so lookups ignore case.
        /// </summary>
        private readonly Dictionary<string, TraderStrategy> strategies_ = new Dictionary<string, TraderStrategy>(StringComparer.OrdinalIgnoreCase);
        private readonly string logPreFileName_;
        /// <summary>
        /// Serialises directory creation and appends, so lines from concurrent writers go one at a
        /// time into the shared daily file.
        /// </summary>
        private readonly object logLock_ = new object();
        private readonly Control invokerControl_ = new Control();

        public CommonSettings CommonSettings_;

        public BaseTradingCenter(string commonRegKey, string defaultLogPath, string logPreFileName)
        {
            CommonRegKey = commonRegKey;
            logPreFileName_ = logPreFileName ?? string.Empty;
            CommonSettings_ = CommonSettings.Load(commonRegKey, defaultLogPath);
            // Creating the handle here binds the control to the constructing thread; BeginInvoke
            // on a control without a handle throws InvalidOperationException.
            invokerControl_.CreateControl();
        }

        public string CommonRegKey { get; private set; }

        public CommonSettings CommonSettings
        {
            get { return CommonSettings_; }
        }

        /// <summary>
        /// A control whose handle exists: BeginInvoke on it runs on the trading center's thread.
        /// </summary>
        public Control InvokerControl
        {
            get { return invokerControl_; }
        }

        /// <summary>
        /// Runs the work later on the invoker control's thread; dropped once the trading center is uninitialised.
        /// A failing piece of work is logged.
        /// </summary>
        public void Post(MethodInvoker work)
        {
            // After DisposeInvoker the work is silently dropped instead of BeginInvoke throwing on
            // a disposed control.
            if (invokerControl_.IsDisposed)
                return;
            // The try keeps an exception from work from escaping into the invoker thread's message
            // loop; it is logged instead.
            invokerControl_.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    WriteErrLogMsg("Post Exception:" + ex);
                }
            });
        }

        protected void DisposeInvoker()
        {
            invokerControl_.Dispose();
        }

        //=================================================================
        // Logging: one file a day under CommonSettings.LogPath, {prefix}yyyyMMdd.log (errors: {prefix}Err...).
        //-----------------------------------------------------------------
        public virtual void WriteLogMsg(MessageLevel messageLevel, string text)
        {
            // The level's enum name is bracketed before the text, and the line goes to the plain
            // daily file (empty kind).
            WriteLogFile(string.Empty, string.Format("[{0}] {1}", messageLevel, text));
        }

        public void WriteErrLogMsg(string text)
        {
            // The error goes both to the Err file and, through the virtual WriteLogMsg, to the
            // normal log, so overrides see errors too.
            WriteLogFile("Err", text);
            WriteLogMsg(MessageLevel.ErrorMessage, text);
        }

        private void WriteLogFile(string kind, string text)
        {
            try
            {
                string path = CommonSettings_.LogPath;
                // An empty or relative log path means nothing is written at all.
                if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
                    return;
                DateTime now = DateTime.Now;
                // With prefix "TC" and kind "Err" the name is "TCErr", then the day as yyyyMMdd,
                // then ".log", so a new file starts at midnight.
                string file = Path.Combine(path, string.Format("{0}{1}{2:yyyyMMdd}.log", logPreFileName_, kind, now));
                lock (logLock_)
                {
                    // Creating the directory on every write is harmless when it exists, and
                    // recreates it if it was removed.
                    Directory.CreateDirectory(path);
                    File.AppendAllText(file, string.Format("{0:HH:mm:ss.fff} {1}{2}", now, text, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                // A log that cannot be written is skipped.
            }
        }

        //=================================================================
        // Strategies and notices
        //-----------------------------------------------------------------
        public void LoadStrategy()
        {
            // Clearing first means a missing registry key leaves no strategies at all; the lock is
            // held through the registry read, so TryGetStrategy waits for a full load.
            lock (strategies_)
            {
                strategies_.Clear();
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(CommonRegKey + "\\" + TraderStrategy.SubKey))
                {
                    if (key == null)
                        return;
                    foreach (string name in key.GetSubKeyNames())
                    {
                        using (RegistryKey k = key.OpenSubKey(name))
                        {
                            // Each subkey under CommonRegKey\SubKey becomes one strategy named
                            // after the subkey.
                            strategies_[name] = TraderStrategy.Load(k, name);
                        }
                    }
                }
            }
        }

        public bool TryGetStrategy(string strategyName, out TraderStrategy strategy)
        {
            lock (strategies_)
            {
                // A null name is looked up as an empty string, since Dictionary throws on a null
                // key.
                return strategies_.TryGetValue(strategyName ?? string.Empty, out strategy);
            }
        }

        public void SendNotifySMS(TraderStrategy strategy, string msg)
        {
            Notify.Outbox.Send("SMS", strategy.SMSPhone, msg);
        }

        public void SendNotifyMSN(TraderStrategy strategy, string msg)
        {
            Notify.Outbox.Send("MSN", strategy.MSNAccount, msg);
        }

        /// <summary>
        /// The strategy's notices for an order sent (isRpt false) or reported (true).
        /// </summary>
        private void NotifyStrategy(APTrader trader, string msg, bool isRpt)
        {
            TraderStrategy t = trader.Strategy;
            if (t == null)
                return;
            // isRpt chooses the report flags over the send flags; SMS and MSN are checked
            // separately, so one event may send both.
            if (isRpt ? t.IsSMSOrderRpt : t.IsSMSOrderSend)
                SendNotifySMS(t, msg);
            if (isRpt ? t.IsMSNOrderRpt : t.IsMSNOrderSend)
                SendNotifyMSN(t, msg);
        }

        public string PlaceOrderNotifyMessage(int traderId, string strategyName, int orderID, ref SNewOrder order)
        {
            // Trader 3, order 12, strategy S1, a limit buy at 100 for 2 gives "[3:12][S1] <EType>
            // B Limit $100 x2 "; a market order drops the price part. The trailing space lets the
            // next overload append the symbol.
            return string.Format("[{0}:{1}][{2}] {3} {4} {5}{6} x{7} ", traderId, orderID, strategyName,
                order.EType_, order.Side_ == OrderSide.Buy ? "B" : "S", order.PType_,
                order.PType_ == OrderPType.MKT ? string.Empty : " $" + order.Price_, order.Quantity_);
        }

        public string PlaceOrderNotifyMessage(APTrader trader, int orderID, ref SNewOrder order)
        {
            return PlaceOrderNotifyMessage(trader.APTraderID, trader.StrategyName, orderID, ref order) + trader.APSymbolID + " ";
        }

        //=================================================================
        // Traders and orders
        //-----------------------------------------------------------------
        public int FetchAPOrderID()
        {
            // Interlocked keeps concurrent callers from getting the same ID.
            return Interlocked.Increment(ref apOrderID_);
        }

        protected void AddTrader(APTrader trader)
        {
            lock (traders_)
            {
                // The indexer replaces any trader already stored under the same ID.
                traders_[trader.APTraderID] = trader;
            }
        }

        public bool TryGetTrader(int apTraderID, out APTrader trader)
        {
            lock (traders_)
            {
                return traders_.TryGetValue(apTraderID, out trader);
            }
        }

        public void DeleteTrader(int apTraderID)
        {
            lock (traders_)
            {
                traders_.Remove(apTraderID);
            }
        }

        protected IList<APTrader> Traders
        {
            get
            {
                lock (traders_)
                {
                    // Returns a copy, so callers iterate without holding the lock and do not see
                    // later additions or deletions.
                    return new List<APTrader>(traders_.Values);
                }
            }
        }

        private static bool IsStopType(OrderPType ptype)
        {
            return ptype == OrderPType.Stop || ptype == OrderPType.StopLimit;
        }

        /// <summary>
        /// Places the order on the trader's account connection and returns its APOrderID; msgReject is empty
        /// when it was sent. A flagged limit order, or a stop order while the trader's IsMCSet2MktOrder is on,
        /// is held for the wash machine instead (APOrderType.WashOut, nothing sent); when the wash machine
        /// places it again it is sent (WashOutPending).
        /// </summary>
        public int PlaceOrder(APTrader trader, ref SNewOrder order, out APOrder apOrder, out string msgReject)
        {
            // The ID is taken first, so held and rejected orders use up an ID too and are still
            // recorded on the trader.
            int apOrderID = FetchAPOrderID();
            msgReject = string.Empty;
            // Only an order not already tied to a wash-out can be held. A limit order is held when
            // WashOrderFlag is set. A Stop or StopLimit order is held when the trader's
            // IsMCSet2MktOrder is on. A market order is never held.
            bool held = order.WashOutAPOrderID_ == 0
                && ((order.PType_ == OrderPType.Limit) ? order.WashOrderFlag : IsStopType(order.PType_) && trader.IsMCSet2MktOrder);
            if (held)
                order.WashOutAPOrderID_ = apOrderID;
            APOrderType type = held ? APOrderType.WashOut : (order.WashOutAPOrderID_ != 0) ? APOrderType.WashOutPending : APOrderType.Normal;
            apOrder = new APOrder(apOrderID, trader, order, type);
            // Added before any send, so the trader knows the order even when it is rejected below.
            trader.AddAPOrder(apOrder);
            string msg = PlaceOrderNotifyMessage(trader, apOrderID, ref order);
            if (held)
            {
                apOrder.SetHeld();
                WriteLogMsg(MessageLevel.Message, msg + "洗價機不預掛");
                return apOrderID;
            }

            AccRec accRec = trader.AccRec;
            BrokerConnection conn = accRec.BrokerConnection;
            BrokerOrderCreater creater;
            // The checks run in order: no live connection first, then no order creater for the
            // account and symbol; either one rejects without sending.
            if (conn == null || !conn.IsConnected)
            {
                msgReject = "帳號" + accRec.AccKey + "尚未連線";
            }
            else if ((creater = BrokerOrderCreaters.GetCreater(accRec, trader.BrokerSymbol)) == null)
            {
                msgReject = "帳號" + accRec.AccKey + "不支援此商品市場";
            }
            else
            {
                CreateBrokerOrderResult result;
                // Quantity is signed: a sell of 3 becomes -3. An Exit order is sent as Cover and
                // every other type as New.
                BrokerOrder border = creater.CreateBrokerOrder(apOrder, accRec, trader.BrokerSymbol, order.PType_, order.Price_,
                    (order.Side_ == OrderSide.Buy) ? order.Quantity_ : -order.Quantity_,
                    (order.EType_ == OrderEType.Exit) ? OrderEType.Cover : OrderEType.New, out result);
                if (border == null)
                {
                    msgReject = "委託建立失敗:" + result;
                }
                else
                {
                    // Marked sent before SendNewOrder; a failed send is turned into a rejection
                    // below, with the connection's reason or a generic one.
                    apOrder.SetSent(border);
                    string sendReject;
                    if (!conn.SendNewOrder(border, out sendReject))
                        msgReject = string.IsNullOrEmpty(sendReject) ? "委託送出失敗" : sendReject;
                }
            }
            // Every reject path ends here: the order is rejected and logged with no strategy
            // notice, and the ID is still returned, so callers must check msgReject.
            if (!string.IsNullOrEmpty(msgReject))
            {
                apOrder.SetRejected(msgReject);
                WriteLogMsg(MessageLevel.Message, msg + "Reject: " + msgReject);
                return apOrderID;
            }
            WriteLogMsg(MessageLevel.Message, msg + "送出");
            // Send notices go out only for orders actually sent.
            NotifyStrategy(trader, msg + "送出", false);
            return apOrderID;
        }

        /// <summary>
        /// A held order is cancelled here; a sent one asks its connection.
        /// </summary>
        public BrokerCancelState CancelOrder(APTrader trader, int apOrderID)
        {
            APOrder apOrder;
            // An unknown trader or order ID is reported as not working, and nothing is logged.
            if (trader == null || !trader.TryGetAPOrder(apOrderID, out apOrder))
                return BrokerCancelState.NotWorkingOrder;
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]CancelOrder", trader.APTraderID, apOrderID));
            // A held wash-out order never reached the broker, so it is cancelled locally and
            // reported as CancelSent at once.
            if (apOrder.APOrderType == APOrderType.WashOut)
            {
                apOrder.SetWashOutCanceled();
                return BrokerCancelState.CancelSent;
            }
            BrokerOrder border = apOrder.BrokerOrder;
            // An order never sent, or with nothing left working, needs no broker request.
            if (border == null || apOrder.WorkLeavesQty <= 0)
                return BrokerCancelState.NotWorkingOrder;
            // Marked pending before asking the connection; the connection's own result, such as
            // CancelSending or NotConnected, is passed back unchanged.
            apOrder.SetPendingCancel();
            return border.BrokerConnection.CancelOrder(border);
        }

        /// <summary>
        /// True while the wash machine's order is still the one the trading center knows (BaseImplFENBEREL
        /// checks its ID mapping).
        /// </summary>
        public virtual bool ChkForWM(int MCOrderID)
        {
            // The base class accepts every ID; overrides can refuse orders they no longer map.
            return true;
        }

        //=================================================================
        // Order reports (from APOrder, on the invoker thread)
        //-----------------------------------------------------------------
        public virtual void OnOrderSubmitted(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]委託成功 {2}", trader.APTraderID, apOrder.APOrderID, border.OrderNo));
        }

        public virtual void OnOrderReject(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border)
        {
            string msg = string.Format("[{0}:{1}]委託失敗 {2}", trader.APTraderID, apOrder.APOrderID, apOrder.LastMessage);
            WriteLogMsg(MessageLevel.Message, msg);
            // A rejection notifies the strategy only when the APOrder itself changed, while a fill
            // below always notifies.
            if (isAPOrderChanged)
                NotifyStrategy(trader, msg, true);
        }

        public virtual void OnOrderCanceled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisCanceled)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]取消 x{2}", trader.APTraderID, apOrder.APOrderID, thisCanceled));
        }

        public virtual void OnOrderFilled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisFilled, double thisFilledAmount)
        {
            string msg = string.Format("[{0}:{1}]成交 {2} x{3} ${4}", trader.APTraderID, apOrder.APOrderID, trader.APSymbolID, thisFilled, apOrder.LastFillPrice);
            WriteLogMsg(MessageLevel.Message, msg);
            NotifyStrategy(trader, msg, true);
        }

        public virtual void OnOrderTDayChanged(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisWorkingQty)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]換日 未成交x{2}", trader.APTraderID, apOrder.APOrderID, thisWorkingQty));
        }

        //=================================================================
        // Broker side -> trading center: BrokerConnection calls these.
        //-----------------------------------------------------------------
        public virtual void OnBrokerConnectionState(BrokerConnection conn, BrokerConnectionState state, string message)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("連線狀態 {0} {1}", state, message));
        }

        public virtual void OnAccReady(BrokerConnection conn, AccRecs accRecs)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("帳號 {0} 筆", accRecs.Count));
        }

        /// <summary>
        /// A position the broker reports that no order of this trading center made.
        /// </summary>
        public virtual void AddInventoryOutsideOrd(AccRec accRec, BrokerSymbol bsymb, InventoryKind invKind, int quantity, double amount, bool isResetQty)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("庫存 {0} {1} {2} x{3} ${4}", accRec.AccKey, bsymb.SymbolKey, invKind, quantity, amount));
        }

        public virtual void InventoryChange(AccRec accRec, BrokerSymbol oldbsym, BrokerSymbol newbsym, int quantity)
        {
            // newbsym may be null, which logs an empty target symbol.
            WriteLogMsg(MessageLevel.Message, string.Format("庫存轉換 {0} {1} -> {2} x{3}", accRec.AccKey, oldbsym.SymbolKey, newbsym == null ? string.Empty : newbsym.SymbolKey, quantity));
        }
    }
}
