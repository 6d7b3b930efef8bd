using System;
using System.Collections.Generic;
using System.Threading;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    /// <summary>
    /// One logon to a broker, made by the broker's IBrokerConnectionCreater for one BrokerConnectionParam.
    /// Connect logs on (ConnectToBroker); the broker class calls SetAccReady with the logon's accounts, which
    /// go to the trading center (OnAccReady, then state Inited); each account's orders and inventory are then
    /// queried, and when every query has answered (AdjQueryingRequestsCount) the state becomes Connected.
    /// Every state change goes to the trading center's OnBrokerConnectionState. A link lost after the accounts
    /// were ready makes the connection Offline and it logs on again after ReconnectDelayMs.
    /// </summary>
    public class BrokerConnection
    {
        public enum LogDetailFlagType
        {
            None,
            Open,
            Detail
        }

        private readonly object lock_ = new object();
        private readonly BaseTradingCenter tradingCenter_;
        private BrokerConnectionState state_ = BrokerConnectionState.Disconnected;
        private string apiLogPath_ = string.Empty;
        private int queryingRequests_;
        private bool querySending_;
        private bool accReady_;
        private bool userDisconnect_;
        private bool waitToDisconnect_;
        private Timer reconnectTimer_;
        private readonly HashSet<string> inventoryKeys_ = new HashSet<string>();

        public BrokerWorkingOrders WorkingOrders_ = new BrokerWorkingOrders();
        public BrokerTDayUnchangeWorkingOrders TDayUnchangeWorkingOrders_ = new BrokerTDayUnchangeWorkingOrders();
        public AccTDayOrderKeys AccTDayOrderKeys_ = new AccTDayOrderKeys();

        /// <summary>
        /// Wait before logging on again after the link was lost.
        /// </summary>
        public int ReconnectDelayMs = 10000;

        public BrokerConnection(BrokerConnectionParam param, BaseTradingCenter tradingCenter)
        {
            ConnectionParam = param;
            tradingCenter_ = tradingCenter;
            AccRecs = new AccRecs();
        }

        public BrokerConnectionParam ConnectionParam { get; private set; }
        public BaseTradingCenter TradingCenter
        {
            get { return tradingCenter_; }
        }
        /// <summary>
        /// The accounts of the last logon.
        /// </summary>
        public AccRecs AccRecs { get; private set; }

        /// <summary>
        /// From the trading center's CommonSettings.LogDetailFlag: Detail (3) and above log query results too.
        /// </summary>
        public LogDetailFlagType LogDetailFlag
        {
            get
            {
                CommonSettings cs = (tradingCenter_ == null) ? null : tradingCenter_.CommonSettings;
                if (cs == null)
                    return LogDetailFlagType.Open;
                if (cs.LogDetailFlag >= LogDetailLevel.Detail)
                    return LogDetailFlagType.Detail;
                return (cs.LogDetailFlag > LogDetailLevel.None) ? LogDetailFlagType.Open : LogDetailFlagType.None;
            }
        }

        // Trading center -> broker side
        public BrokerConnectionState State
        {
            get { return state_; }
        }

        public bool IsConnected
        {
            get { return state_ == BrokerConnectionState.Connected; }
        }

        /// <summary>
        /// Logs on; does nothing while connected or connecting. A logon that fails at once gives Disconnected.
        /// </summary>
        public void Connect()
        {
            lock (lock_)
            {
                if (state_ != BrokerConnectionState.Disconnected)
                    return;
                userDisconnect_ = false;
                waitToDisconnect_ = false;
            }
            CommonSettings cs = (tradingCenter_ == null) ? null : tradingCenter_.CommonSettings;
            if (!ConnectToBroker((cs == null) ? string.Empty : cs.LogPath))
                SetConnectionState(BrokerConnectionState.Disconnected, "連線失敗");
        }

        /// <summary>
        /// Logs out; while sends still wait for their results the state is WaitToDisconnecting and the logout
        /// follows when they have all arrived (SendingOrdersFinished).
        /// </summary>
        public void Disconnect()
        {
            lock (lock_)
            {
                userDisconnect_ = true;
                StopReconnectTimer();
                if (state_ == BrokerConnectionState.Disconnected)
                    return;
            }
            SetConnectionState(BrokerConnectionState.Disconnecting, "中斷連線中");
            if (!DisconnectToBroker())
            {
                waitToDisconnect_ = true;
                SetConnectionState(BrokerConnectionState.WaitToDisconnecting, "等待委託回報後中斷連線");
            }
        }

        /// <summary>
        /// Sends a new order on this connection. False: it was not sent or the broker refused it at once;
        /// msgReject says why (the order is then rejected and its owner is not called). True: msgReject is
        /// empty and what follows comes to the order's owner.
        /// </summary>
        public bool SendNewOrder(BrokerOrder order, out string msgReject)
        {
            order.BrokerConnection = this;
            if (!IsConnected)
            {
                msgReject = "券商尚未連線完成,無法下單";
                order.SetSendRefused(msgReject);
                return false;
            }
            string sendResult = null;
            bool ok = false;
            order.SetSent();
            order.syncSending_ = true;
            WorkingOrders_.AddBrokerOrder(order);
            try
            {
                ok = SendNewBrokerOrder(order, out sendResult);
            }
            finally
            {
                order.syncSending_ = false;
            }
            if (!ok)
            {
                WorkingOrders_.RemoveBrokerOrder(order);
                msgReject = (order.ResultCode != 0 && !string.IsNullOrEmpty(order.LastMessage)) ? order.LastMessage : string.Format("送單失敗:{0}", sendResult);
                order.SetSendRefused(msgReject);
                WriteLogMsg(MessageLevel.CONNECT, msgReject);
                return false;
            }
            msgReject = string.Empty;
            return true;
        }

        /// <summary>
        /// Sends a cancel for a working order; the cancelled quantity comes to the order's owner when reported.
        /// </summary>
        public BrokerCancelState CancelOrder(BrokerOrder order)
        {
            if (order == null || !order.IsWorkingOrder)
                return BrokerCancelState.NotWorkingOrder;
            if (!IsConnected)
                return BrokerCancelState.NotConnected;
            if (order.SetCancelPending(true))
                return BrokerCancelState.CancelSending;
            SendCancelOrder(order);
            return order.IsCancelPending ? BrokerCancelState.CancelSent : BrokerCancelState.CancelFailed;
        }

        public virtual void Dispose()
        {
            lock (lock_)
                StopReconnectTimer();
            ClearOrders();
        }

        public void WriteLogMsg(MessageLevel level, string text)
        {
            if (tradingCenter_ != null)
                tradingCenter_.WriteLogMsg(level, text);
        }

        /// <summary>
        /// ConnectionParam.HostParam is "host:port"; without a port, port is 0.
        /// </summary>
        public void Host2IpPort(out string host, out int port)
        {
            string hp = (ConnectionParam == null || ConnectionParam.HostParam == null) ? string.Empty : ConnectionParam.HostParam.Trim();
            int colon = hp.LastIndexOf(':');
            port = 0;
            if (colon < 0 || !int.TryParse(hp.Substring(colon + 1).Trim(), out port))
            {
                host = hp;
                return;
            }
            host = hp.Substring(0, colon).Trim();
        }

        /// <summary>
        /// Starts the logon; the broker class reports its outcome (SetAccReady or SetConnectionState).
        /// </summary>
        public virtual bool ConnectToBroker(string apiLogPath)
        {
            apiLogPath_ = apiLogPath;
            SetConnectionState(BrokerConnectionState.Connecting, "連線中");
            return true;
        }

        public virtual bool DisconnectToBroker()
        {
            lock (lock_)
            {
                waitToDisconnect_ = false;
                accReady_ = false;
                StopReconnectTimer();
            }
            SetConnectionState(BrokerConnectionState.Disconnected, "已中斷連線");
            return true;
        }

        protected virtual void QueryInventory(AccRec accRec)
        {
        }

        protected virtual void QueryOrders(AccRec accRec)
        {
        }

        private static bool IsForeign(BrokerOrder order)
        {
            SymbolMarket market = MarketLoader.GetSymbolMarket(order.BrokerSymbol);
            return market != null && (market.AccMarket & AccMarket.FrFut) != AccMarket.None;
        }

        /// <summary>
        /// Forgets the working orders of every market (their accounts still know them for the next order query).
        /// </summary>
        protected virtual void ClearOrders()
        {
            WorkingOrders_.TakeAll(null);
            TDayUnchangeWorkingOrders_.TakeAll(null);
        }

        /// <summary>
        /// Forgets the working orders of foreign futures.
        /// </summary>
        protected virtual void ClearForeignOrders()
        {
            WorkingOrders_.TakeAll(IsForeign);
            TDayUnchangeWorkingOrders_.TakeAll(IsForeign);
        }

        /// <summary>
        /// Logs on again with the last log path.
        /// </summary>
        protected virtual void Reconnect()
        {
            ConnectToBroker(apiLogPath_);
        }

        protected virtual bool SendNewBrokerOrder(BrokerOrder order, out string sendResult)
        {
            sendResult = order.SetUnknowBrokerOrder(GetType().Name);
            return false;
        }

        protected virtual void SendCancelOrder(BrokerOrder order)
        {
        }

        /// <summary>
        /// Every send has its result: a logout that waited for them happens now.
        /// </summary>
        protected virtual void SendingOrdersFinished()
        {
            if (waitToDisconnect_)
                DisconnectToBroker();
        }

        /// <summary>
        /// Counts the queries still unanswered (+1 sent, -1 answered). When none is left after SetAccReady has
        /// sent them all, orders of the previous session that the order query did not list have had their
        /// trading day changed, and the connection is Connected.
        /// </summary>
        public void AdjQueryingRequestsCount(int delta)
        {
            lock (lock_)
            {
                queryingRequests_ += delta;
                if (querySending_ || queryingRequests_ > 0 || state_ != BrokerConnectionState.Inited)
                    return;
                queryingRequests_ = 0;
            }
            foreach (BrokerOrder order in TDayUnchangeWorkingOrders_.TakeAll(null))
            {
                if (!AccTDayOrderKeys_.Contains(order.AccRec, order.TDay, order.SeqNo))
                    order.SetTDayChanged();
            }
            SetConnectionState(BrokerConnectionState.Connected, "連線完成");
        }

        /// <summary>
        /// Reports a state to the trading center. BrokerDisconnected (link lost or failed) becomes Offline with a
        /// reconnect when the accounts had been ready and nobody asked to disconnect, else Disconnected.
        /// </summary>
        public void SetConnectionState(BrokerConnectionState state, string message)
        {
            lock (lock_)
            {
                if (state == BrokerConnectionState.BrokerDisconnected)
                {
                    if (accReady_ && !userDisconnect_)
                    {
                        state = BrokerConnectionState.Offline;
                        StopReconnectTimer();
                        reconnectTimer_ = new Timer(OnReconnectTimer, null, ReconnectDelayMs, Timeout.Infinite);
                    }
                    else
                    {
                        state = BrokerConnectionState.Disconnected;
                    }
                }
                state_ = state;
            }
            WriteLogMsg(MessageLevel.CONNECT, string.Format("{0}: {1}", state, message));
            if (tradingCenter_ != null)
                tradingCenter_.OnBrokerConnectionState(this, state, message);
        }

        private void StopReconnectTimer()
        {
            if (reconnectTimer_ != null)
            {
                reconnectTimer_.Dispose();
                reconnectTimer_ = null;
            }
        }

        private void OnReconnectTimer(object arg)
        {
            lock (lock_)
            {
                StopReconnectTimer();
                if (userDisconnect_ || state_ != BrokerConnectionState.Offline)
                    return;
            }
            SetConnectionState(BrokerConnectionState.Reconnecting, "重新連線中");
            Reconnect();
        }

        /// <summary>
        /// The logon's accounts are ready: they go to the trading center, then each account's orders and
        /// inventory are queried. Orders still working from before wait in TDayUnchangeWorkingOrders_ for the
        /// order query to list them.
        /// </summary>
        public void SetAccReady(AccRecs accRecs)
        {
            AccRecs = accRecs;
            lock (lock_)
            {
                accReady_ = true;
                queryingRequests_ = 0;
                querySending_ = true;
            }
            lock (inventoryKeys_)
                inventoryKeys_.Clear();
            if (tradingCenter_ != null)
                tradingCenter_.OnAccReady(this, accRecs);
            SetConnectionState(BrokerConnectionState.Inited, "帳號登入完成,查詢委託及庫存中");
            foreach (BrokerOrder order in WorkingOrders_.TakeAll(null))
                TDayUnchangeWorkingOrders_.AddBrokerOrder(order);
            try
            {
                foreach (AccRec accRec in accRecs)
                {
                    QueryOrders(accRec);
                    QueryInventory(accRec);
                }
            }
            finally
            {
                lock (lock_)
                    querySending_ = false;
                AdjQueryingRequestsCount(0);
            }
        }

        /// <summary>
        /// A position the broker reports (quantity signed: + buy, - sell) goes to the trading center.
        /// isResetQty: the row gives the symbol's whole position; otherwise only the symbol's first row in this
        /// query replaces the position and later rows add to it.
        /// </summary>
        public void AddInventory(AccRec accRec, BrokerSymbol bsymb, int qty, bool isResetQty)
        {
            bool first;
            lock (inventoryKeys_)
                first = inventoryKeys_.Add(accRec.AccKey + "|" + bsymb.SymbolKey);
            if (tradingCenter_ != null)
                tradingCenter_.AddInventoryOutsideOrd(accRec, bsymb, InventoryKind.Net, qty, 0, isResetQty || first);
        }
    }
}
