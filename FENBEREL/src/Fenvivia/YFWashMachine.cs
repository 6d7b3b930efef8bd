/*
 * Watches held orders against incoming market prices and, once a price reaches an order's limit or
 * stop level, cancels that order at the broker and places a replacement. New and finished orders
 * are only queued by AddOrders and RemoveOrder, and they reach WashOrderList when ChkAddCancelList
 * drains the queues. setCorrentPrice caches each tick in SymbolPriceList and runs chkOrderPrice,
 * which hands triggered orders to SendNewOrder. Because the class is a Control with a handle,
 * SendNewOrder can post its work to the thread that built the machine. washOrderFlag is set while
 * the list is scanned, so getCurrentOrders can report that it is busy.
 */
using System;
using System.Collections.Generic;
using SvcGuide;
using ATPluginInterface;
using Cubic.TradeUtility.CSTC;
using System.Windows.Forms;
using System.Threading;

namespace Fenvivia
{
    //勿進行直接trading
    /// <summary>
    /// 負責清洗Callback架上的Orders
    /// </summary>
    public class WashMachine : System.Windows.Forms.Control
    {
        /// <summary>
        /// Builds the "Exchange_Name" key that SymbolPriceList and WashOrder.BrokerSymbolKey share,
        /// so exchange "X" with name "Y" gives "X_Y".
        /// </summary>
        public static String GetBrokerSymbolKey(String BrokerSymbolName)
        {
            MTPA_MCSymbolInfo2 symbol = FENBEREL.FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);
            return string.Format("{0}_{1}", symbol.SymbolExchange, symbol.SymbolName);
        }

        /// <summary>
        /// Named system-wide mutex, not owned by the creating thread.
        /// </summary>
        public static System.Threading.Mutex mut = new System.Threading.Mutex(false, "McWashMachine");
        private BaseTradingCenter TradingCenter;
        /// <summary>
        /// A fraction, not a percent: the log multiplies it by 100. If the settings cannot be read,
        /// the getter falls back to 0.5.
        /// </summary>
        public double WashPriceRange
        {
            get
            {
                try
                {
                    return TradingCenter.CommonSettings.WashPriceRange;
                }
                catch
                {
                    return 0.5;
                }
            }
        }

