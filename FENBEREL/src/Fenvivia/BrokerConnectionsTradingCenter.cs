/*
 * Runs the trading center over broker connections. Creaters are registered by broker name before
 * Initialize, which hands each of them this center; Connect then reads the stored parameters and
 * asks the matching creater for one connection per enabled entry. The connections report back
 * through OnBrokerConnectionState and OnAccReady, which track the running connect attempt, the
 * latest state and the latest accounts. CreateTrader ties an account to a host symbol name through
 * a cache of name-to-key mappings that GetSymbolMaps revalidates, and Uninitialize disconnects
 * everything and deletes all traders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    /// <summary>
    /// The trading center over broker connections: one connection per stored BrokerConnectionParam, made by the
    /// creater registered under its broker name; the accounts they report; traders on those accounts.
    /// </summary>
    public class BrokerConnectionsTradingCenter : BaseTradingCenter
    {
        /// <summary>
        /// Keyed by the BrokerName stored in each parameter; registering the same name again
        /// replaces its creater.
        /// </summary>
        private readonly Dictionary<string, IBrokerConnectionCreater> creaters_ = new Dictionary<string, IBrokerConnectionCreater>();
        private readonly List<BrokerConnection> connections_ = new List<BrokerConnection>();
        /// <summary>
        /// Host symbol name to the broker symbol key it was first resolved to; CreateTrader and
        /// GetSymbolMaps lock the dictionary itself while using it.
        /// </summary>
        private readonly Dictionary<string, string> symbolMaps_ = new Dictionary<string, string>();
        private AccRecs accRecs_ = new AccRecs();
        /// <summary>
        /// Volatile, so a flag set on one thread is seen by reads on other threads without a lock.
        /// </summary>
        private volatile bool isProfessional_;
        /// <summary>
        /// True only from the moment Connect starts the connections until the first Connected or
        /// the first reported failure; it decides whether a disconnect message counts as a connect
        /// failure.
        /// </summary>
        private bool connecting_;
        private readonly string caption_;
        private LayoutType layout_;
        private BrokerConnectionState connectionState_;

        public bool dataFeedThredWorking;
        public string ArkLogonID_;
        public string DefAccount_;
        public IEnumerable<string> removeSubscribeSymbol = new List<string>();
        /// <summary>
        /// Host symbol to every broker key added for it; AddApSymbolToSymbolKeyMap locks this
        /// dictionary while changing it.
        /// </summary>
        public Dictionary<string, List<string>> ApSymbolToSymbolKeysMaps = new Dictionary<string, List<string>>();
        public CheckOrdersDlg checkOrdersDlg_;

        public BrokerConnectionsTradingCenter(string commonRegKey, string defaultLogPath, string logPreFileName, Icon icon, string caption, bool checkWebVer)
            : base(commonRegKey, defaultLogPath, logPreFileName)
        {
            caption_ = caption;
            checkOrdersDlg_ = new CheckOrdersDlg();
        }

        public string BrokerID { get; set; }

        /// <summary>
        /// The accounts of the connection that reported them last.
        /// </summary>
        public AccRecs AccRecs
        {
            get { return accRecs_; }
        }

        public void AddBrokerConnectionCreater(string name, IBrokerConnectionCreater creater)
        {
            creaters_[name] = creater;
        }

        public void SetLayout(LayoutType layout)
        {
            layout_ = layout;
        }

        /// <summary>
        /// Creaters must be registered before this call, since only those present now are
        /// initialized.
        /// </summary>
        public void Initialize()
        {
            foreach (IBrokerConnectionCreater creater in creaters_.Values)
                creater.Initialize(this);
            LoadStrategy();
            WriteLogMsg(MessageLevel.Message, "TradingCenter Initialize " + caption_);
        }

        /// <summary>
        /// Each connection is disconnected before it is disposed, and only then are the traders
        /// deleted.
        /// </summary>
        public void Uninitialize()
        {
            foreach (BrokerConnection conn in connections_)
            {
                conn.Disconnect();
                conn.Dispose();
            }
            connections_.Clear();
            foreach (APTrader trader in Traders)
                DeleteTrader(trader.APTraderID);
            DisposeInvoker();
            WriteLogMsg(MessageLevel.Message, "TradingCenter Uninitialize");
        }

        //=================================================================
        // Connections
        //-----------------------------------------------------------------
        public bool IsConnected
        {
            // An empty list counts as not connected; otherwise every connection must report
            // connected.
            get { return connections_.Count > 0 && connections_.TrueForAll(c => c.IsConnected); }
        }

        /// <summary>
        /// Makes and connects one connection per enabled stored parameter (those a successful login saved).
        /// </summary>
        public virtual void Connect()
        {
            // Old connections are disposed and dropped before the registry is read again, so a
            // second Connect never keeps connections from the first.
            foreach (BrokerConnection old in connections_)
                old.Dispose();
            connections_.Clear();
            BrokerConnectionParams ps = BrokerConnectionParams.Load(CommonRegKey);
            foreach (BrokerConnectionParam p in ps)
            {
                IBrokerConnectionCreater creater;
                // Disabled entries are skipped, and an entry whose broker name has no creater is
                // only logged.
                if (!p.Enabled)
                    continue;
                if (creaters_.TryGetValue(p.BrokerName, out creater))
                    connections_.Add(creater.CreateBrokerConnection(p, this));
                else
                    WriteLogMsg(MessageLevel.Message, "不支援的券商:" + p.BrokerName);
            }
            // With nothing to connect, the failure is reported and connecting_ stays false.
            if (connections_.Count == 0)
            {
                SetConnectFail("沒有連線參數，請先登入");
                return;
            }
            // Set before any Connect call, so a failure reported during one of those calls is
            // already treated as a connect failure.
            connecting_ = true;
            // Loops over a copy, so the loop is not disturbed if the list changes while a
            // connection is connecting.
            foreach (BrokerConnection conn in connections_.ToArray())
                conn.Connect();
        }

        public void Disconnect()
        {
            // Cleared first, so the Disconnected states that follow are not reported as connect
            // failures.
            connecting_ = false;
            foreach (BrokerConnection conn in connections_.ToArray())
                conn.Disconnect();
            OnAfterDisconnectClick();
        }

        protected virtual void OnAfterDisconnectClick()
        {
            WriteLogMsg(MessageLevel.Message, "中斷連線");
        }

        public override void OnBrokerConnectionState(BrokerConnection conn, BrokerConnectionState state, string message)
        {
            base.OnBrokerConnectionState(conn, state, message);
            // The first Connected from any connection ends the attempt. Until then, a Disconnected
            // or BrokerDisconnected that carries a message is reported through SetConnectFail, and
            // the attempt ends so later messages are not reported again. Every state, these
            // included, is then passed to SetConnectionState.
            if (state == BrokerConnectionState.Connected)
            {
                connecting_ = false;
            }
            else if (connecting_ && !string.IsNullOrEmpty(message) && (state == BrokerConnectionState.Disconnected || state == BrokerConnectionState.BrokerDisconnected))
            {
                connecting_ = false;
                SetConnectFail(message);
            }
            SetConnectionState(state);
        }

        public override void OnAccReady(BrokerConnection conn, AccRecs accRecs)
        {
            base.OnAccReady(conn, accRecs);
            // The latest report wins: with several connections, AccRecs holds only the accounts of
            // the one that reported last.
            accRecs_ = accRecs;
        }

        protected virtual void SetConnectFail(string errmsg)
        {
            WriteLogMsg(MessageLevel.Message, "連線失敗:" + errmsg);
        }

        protected virtual void SetConnectionState(BrokerConnectionState newstat)
        {
            connectionState_ = newstat;
        }

        /// <summary>
        /// Logs the orders still working before a disconnect.
        /// </summary>
        public void checkOrders()
        {
            // Only logs each working order with trader, order, symbol and quantity still open;
            // nothing is cancelled.
            foreach (APTrader trader in Traders)
            {
                foreach (APOrder apOrder in trader.WorkingOrders)
                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]尚有委託 {2} 未成交x{3}", trader.APTraderID, apOrder.APOrderID, apOrder.APSymbolID, apOrder.WorkLeavesQty));
            }
        }

        //=================================================================
        // Quote-service logon (professional users may place orders)
        //-----------------------------------------------------------------
        public bool IsProfessional
        {
            get { return isProfessional_; }
        }

        public void SetProfessional()
        {
            isProfessional_ = true;
        }

        public void UnSetProfessional()
        {
            isProfessional_ = false;
        }

        //=================================================================
        // Symbols
        //-----------------------------------------------------------------
        /// <summary>
        /// Maps the host's symbol names again (a name can move to another contract); the names whose contract
        /// changed are listed in removeSubscribeSymbol.
        /// </summary>
        public void GetSymbolMaps()
        {
            List<string> changed = new List<string>();
            lock (symbolMaps_)
            {
                // Walks a copy of the keys, because entries are removed from the dictionary inside
                // the loop.
                foreach (string name in new List<string>(symbolMaps_.Keys))
                {
                    BrokerSymbol bsymb = ToBrokerSymbol(name);
                    string key = (bsymb == null) ? null : bsymb.SymbolKey;
                    // A name that no longer maps gives a null key, which also differs, so it is
                    // dropped too; the next CreateTrader for that name resolves it afresh.
                    if (key != symbolMaps_[name])
                    {
                        changed.Add(name);
                        symbolMaps_.Remove(name);
                    }
                }
            }
            // The list is replaced, not added to, so it holds only the names changed by this call.
            removeSubscribeSymbol = changed;
        }

        /// <summary>
        /// The broker symbol of a host symbol name: TAIFEX codes (product, strike for options, month letter
        /// A-L, M-X for puts, last digit of the year: TXFL6, TXO18000X6), foreign codes (product, month letter
        /// F..Z, two-digit year: CLZ26), or a broker symbol key itself (TXF.202612). Null when it is none.
        /// </summary>
        public static BrokerSymbol ToBrokerSymbol(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
                return null;
            // Group 1 is a two-character code plus F or O, group 2 an optional five-digit strike,
            // group 3 the month letter, group 4 the last digit of the year.
            Match m = Regex.Match(symbolName, @"^([A-Z0-9]{2}[FO])(\d{5})?([A-X])(\d)$");
            if (m.Success)
            {
                // A to L give months 1 to 12, and M to X give 13 to 24, which marks a put; X gives
                // 24, that is a put in month 12.
                int month = m.Groups[3].Value[0] - 'A' + 1;
                bool put = month > 12;
                // With a strike the kind is .C or .P followed by the strike as a number, so
                // "08000" becomes 8000; a put letter without a strike is not a valid code and
                // gives null.
                string kind = string.Empty;
                if (m.Groups[2].Success)
                    kind = string.Format(".{0}{1}", put ? 'P' : 'C', int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
                else if (put)
                    return null;
                // Starting a year back and counting up picks the first year with the same last
                // digit, which lies between last year and eight years ahead: if the current year
                // ends in 5, digit 4 means last year and digit 6 next year.
                int year = DateTime.Now.Year - 1;
                while (year % 10 != m.Groups[4].Value[0] - '0')
                    year++;
                // Trace: TXO18000X6 gives product TXO, strike 18000 and month 24, so a put in
                // month 12, hence TXO.{year}12.P18000 with the year found from digit 6.
                return new BrokerSymbol(string.Format("{0}.{1}{2:D2}{3}", m.Groups[1].Value, year, put ? month - 12 : month, kind));
            }
            // Tried only when the TAIFEX form fails; the month is the letter's position in
            // FGHJKMNQUVXZ plus one and the year is 20 followed by the two digits, so CLZ26 gives
            // CL.202612.
            m = Regex.Match(symbolName, @"^([A-Z0-9]+?)([FGHJKMNQUVXZ])(\d{2})$");
            if (m.Success)
                return new BrokerSymbol(string.Format("{0}.20{1}{2:D2}", m.Groups[1].Value, m.Groups[3].Value, "FGHJKMNQUVXZ".IndexOf(m.Groups[2].Value[0]) + 1));
            BrokerSymbol bsymb = new BrokerSymbol(symbolName);
            // Anything else is parsed as a broker key; a name with a dot that still parses as a
            // stock is rejected.
            return (bsymb.Kind1 == BrokerSymbolKind.Stock && symbolName.IndexOf('.') >= 0) ? null : bsymb;
        }

        /// <summary>
        /// True when the key is new for that host symbol.
        /// </summary>
        public bool AddApSymbolToSymbolKeyMap(string apSymbolID, string brokerSymbolKey)
        {
            // Empty input is refused in the same way as a key already present.
            if (string.IsNullOrEmpty(apSymbolID) || string.IsNullOrEmpty(brokerSymbolKey))
                return false;
            lock (ApSymbolToSymbolKeysMaps)
            {
                List<string> keys;
                if (!ApSymbolToSymbolKeysMaps.TryGetValue(apSymbolID, out keys))
                {
                    keys = new List<string>();
                    ApSymbolToSymbolKeysMaps.Add(apSymbolID, keys);
                }
                // A key already listed for the symbol is not added twice.
                if (keys.Contains(brokerSymbolKey))
                    return false;
                keys.Add(brokerSymbolKey);
                return true;
            }
        }

        //=================================================================
        // Traders
        //-----------------------------------------------------------------
        /// <summary>
        /// A trader on the account of the parameters (branch, account, sub-account) for the host's symbol name;
        /// null with the reason when the account or the symbol is unknown.
        /// </summary>
        public APTrader CreateTrader(int apTraderID, TraderAdditionalParams par, string symbolName, out string msgReject)
        {
            msgReject = string.Empty;
            // The account is looked up through AccRec, not through the AccRecs of the last report.
            AccRec accRec = AccRec.TryGetAccRec(par.BranchID, par.AcNo, par.SubAcNo);
            if (accRec == null)
            {
                msgReject = string.Format("帳號({0}-{1}-{2})不存在", par.BranchID, par.AcNo, par.SubAcNo);
                return null;
            }
            BrokerSymbol bsymb;
            // Same lock as GetSymbolMaps, so a revalidation cannot run in the middle of a lookup.
            lock (symbolMaps_)
            {
                string key;
                // A cached key wins over a fresh parse, so a name keeps its first contract until
                // GetSymbolMaps drops it. A null name is looked up as empty and parses to null, so
                // null is never written as a key.
                bsymb = symbolMaps_.TryGetValue(symbolName ?? string.Empty, out key) ? new BrokerSymbol(key) : ToBrokerSymbol(symbolName);
                if (bsymb != null)
                    symbolMaps_[symbolName] = bsymb.SymbolKey;
            }
            // No broker symbol and no market for it both end in the same reject message.
            SymbolMarket market = (bsymb == null) ? null : MarketLoader.GetSymbolMarket(bsymb);
            if (market == null)
            {
                msgReject = string.Format("商品({0})無法對應券商商品", symbolName);
                return null;
            }
            TraderStrategy strategy;
            // The result is not checked, so an unknown strategy name does not reject the trader.
            TryGetStrategy(par.StrategyName, out strategy);
            APTrader trader = new APTrader(this, apTraderID, accRec, par.StrategyName, strategy, symbolName, bsymb, market);
            AddTrader(trader);
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}]CreateTrader {1} {2} {3}", apTraderID, accRec.AccKey, symbolName, bsymb.SymbolKey));
            return trader;
        }

        public void StrategyLog(int apTraderID, string strategyName)
        {
            TraderStrategy t;
            if (TryGetStrategy(strategyName, out t))
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}]交易模組[{1}] 簡訊:{2}/{3} MSN:{4}/{5}", apTraderID, strategyName, t.IsSMSOrderSend, t.IsSMSOrderRpt, t.IsMSNOrderSend, t.IsMSNOrderRpt));
            else
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}]交易模組[{1}]", apTraderID, strategyName));
        }

        /// <summary>
        /// The order's state to the account holder's app.
        /// </summary>
        public void SendAppMsg(APTrader trader, APOrder apOrder, object arg)
        {
            SNewOrder order = apOrder.OrigOrder;
            // The text is the notify message for the original order followed by the current
            // status, sent on the APP channel to the account key.
            Notify.Outbox.Send("APP", trader.AccRec.AccKey, PlaceOrderNotifyMessage(trader, apOrder.APOrderID, ref order) + apOrder.OrderStatus);
        }

        //=================================================================
        // Overridden by the plug-in
        //-----------------------------------------------------------------
        public virtual void AddSymbolPriceScale(string symbol, object range)
        {
            // The first range registered for a symbol stays; later calls for the same symbol are
            // ignored.
            if (!SymbolPriceScaleGroups.ContainsKey(symbol))
                SymbolPriceScaleGroups.Add(symbol, Convert.ToString(range));
        }

        public virtual bool GetGroupOPPrice(string GroupSymbolID, ref double ExitPrice, ref int EntryStep, ref int ExitrStep, ref int ExitPosition)
        {
            // By default there is no group price; a derived class supplies one and returns true.
            return false;
        }

        public virtual double getSymbolMarketPrice(string Exchange, string Symbol)
        {
            return 0;
        }

        public virtual void DataFeedThreadStart()
        {
            // Only sets the flag; no thread is started here.
            dataFeedThredWorking = true;
        }

        public virtual void DataFeedThreadAbort()
        {
            dataFeedThredWorking = false;
        }

        public virtual void CleanWashMachineDisableOrders()
        {
        }

        public virtual void CleanWashMachineDisableOrders(string strMarket)
        {
        }
    }
}