        /// <summary>
        /// Defaults to checking when the settings cannot be read.
        /// </summary>
        public bool isCheckWashPrice
        {
            get
            {
                try
                {
                    return TradingCenter.CommonSettings.IsCheckWashPrice;
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Last price per broker symbol key, added on the first tick of each symbol and updated in
        /// place after that.
        /// </summary>
        public SortedList<String, SymbolPrice> SymbolPriceList = new SortedList<String, SymbolPrice>();
        /// <summary>
        /// Orders being watched, keyed by MCOrderID; only ChkAddCancelList and CleanDisableOrders
        /// add or remove entries.
        /// </summary>
        public SortedList<int, WashOrder> WashOrderList = new SortedList<int, WashOrder>();
        private SortedList<int, int> waitChangOrders = new SortedList<int, int>();
        /// <summary>
        /// Hand-off buffers, so that callers never edit WashOrderList directly; ChkAddCancelList
        /// applies them in order, new orders first.
        /// </summary>
        CycleQueue NewOrderQueue = new CycleQueue(10000);
        CycleQueue FinishQueue = new CycleQueue(10000);

        public WashMachine(BaseTradingCenter tradingCenter)
        {
            // The handle must exist before InvokeRequired and BeginInvoke in SendNewOrder can
            // marshal to this thread.
            this.CreateHandle();
            this.TradingCenter = tradingCenter;
            GC.KeepAlive(mut);
        }

        /// <summary>
        /// Entries are written only at detail level ExceptionMessage or above. Methods that call
        /// WriteLogMsg directly log regardless of that level.
        /// </summary>
        private void WriteToLog(MessageLevel ML, string message)
        {
            if (TradingCenter.CommonSettings.LogDetailFlag >= LogDetailLevel.ExceptionMessage)
                TradingCenter.WriteLogMsg(ML, message);
        }
  
        private bool washOrderFlag = false;

        public class SymbolPrice
        {
            public String SymbolKey;
            public String SymbolName;
            public double Price;
            public SymbolPrice(String symbolKey, String symbolname, double price)
            {
                this.SymbolKey = symbolKey;
                this.SymbolName = symbolname;
                this.Price = price;
            }
        }

        /// <summary>
        /// Orders for this symbol that are below CancelSending and whose price is within range
        /// trigger as follows. A buy limit triggers when market &lt;= order price, and a sell limit
        /// when market &gt;= order price. A buy Stop or StopLimit triggers when market &gt;= order
        /// price, and a sell one when market &lt;= order price. For example, a buy limit at 100
        /// triggers on a tick of 99.5, and a buy stop at 100 triggers on 100.5. Other order types
        /// are skipped.
        /// </summary>
        private void chkOrderPrice(String symbolkey, double price, DateTime ticktime)
        {
            try
            {
                washOrderFlag = true;
                for (int i = 0; i < this.WashOrderList.Count; i++)
                {
                    // Orders already triggered are skipped, so one order is resent only once
                    // however many ticks arrive.
                    if (this.WashOrderList.Values[i].washOrderState >= WashOrderStatus.CancelSending)
                        continue;
                    if (this.WashOrderList.Values[i].BrokerSymbolKey == symbolkey)
                    {
                        // An order whose price is far from the market is left untouched until a
                        // closer tick arrives.
                        if (!checkPriceRange(price, WashOrderList.Values[i].SOrder.Price_)) {
                            WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]市價【{2}】超出委託價格【{3}】上下【{4}%】範圍", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID, price,
                                WashOrderList.Values[i].SOrder.Price_, WashPriceRange * 100));
                            continue;
                        }

                        switch (WashOrderList.Values[i].SOrder.PType_)
                        {
                            case OrderPType.Limit:
                                if (WashOrderList.Values[i].SOrder.Side_ == OrderSide.Buy && WashOrderList.Values[i].SOrder.Price_ >= price)
                                {
                                     WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 委託修改中(B limit)，市價：{2}，OrderState：{3}，ticktime：{4}", WashOrderList.Values[i].APTrderID,WashOrderList.Values[i].APOrderID,
                                         price,WashOrderList.Values[i].washOrderState,ticktime.ToString("yyyy/MM/dd-HH:mm:ss.fff")));
                                    if (WashOrderList.Values[i].washOrderState < WashOrderStatus.CancelSending)
                                    {
                                        // The state is set before sending, so the next tick skips
                                        // this order. SendNewOrder only enqueues removals, so the
                                        // list is not changed while this loop walks it.
                                        WashOrderList.Values[i].washOrderState = WashOrderStatus.CancelSending;
                                        WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 洗價取消狀態設定", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                        SendNewOrder(WashOrderList.Values[i]);
                                    }

                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 結束", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                    continue;
                                }
                                if (WashOrderList.Values[i].SOrder.Side_ == OrderSide.Sell && WashOrderList.Values[i].SOrder.Price_ <= price)
                                {
                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 委託修改中(S limit)，市價：{2}，OrderState：{3}，ticktime：{4}", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID,
                                         price, WashOrderList.Values[i].washOrderState, ticktime.ToString("yyyy/MM/dd-HH:mm:ss.fff")));
                                    if (WashOrderList.Values[i].washOrderState < WashOrderStatus.CancelSending)
                                    {
                                        WashOrderList.Values[i].washOrderState = WashOrderStatus.CancelSending;
                                        WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 洗價取消狀態設定", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                        SendNewOrder(WashOrderList.Values[i]);
                                    }

                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 結束", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                    continue;
                                }
                                break;
                            case OrderPType.Stop:
                            case OrderPType.StopLimit:
                                if (WashOrderList.Values[i].SOrder.Side_ == OrderSide.Buy && WashOrderList.Values[i].SOrder.Price_ <= price)
                                {
                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 委託修改中(B stop/stoplimit)，市價：{2}，OrderState：{3}，ticktime：{4}", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID,
                                         price, WashOrderList.Values[i].washOrderState, ticktime.ToString("yyyy/MM/dd-HH:mm:ss.fff")));
                                    if (WashOrderList.Values[i].washOrderState < WashOrderStatus.CancelSending)
                                    {
                                        WashOrderList.Values[i].washOrderState = WashOrderStatus.CancelSending;
                                        WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 洗價取消狀態設定", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                        SendNewOrder(WashOrderList.Values[i]);
                                    }

                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 結束", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                    continue;
                                }
                                else if (WashOrderList.Values[i].SOrder.Side_ == OrderSide.Sell && WashOrderList.Values[i].SOrder.Price_ >= price)
                                {
                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 委託修改中(S stop/stoplimit)，市價：{2}，OrderState：{3}，ticktime：{4}", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID,
                                         price, WashOrderList.Values[i].washOrderState, ticktime.ToString("yyyy/MM/dd-HH:mm:ss.fff")));
                                    if (WashOrderList.Values[i].washOrderState < WashOrderStatus.CancelSending)
                                    {
                                        WashOrderList.Values[i].washOrderState = WashOrderStatus.CancelSending;
                                        WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 洗價取消狀態設定", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                        SendNewOrder(WashOrderList.Values[i]);
                                    }

                                    WriteToLog(MessageLevel.Message, string.Format("[{0}:{1}]Market 結束", WashOrderList.Values[i].APTrderID, WashOrderList.Values[i].APOrderID));
                                }
                                break;
                            default:
                                continue;

                        }

                    }
                }
                washOrderFlag = false;
            }
            catch (Exception ex)
            {
                this.WriteToLog(MessageLevel.Error, "檢查是否觸價exception=" + ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 洗價時是否檢查價跨度, 最好用在市場價格，不要用在送單價格
        /// </summary>
        private bool checkPriceRange(double mktPrice, double ordPrice)
        {
            if (isCheckWashPrice == false)
                return true;

            double tPer = WashPriceRange;
            if (mktPrice > ordPrice * (1 + tPer) || mktPrice < ordPrice * (1 - tPer))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Orders already in the list are ignored when queued again. A finished ID that is not in
        /// the list is dropped without a log entry.
        /// </summary>
        public void ChkAddCancelList()
        {
            try
            {
                washOrderFlag = true;
                while (NewOrderQueue.Count > 0)
                {
                    //不會有兩個MCOrderID相同
                    WashOrder tOrderQued = (WashOrder)NewOrderQueue.Dequeue();
                    if (this.WashOrderList.ContainsKey(tOrderQued.MCOrderID) == false)
                    {
                        lock (WashOrderList)
                        {
                            WashOrderList.Add(tOrderQued.MCOrderID, tOrderQued);
                        }
                        this.TradingCenter.WriteLogMsg(MessageLevel.Message, string.Format("WM 加入Order {0}", tOrderQued.MCOrderID));
                    }
                }

                while (FinishQueue.Count > 0)
                {
                    int finishedMCOrderID = (int)FinishQueue.Dequeue();
                    WashOrder tOrder;
                    if (WashOrderList.TryGetValue(finishedMCOrderID, out tOrder))
                    {
                        // Orders that have already been triggered stay in the list so their cancel
                        // and resubmit can still be tracked, until they end filled, cancelled or rejected.
                        if (tOrder.washOrderState == WashOrderStatus.None || tOrder.washOrderState == WashOrderStatus.FullFilled || tOrder.washOrderState == WashOrderStatus.Canceled || tOrder.washOrderState == WashOrderStatus.Rejected)
                        {

                            lock (WashOrderList)
                            {
                                WashOrderList.Remove(finishedMCOrderID);
                            }
                            this.TradingCenter.WriteLogMsg(MessageLevel.Message, string.Format("WM 移除Order {0}", finishedMCOrderID));
                        }
                        else
                        {
                            // A triggered order stays listed. It leaves only when a later
                            // RemoveOrder is drained while its state is filled, cancelled or
                            // rejected, as setDisableOrderState arranges.
                            this.TradingCenter.WriteLogMsg(MessageLevel.Message, string.Format("WM 移除Order {0}失敗，委託已觸價", finishedMCOrderID));
                        }
                    }
                }
                washOrderFlag = false;
            }
            catch (Exception ex)
            {
                this.WriteToLog(MessageLevel.Error, "ChkAddCancelList exception=" + ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Empty names are ignored. This is the only path that checks orders against prices, so
        /// orders trigger only on ticks that arrive through here.
        /// </summary>
        public void setCorrentPrice(String symbolname, double price, DateTime tickTime)
        {
            if (string.IsNullOrEmpty(symbolname) == false)
            {
                String symbolkey = GetBrokerSymbolKey(symbolname);
                SymbolPrice sp = null;
                if (this.SymbolPriceList.TryGetValue(symbolkey, out sp))
                {
                    sp.Price = price;
                }
                else
                {
                    sp = new SymbolPrice(symbolkey, symbolname, price);
                    this.SymbolPriceList.Add(symbolkey, sp);
                }
                chkOrderPrice(symbolkey, price, tickTime);
            }
        }

        /// <summary>
        /// 只供CancelOrder使用，要找出清洗price時使用的Symbol名稱 
        /// </summary>
        public double GetCurrentPrice(String symbolname)
        {
            if (string.IsNullOrEmpty(symbolname) == false)
            {
                String symbolkey = GetBrokerSymbolKey(symbolname);
                SymbolPrice sp = null;
                if (this.SymbolPriceList.TryGetValue(symbolkey, out sp))
                {
                    return sp.Price;
                }

            }
            return 0;
        }

        public bool GetCurrentPrice(String symbolname, out SymbolPrice sp_)
        {
            SymbolPrice sp = null;
            if (string.IsNullOrEmpty(symbolname) == false)
            {
                String symbolkey = GetBrokerSymbolKey(symbolname);
                if (this.SymbolPriceList.TryGetValue(symbolkey, out sp))
                {
                    sp_ = sp;
                    return true;
                }

            }
            sp_ = sp;
            return false;
        }

        /// <summary>
        /// 直接以名稱取資料，失敗傳回0
        /// </summary>
        public double getMarketPriceByExchangeSymbol(String SymbolExchange, String SymbolName)
        {
            // Uses the same key format as GetBrokerSymbolKey, but takes the two parts directly
            // without parsing.
            String symbolkey = string.Format("{0}_{1}", SymbolExchange, SymbolName);
            SymbolPrice sp = null;
            if (this.SymbolPriceList.TryGetValue(symbolkey, out sp))
            {
                return sp.Price;
            }

            return 0;
        }

        public void CleanPrice()
        {
            // Only prices are dropped. Watched orders stay and wait for fresh ticks.
            this.SymbolPriceList.Clear();
        }

        public void AddOrders(WashOrder washOrder)
        {
            // The order is not watched until ChkAddCancelList drains the queue.
            NewOrderQueue.Enqueue(washOrder);
            TradingCenter.WriteLogMsg(MessageLevel.Message, "WM  AddOrders Enqueue:" + washOrder.MCOrderID);
        }

        public void RemoveOrder(int MCOrderID)
        {
            FinishQueue.Enqueue(MCOrderID);
            TradingCenter.WriteLogMsg(MessageLevel.Message, "WM RemoveOrder Enqueue:" + MCOrderID);
        }

        public void chgMCOrderID(int oldMCOrderID, int newMCOrderID)
        {
        }

        /// <summary>
        /// Only orders already in WashOrderList are updated; an order still waiting in
        /// NewOrderQueue keeps its old ID.
        /// </summary>
        public void ChgAPOrderID(int MCOrderID, int newAPorderID, int oldAPOrderId)
        {
            WashOrder tOrder = null;
            if (WashOrderList.TryGetValue(MCOrderID, out tOrder))
            {
                tOrder.APOrderID = newAPorderID;
            }
        }

        public void SendNewOrder(WashOrder w)
        {
            try
            {
                // When the trading center refuses the order, it is marked Rejected and queued for
                // removal, and nothing is sent.
                if (!TradingCenter.ChkForWM(w.MCOrderID))
                {
                    TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][MCOrderID:{2}] 委託狀態異常，洗價不送單，從洗價機移除", w.APTrderID, w.APOrderID, w.MCOrderID));
                    w.StateChange(WashOrderStatus.Rejected);
                    RemoveOrder(w.MCOrderID);
                    return;
                }


                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}]Marker Preparation SendNewOrder傳送中1", w.APTrderID, w.APOrderID));

                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}]Marker Preparation SendNewOrder InvokeRequired:{2}", w.APTrderID, w.APOrderID, InvokeRequired));
                EventHandler<EventArgs> BaseMarketOrderSender = (sender, e) =>
                {
                    APTrader tTrader;
                    MethodInvoker sendMarketOrder = null;
                    // When called off the control's thread, the work is posted with BeginInvoke,
                    // so this method returns before the cancel and placement happen. Exceptions
                    // inside the posted delegate do not reach the catch below.
                    if (InvokeRequired)
                    {
                        sendMarketOrder = delegate ()
                        {
                            int oldAPOrderID = w.APOrderID;
                            // Limit and Stop orders become market orders, and StopLimit becomes a
                            // limit order at StopLimitPrice_. The type changes before the trader
                            // lookup, so it stays changed even when no trader is found.
                            switch (w.SOrder.PType_)
                            {
                                case OrderPType.Stop:
                                case OrderPType.Limit:
                                    w.SOrder.PType_ = OrderPType.Market;
                                    break;
                                case OrderPType.StopLimit:
                                    w.SOrder.PType_ = OrderPType.Limit;
                                    w.SOrder.Price_ = w.SOrder.StopLimitPrice_;
                                    break;
                            }

                            APTrader trader;
                            if (TradingCenter.TryGetTrader(w.APTrderID, out trader))
                            {
                                w.StateChange(WashOrderStatus.CancelSending);
                                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}]MarketCancelOrder 傳送中1", w.APTrderID, w.APOrderID, trader.StrategyName));
                                // The old order is cancelled before the replacement is placed.
                                // Without that, both could stay live at the broker.
                                TradingCenter.CancelOrder(trader, w.APOrderID);
                                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}]MarketSendNewOrder 傳送中1", w.APTrderID, w.APOrderID, trader.StrategyName));
                                APOrder placedOrder;

                                w.SOrder.WashOrderFlag = true;
                                String rejectMsg;
                                // SOrder is a field so it can be passed by ref, which lets
                                // PlaceOrder change it.
                                int newAPOrderID = TradingCenter.PlaceOrder(trader, ref w.SOrder, out placedOrder,out rejectMsg);
                                if (string.IsNullOrEmpty(rejectMsg))
                                {
                                    (this.TradingCenter as FENBEREL.BaseImplFENBEREL).changAPOrderID(w.MCOrderID, newAPOrderID, oldAPOrderID, false);
                                    w.APOrderID = newAPOrderID;
                                    w.StateChange(WashOrderStatus.NewOrderSending);
                                }
                                else //送單被Reject時回報OrderUpdate
                                {
                                    // The new thread's Invoke waits until the control's thread is
                                    // free, so the error report runs after this delegate has
                                    // finished. The report uses oldAPOrderID because no new order
                                    // exists.
                                    ThreadStart reportReject = delegate ()
                                    {

                                        Invoke((MethodInvoker)delegate ()
                                        {
                                            (this.TradingCenter as FENBEREL.BaseImplFENBEREL).OnOrderState(trader, w.BrokerSymbolName, w.Acccount, oldAPOrderID, ATPluginInterface.MTPA_OrdrsStatus.Error_, 0, 0, 0, "", rejectMsg);
                                        });
                                    };
                                    Thread rejectReportThread = new Thread(reportReject);
                                    rejectReportThread.Start();

                                }
                                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}] OldAPOrderID=[{2}]", w.APTrderID, newAPOrderID, oldAPOrderID));
                            }
                            else
                            {
                                TradingCenter.WriteLogMsg(MessageLevel.Message, "APTrader 不存在");
                            }

                        };
                        BeginInvoke(sendMarketOrder);
                    }
                    else
                    {
                        //在MC執行緒中執行
                        int oldAPOrderID = w.APOrderID;
                        switch (w.SOrder.PType_)
                        {
                            case OrderPType.Stop:
                            case OrderPType.Limit:
                                w.SOrder.PType_ = OrderPType.Market;
                                break;
                            case OrderPType.StopLimit:
                                w.SOrder.PType_ = OrderPType.Limit;
                                w.SOrder.Price_ = w.SOrder.StopLimitPrice_;
                                break;
                        }

                        if (TradingCenter.TryGetTrader(w.APTrderID, out tTrader))
                        {
                            w.StateChange(WashOrderStatus.CancelSending);
                            TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}]MarkertCancelOrder 傳送中2", w.APTrderID, w.APOrderID, tTrader.StrategyName));
                            TradingCenter.CancelOrder(tTrader, w.APOrderID);
                            TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}]MarkertSendNewOrder 傳送中2", w.APTrderID, w.APOrderID, tTrader.StrategyName));
                            APOrder order;
                            string rejectMessage;
                            int APOrderID = TradingCenter.PlaceOrder(tTrader, ref w.SOrder, out order, out rejectMessage);
                            if (string.IsNullOrEmpty(rejectMessage))
                            {
                                (this.TradingCenter as FENBEREL.BaseImplFENBEREL).changAPOrderID(w.MCOrderID, APOrderID, oldAPOrderID, false);

                                w.APOrderID = APOrderID;
                            }
                            else //送單被Reject時回報OrderUpdate
                            {
                                (this.TradingCenter as FENBEREL.BaseImplFENBEREL).OnOrderState(tTrader, w.BrokerSymbolName, w.Acccount, oldAPOrderID, ATPluginInterface.MTPA_OrdrsStatus.Error_, 0, 0, 0, "", rejectMessage);
                            }

                            TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}][{2}] OldAPOrderID=[{2}]", w.APTrderID, APOrderID, oldAPOrderID));
                        }
                        else
                        {
                            TradingCenter.WriteLogMsg(MessageLevel.Message, "APTrader 不存在");
                        }
                    }
                    TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}]Marker SendNewOrder結束", w.APTrderID, w.APOrderID));
                };
                BaseMarketOrderSender(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                TradingCenter.WriteLogMsg(MessageLevel.Message, String.Format("[{0}:{1}]Market SendNewOrder Exception={2}", w.APTrderID, w.APOrderID, ex.Message + "_" + ex.StackTrace));
            }
        }

        /// <summary>
        /// Returns false with None for unlisted orders, so callers must check the bool rather than
        /// the state.
        /// </summary>
        public bool chkDisableOrderState(int MCOrderID, out WashOrderStatus state)
        {
            WashOrder order;
            if (this.WashOrderList.TryGetValue(MCOrderID, out order))
            {
                state = order.washOrderState;
                return true;
            }
            else
            {
                state = WashOrderStatus.None;
                return false;
            }


        }


        public bool chkDisableOrderStateWithMarket(int MCOrderID, out WashOrderStatus state, out bool isMarket)
        {
            WashOrder order;
            if (this.WashOrderList.TryGetValue(MCOrderID, out order))
            {
                state = order.washOrderState;
                // isSetMarket is true only after setSOrder was given a market order.
                isMarket = order.isSetMarket;
                return true;
            }
            else
            {
                state = WashOrderStatus.None;
                isMarket = false;
                return false;
            }


        }

        /// <summary>
        /// Unlisted orders may always be cancelled. Listed ones use CancelByMC, which starts false
        /// because the constructor does not set it.
        /// </summary>
        public bool isAllowCancelByMC(int MCOrderID)
        {
            WashOrder order;
            if (this.WashOrderList.TryGetValue(MCOrderID, out order))
            {
                return order.CancelByMC;
            }
            return true;
        }

        public void setDisableOrderState(int MCOrderID, WashOrderStatus state)
        {
            WashOrder order;
            if (this.WashOrderList.TryGetValue(MCOrderID, out order))
            {
                // Only triggered orders, at CancelSending or later, accept outside state changes.
                // FullFilled and Rejected also queue removal; Canceled does not.
                if (order.washOrderState >= WashOrderStatus.CancelSending)
                {
                    this.TradingCenter.WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] WM 狀態修改 {2} to {3}", order.APTrderID, order.APOrderID, order.washOrderState, state));
                    order.washOrderState = state;
                    if (state == WashOrderStatus.FullFilled || state == WashOrderStatus.Rejected)
                        RemoveOrder(MCOrderID);
                }
            }
        }

        public void ModifyDisableOrder(int MCOrderID, SNewOrder newSOrder)
        {
            WashOrder order;
            if (this.WashOrderList.TryGetValue(MCOrderID, out order))
            {
                // Replacing the order with a market order also marks it Submitted and sets
                // isSetMarket.
                order.setSOrder(newSOrder);

            }
        }
        /// <summary>
        /// 斷線或開盤情形時要清除原有的DisableOrders
        /// </summary>
        /// <param name="strMarket">國內 or 國外</param>
        public void CleanDisableOrders(string strMarket)
        {
            // "國內" selects orders whose trader's SymbolMarket is "台灣期貨" or "台灣證券", and "國外"
            // selects all other markets. Orders with no trader found are kept. Any other value
            // clears the whole list.
            if (strMarket == "國內" || strMarket == "國外")
            {
                APTrader tTrader;
                // IDs are collected first because removing from WashOrderList inside its foreach
                // would throw.
                List<int> tOrders = new List<int>();
                foreach (WashOrder w in this.WashOrderList.Values)
                {
                    if (this.TradingCenter.TryGetTrader(w.APTrderID, out tTrader))
                    {
                        string strAP2MarketName = tTrader.SymbolMarket.ToString();
                        if ((strMarket == "國內" && ((strAP2MarketName == "台灣期貨") || (strAP2MarketName == "台灣證券"))) ||
                            (strMarket == "國外" && (strAP2MarketName != "台灣期貨") && (strAP2MarketName != "台灣證券")) || strMarket == "All")
                        {
                            tOrders.Add(w.MCOrderID);
                        }
                    }
                }
                foreach (int i in tOrders)
                {
                    lock (WashOrderList)
                    {
                        WashOrderList.Remove(i);
                    }
                    WriteToLog(MessageLevel.Message, "WM移除委託:" + i);
                }
                tOrders.Clear();
            }
            else
            {
                WashOrderList.Clear();
                this.WriteToLog(MessageLevel.Message, "WM 清除所有委託");
            }
        }

        /// <summary>
        /// While a scan runs, this returns a busy message instead of walking the list; otherwise it
        /// returns entries such as "[12: None] | ".
        /// </summary>
        public string getCurrentOrders()
        {
            try
            {
                if (washOrderFlag == false)
                {
                    String s = "下單機洗價中的Orders：";
                    for (int i = 0; i < this.WashOrderList.Count; i++)
                    {
                        s += string.Format("[{0}: {1}] | ", this.WashOrderList.Values[i].MCOrderID, this.WashOrderList.Values[i].washOrderState);
                    }
                    return s;
                }
                else
                {
                    return "目前洗價Orders修改中";
                }
            }
            catch (Exception ex)
            {
                return string.Format("取得內容  disableOrderFlag:{0}, Exception:{1}", washOrderFlag, ex.Message);
            }
        }
    }

    /// <summary>
    /// One order being watched: the IDs on both sides, the broker symbol it is priced against, the
    /// order it will resend, and its progress through WashOrderStatus.
    /// </summary>
    public class WashOrder
    {
        private int MCTrderID_;
        public int MCTrderID
        {
            get { return MCTrderID_; }
        }
        private int APTrderID_;
        public int APTrderID
        {
            get
            {
                return APTrderID_;
            }
        }
        private int MCOrderID_;
        public int MCOrderID
        {
            get
            {
                return MCOrderID_;
            }
            set { MCOrderID_ = value; }
        }
        private int APOrderID_;
        public int APOrderID
        {
            get
            {
                return APOrderID_;
            }
            set { APOrderID_ = value; }
        }
        /// <summary>
        /// Kept as a public field so SendNewOrder can pass it by ref to PlaceOrder.
        /// </summary>
        public SNewOrder SOrder;

        public int Limit2MktSecs;
        public bool CancelByMC;
        public string BrokerSymbolName;
        public string BrokerSymbolKey;
        public WashOrderStatus washOrderState;
        public bool IsMCCancelRequest;
        public bool IsMcSendNewRequest;
        public string Acccount;
        public bool CancelSend;

        public bool isSetMarket;

        public WashOrder(int mcTraderID, int aptraderID, int mcOrderID, int aporderID, SNewOrder sorder, string SymbolName, string account)
        {
            this.MCTrderID_ = mcTraderID;
            this.APTrderID_ = aptraderID;
            this.MCOrderID_ = mcOrderID;
            this.APOrderID_ = aporderID;
            this.SOrder = sorder;
            this.BrokerSymbolName = SymbolName;
            this.Acccount = account;
            // The key is computed once here, so each tick compares strings instead of parsing the
            // symbol again.
            this.BrokerSymbolKey = WashMachine.GetBrokerSymbolKey(SymbolName);
        }




        /// <summary>
        /// Assigns the state directly, with no ordering check.
        /// </summary>
        public void StateChange(WashOrderStatus newState)
        {
            this.washOrderState = newState;
        }

        /// <summary>
        /// Only a market replacement changes the state; other types keep the current state and
        /// leave isSetMarket as it is.
        /// </summary>
        public void setSOrder(SNewOrder sorder)
        {
            this.SOrder = sorder;
            if (SOrder.PType_ == OrderPType.Market) //如果改完是市價，則status是Submitted
            {
                this.washOrderState = WashOrderStatus.Submitted;
                this.isSetMarket = true;
            }

        }

        private delegate void DisableOrderStateChage(WashOrderStatus newState);
    }
}
