using ATPluginInterface;
using Fenvivia;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using MdcCSApi;
using System.IO;
using SvcGuide;

namespace FENBEREL
{
    [ComVisible(true)]
    public abstract class BaseImplFENBEREL : BrokerConnectionsTradingCenter, MTPA_ITradingPluginInfo, MTPA_ITradingPlugin, MTPA_ITradingPlugin3, MTPA_ITPSerializable, MTPA_ITradingPluginInfo2, MTPA_ITradingPluginSymbology, MTPA_ITradingPluginSymbology2, MTPA_ITradingPluginSymbology3, MTPA_ITradingPluginOrdersModify, MTPA_ITradingPluginOrders3Modify, MTPA_ITraderPropertiesInfo, IDisposable
    {
        private class SymbolTimeObj
        {            
            public string symbol;
            public DateTime currentdt;
            public SymbolTimeObj(string s,DateTime d)
            {
                symbol=s;
                currentdt = d;
            }
        }
        SortedDictionary<string, SymbolTimeObj> SymbolTimeList = new SortedDictionary<string, SymbolTimeObj>();

        private System.Threading.Timer subscribetimer;
        private bool MCIsConnected_;
        private bool ocoChang;
        List<string> grpA = new List<string>() { "RTF", "RHF", "RHO", "RTO", "XEF", "XJF", "TGF", "GDF", "TGO", "TJF" };
        #region
        public abstract string PropertyWindowCLSID { get; }
        #endregion
        #region
        APMessageForm MCNotifyMessageForm_ = new APMessageForm();
        string logPreFileName_ = "";

        
        protected System.Threading.Timer m_timer = null;
        protected ATPluginInterface.MTPA_HOST_ITradingPluginEvents Adviser_ = null;
        protected ATPluginInterface.MTPA_HOST_ITradingPluginEvents3 Adviser3_ = null;

        Control m_InvokeControl = new Control();

        SortedList<int, MCTrader> MCTraderList = new SortedList<int, MCTrader>();
        SortedList<int, int> APTrder2MCTrader = new SortedList<int, int>();

        private static readonly SortedList<string, MTPA_SOrder3> m_orders = new SortedList<string, MTPA_SOrder3>();
        private static readonly Dictionary<int, int> OCOGroup_IDs = new Dictionary<int, int>();

        SortedList<int, bool> ModifyOrderState = new SortedList<int, bool>();

        AccGroupMods AccGroupMods_ = new AccGroupMods();
        OutsideOrdPosInfo OutsideOrderPos = new OutsideOrdPosInfo();

        bool isLoadGroupAccount = true;
      
        //表示在連線過程中商品狀態改變的Call, 若發生, 則連線成功狀態會馬上轉變為已連線
        bool isMCConnectChgCall = false;
        private WashMachine WM;
        private System.Windows.Forms.Timer TickTimer;
        System.Threading.Timer WashThreadCheckTimer ;
        MCDfGuide mcdfGuide;

        protected readonly Dictionary<string, string> m_rt_symbols = new Dictionary<string, string>();
        SortedDictionary<string, RptObject> TickRptObjects = new SortedDictionary<string, RptObject>();
        Mutex tickMutex = new Mutex();
        List<SubscribeProxy>subs=new List<SubscribeProxy>();
        SortedDictionary<string, ArkSubscribeProxyItem> ArkSubScribeProxyItems = new SortedDictionary<string, ArkSubscribeProxyItem>();

        List<string> SubscribeWaitList=new List<string>();
        CycleQueue tickQueue = new CycleQueue(10000);
        protected string m_ComSmybolPath = "C:\\\\ProgramData\\\\TS Support\\\\MultiCharts\\\\MAPX\\";
        
        private Dictionary<string, string> ApSymbol2BrokerSymbolNameMap = new Dictionary<string, string>();

        private readonly Dictionary<string, MTPA_MCSymbolInfo2> m_sym_cache = new Dictionary<string, MTPA_MCSymbolInfo2>();

        /// <summary>
        /// KEY:MCName;  Value:MCTTraderID+"|"+APTraderID.</summary>
        public SortedList<string, List<string>> BrokerSymbol2Traders = new SortedList<string, List<string>>();

        public SortedList<string, List<string>> Acccout2Traders = new SortedList<string, List<string>>();

        SortedList<string, PositionInfo> MCPositionsBeforeConnected = new SortedList<string, PositionInfo>();
        SortedList<int, int> MCOrder2APOrder = new SortedList<int, int>();
        SortedList<int, int> APOrder2MCOrder = new SortedList<int, int>();

        private bool isSubscribeByOrderSymbol
        {
            get { return CommonSettings_.IsWashByOrderSymbol; }
        }

        #endregion

        #region
        public BaseImplFENBEREL(string commonRegKey, string defaultLogPath, string logPreFileName, Icon icon, string caption, bool checkWebVer): this(commonRegKey, defaultLogPath, logPreFileName, icon, caption, checkWebVer, EnBrokerage.AutoOrReadyConnection)
        {
        }
        
        public static void Writelog(string message)
        {
            try
            {
                string path = @"C:\BaseImp\";
                DateTime dt = System.DateTime.Now;
                string FileName = string.Format("{0}BaseImp{1}{2:00}{3:00}.log", path, dt.Year, dt.Month, dt.Day);
                string fileMessage = string.Format(dt.Date.ToShortDateString() + " " + dt.TimeOfDay + " 訊息:" + message);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                using (StreamWriter sw = new StreamWriter(FileName, true)) { sw.WriteLine(fileMessage); }
            }
            catch (Exception)
            {
            }
        }

        public static void WriteErrlog(string message)
        {
            try
            {
                string path = @"C:\BaseImp\";
                DateTime dt = System.DateTime.Now;
                string FileName = string.Format("{0}BaseImpError{1}{2:00}{3:00}.log", path, dt.Year, dt.Month, dt.Day);
                string fileMessage = string.Format(dt.Date.ToShortDateString() + " " + dt.TimeOfDay + " 訊息:" + message);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                using (StreamWriter sw = new StreamWriter(FileName, true)) { sw.WriteLine(fileMessage); }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 最終前的最後一個商品的狀態連結. </summary>
        public BaseImplFENBEREL(string commonRegKey, string defaultLogPath, string logPreFileName, Icon icon, string caption, bool checkWebVer, EnBrokerage brok) : base(commonRegKey, defaultLogPath, logPreFileName, icon, caption, checkWebVer)
        {
            MCNotifyMessageForm_.Icon = icon;
            m_InvokeControl.CreateControl();
            logPreFileName_ = logPreFileName;

            WM = new WashMachine(this);

            VerionLog();
            mcdfGuide = new MCDfGuide(brok);

            mcdfGuide.evGuideMessage += mcdfGuide_evGuideMessage;
            mcdfGuide.evOnChange += OnChange;
            mcdfGuide.OnLog += new ConnectGuide.OnLogEvent(mcdfGuide_OnLog);
            
            WashThreadCheckTimer = new System.Threading.Timer(checkWashTread);

            washTread = new Thread(DataFeed_ThreadProcess);
            GC.KeepAlive(washTread);
            TickTimer = new System.Windows.Forms.Timer();
            TickTimer.Interval = 1000;
            TickTimer.Tick += new EventHandler(TickTimer_Tick);
        }
        #endregion
        Thread washTread;
        private void DataFeed_ThreadProcess()
        {
            try
            {
                WriteLogMsg(MessageLevel.Message, "DataFeedThread 啟動");
                while (dataFeedThredWorking)
                {
                    if (tickQueue.Count <= 0)
                    {
                        Thread.Sleep(1);
                    }
                    else
                    {
                        RTLog("DataFeedThread DoWork Dequeue:"+tickQueue.Count);
                        tickObj o = (tickObj)tickQueue.Dequeue();
                        try
                        {
                            if (o != null)
                                RTLog("DataFeedThread DoWork Dequeue:" + o.strTick[0] + "_" + o.strTick[1] + "_" + o.strTick[2] + "_" + o.tickTime.ToString("hh:mm:ss"));
                        }
                        catch { }

                        if (o != null)
                            tickParse(o);
                    }
                    WM.ChkAddCancelList();
                }
                WriteLogMsg(MessageLevel.Message, "DataFeedThread 結束");
            }
            catch (System.Exception ex)
            {
                WriteLogMsg(MessageLevel.Message, "DataFeedThread Exception_"+ex.ToString());
            }
        }
        private class tickObj
        {
            public string[] strTick { get; set; }
            public DateTime tickTime { get; set; }
        }

        private class RptObject
        {
            public RptType Type;
            public string Key;
            public int Position;
            public double Avgprice;
            public double Value;
            public bool IsRenew;
        }

        private enum RptType
        {
            OnAccount = 0,
            OnPositionUpdates = 1,
            OnRealTimeTrade = 2,
            OnRealTimeBid = 3,
            OnRealTimeAsk = 4,
        }
       
        private bool checkTickTime(string symbol,DateTime tickDt)
        {
            SymbolTimeObj obj = null;
            if (SymbolTimeList.TryGetValue(symbol, out obj))
            {
                
                    TimeSpan ts = tickDt - obj.currentdt;
                    if (ts.TotalSeconds < -3)
                    {
                        if (tickDt < obj.currentdt)
                        {
                            WriteLogMsg(MessageLevel.Message, string.Format("checkTickTime Error_OutTimeTick{0}:{1}-{2} {3}s", symbol, obj.currentdt.ToString("hh:mm:ss.fff"), tickDt.ToString("HH:mm:ss.fff"), (tickDt - obj.currentdt).TotalSeconds));
                            return false;
                        }
                    }
                    if (tickDt > obj.currentdt)
                        obj.currentdt = tickDt;
               
            }
            else
            {
                obj = new SymbolTimeObj(symbol,tickDt);
                SymbolTimeList.Add(symbol, obj);
            }
            return true;
        }
        private void tickParse(object o)
        {
            try
            {
                if (o == null)
                    return;
                var otick = (tickObj)o;
                string[] strtick = otick.strTick;
                if (!checkTickTime(otick.strTick[0],otick.tickTime))
                {
                    WriteLogMsg(MessageLevel.Message, string.Format("tickParse TickError_OutTimeTick:{0} {1} {2} {3}", otick.strTick[0], otick.strTick[1], otick.strTick[2], otick.tickTime.ToString("yyyy/MM/dd HH:mm:ss")));
                    return;
                }
                if (strtick.Length > 2)
                    RTLog(string.Format("tickParse{0} {1} {2} {3}:", strtick[0], strtick[1], strtick[2], otick.tickTime.ToString("yyyy/MM/dd HH:mm:ss")));
                else
                    RTLog("tickParse lenth<2");
                double price;
                if (strtick != null )
                {
                    RTLog(string.Format("tickParse m_rt_symbols.ContainsValue"));
                    if (!m_rt_symbols.ContainsValue(strtick[0]))
                        return;

                    if (Adviser_ != null)
                    {
                        price = 0;
                        if (strtick.Length > 2)
                        {
                            if (strtick[1] == "T" && double.TryParse(strtick[2], out price))
                            {
                                RTLog(string.Format("tickParse RTUpdate"));
                                RTUpdate(strtick[0], price);
                                RTLog(string.Format("tickParse  WM.setCorrentPrice"));
                                WM.setCorrentPrice(strtick[0], price, otick.tickTime);
                                RTLog(string.Format("tickParse  AccoutUpdata"));
                                AccoutUpdata();
                                RTLog(string.Format("TickTimerUpdateRptObj {0}商品更新,價格Trade{1}", strtick[0], price));
                                TickTimerUpdateRptObj(strtick[0]+",Trade", RptType.OnRealTimeTrade, price);
                            }
                            else if (strtick[1] == "B")
                            {
                                if (double.TryParse(strtick[2], out price))
                                {
                                    RTLog(string.Format("TickTimerUpdateRptObj {0}商品更新,價格Bid{1}", strtick[0], price));
                                    TickTimerUpdateRptObj(strtick[0]+",Bid", RptType.OnRealTimeBid, price);
                                }
                            }
                            else if (strtick[1] == "A")
                            {
                                if (double.TryParse(strtick[2], out price))
                                {
                                    RTLog(string.Format("TickTimerUpdateRptObj {0}商品更新,價格Ask{1}", strtick[0], price));
                                    TickTimerUpdateRptObj(strtick[0] + ",Ask", RptType.OnRealTimeAsk, price);
                                }
                            }
                        }
                        RTLog(string.Format("TickTimerUpdateRptObj {0}商品更新價格結束", strtick[0]));
                    }
                }
            }
            catch (Exception e)
            {
                WriteLogMsg(MessageLevel.ErrorMessage, "tickParse Exception： " + e.Message + "|" + e.StackTrace);
            }
        }
        private void checkWashTread(object obj)
        {
            if (!washTread.IsAlive)
            {
                RTLog("washTread Stop");
                washTread = new Thread(DataFeed_ThreadProcess);
                washTread.Start();
                RTLog("washTread reStart");
            }
        }

        void mcdfGuide_evGuideMessage(GuideState state, string Msg)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("mcdfGuide state[{0}],[{1}]", state.ToString(), Msg));
            switch (state)
            {
                case GuideState.ConnectFail:
                    Thread wThread = new Thread(
                    () => { lock (SubscribeWaitList) lock (m_rt_symbols) foreach (var symbol in m_rt_symbols)
                                { if (!SubscribeWaitList.Contains(symbol.Value)) { SubscribeWaitList.Add(symbol.Value); } }
                    });
                    wThread.Start();
                    return;
                case GuideState.LogonSuccess:
                    WriteLogMsg(MessageLevel.Message, "設定為專業版(v2)");
                    this.SetProfessional();

                    // start a thread to subscribe names after logon

                    Thread wThread2 = new Thread(
                    () =>
                    {                        
                        lock (SubscribeWaitList)
                        {
                            try
                            {
                                if (SubscribeWaitList.Count > 0)
                                {
                                    foreach (var symbol in SubscribeWaitList)
                                    {
                                        SubscribeData(symbol);
                                    }
                                    SubscribeWaitList.Clear();
                                }

                            }catch(Exception ex)
                            {
                                WriteLogMsg(MessageLevel.Message, "LononSuccess 訂閱Exception:" + ex.Message);
                            }
                        }
                    });
                    wThread2.Start();
                    return;
                case GuideState.PipeConnectOK:
                    WriteLogMsg(MessageLevel.Message, "GuideState.ConnectSuccess(v2)" + ArkLogonID_.ToString());
                    mcdfGuide.DoLogin(ArkLogonID_);
                    return;

                case GuideState.KickOut:
                    UnSetProfessional();
                    mcdfGuide.Stop();
                    break;
                case GuideState.LogonFail:
                    if (!IsProfessional)
                    {
                        UnSetProfessional();
                        mcdfGuide.Stop();
                    }
                    break;
                case GuideState.PipeConnectFail:
                    break;
                case GuideState.PipeDisconnect:
                    break;
                case GuideState.Logoning:
                    break;
                default:
                    break;
            }
        }

        #region
        void mcdfGuide_OnLog(string log)
        {
            WriteLogMsg(MessageLevel.Message, "SvcGuide_Log:" + log);
        }

        public void Dispose()
        {
            mcdfGuide.evGuideMessage -= mcdfGuide_evGuideMessage;
            mcdfGuide.evOnChange -= OnChange;
            mcdfGuide = null;

        }
        #endregion

        public void Add2Traders(int apTraderID_, string key,int mcTraderID_,SortedList<string, List<string>> traderMap)
        {
            List<string> traders = null;
            if (string.IsNullOrEmpty(key))
                return;

            var nowValue = string.Format("{0}|{1}" , mcTraderID_ , apTraderID_);

            if (traderMap.TryGetValue(key, out traders))
            {
                if (!traders.Contains(nowValue))
                {
                    traders.Add(nowValue);
                }
            }
            else
            {
                traders = new List<string>();
                traders.Add(nowValue);
                traderMap.Add(key, traders);
            }
        }

        /// <summary>
        /// 該MCOrderID是否為因修改參數而取消的委託
        /// </summary>
        /// <param name="apOrderID"></param>
        /// <param name="MCOrderID"></param>
        /// <returns>true=是; false=不是</returns>
        public bool chkIsModifyChgOrder(int apOrderID, out int MCOrderID)
        {
            int mOrderID = 0;
            bool modifyState = false;
            if (APOrder2MCOrder.TryGetValue(apOrderID, out mOrderID))
            {
                ModifyOrderState.TryGetValue(mOrderID, out modifyState);
            }
            MCOrderID = mOrderID;
            return modifyState;
        }
        
        /// <summary>
        /// 該APOrderID是否為因修改參數而取消的委託
        /// </summary>
        /// <param name="apOrderID"></param>
        /// <returns>true=是; false=不是</returns>
        public bool chkIsChgOrder(int apOrderID)
        {
            int orderID = 0;
            return chkIsModifyChgOrder(apOrderID, out orderID);
        }

        /// <summary>
        /// 檢查該委託是否已被APIOrderID 換號
        /// </summary>
        /// <param name="MCOrderID"></param>
        /// <returns></returns>
        public override bool ChkForWM(int MCOrderID)
        {
            int apOrderID = 0, lastestAPOrderID = 0;
            if (MCOrder2APOrder.TryGetValue(MCOrderID, out apOrderID))
            {
                APOrder2MCOrder.TryGetValue(apOrderID, out lastestAPOrderID);
                if (MCOrderID != lastestAPOrderID)
                {
                    return false;
                }
            }
            else
                return false;

            return true;
        }
        
        /// <summary>
        /// 改變APIOrderID (包含修改參數)
        /// </summary>
        /// <param name="MCOrderID"></param>
        /// <param name="NewAPOrderID"></param>
        /// <param name="OldAPOrderID"></param>
        /// <param name="chgWMaporderID">是否要更改洗價機的APIOrderID指向。 增加原因:因修改訂單換單號的狀況下不需修改指向</param>
        public void changAPOrderID(int MCOrderID, int NewAPOrderID, int OldAPOrderID,bool chgWMaporderID)
        {
            APOrder2MCOrder.Add(NewAPOrderID, MCOrderID);
            if (MCOrder2APOrder.ContainsKey(MCOrderID))
            {
                MCOrder2APOrder.Remove(MCOrderID);
                MCOrder2APOrder.Add(MCOrderID, NewAPOrderID);
            }
            else
            {
                MCOrder2APOrder.Add(MCOrderID, NewAPOrderID);
            }

            if (chgWMaporderID)
                WM.ChgAPOrderID(MCOrderID, NewAPOrderID, OldAPOrderID);

            WaitingMCOrder wocObj = null;
            if (waittingSummittedDict.TryGetValue(NewAPOrderID, out wocObj))
            {
                OnOrderState(wocObj.trader_, wocObj.BrokerSymbolName_, wocObj.Account_, wocObj.APOrderID_, wocObj.Status_, wocObj.FilledContracts_, wocObj.AvgFillPrice_, wocObj.LastFillPrice_, wocObj._broker_specific_order_id_, wocObj._error_msg_);
                waittingSummittedDict.Remove(NewAPOrderID);
            }

            if (waittingCanceledDict.TryGetValue(NewAPOrderID, out wocObj))
            {
                OnOrderState(wocObj.trader_, wocObj.BrokerSymbolName_, wocObj.Account_, wocObj.APOrderID_, wocObj.Status_, wocObj.FilledContracts_, wocObj.AvgFillPrice_, wocObj.LastFillPrice_, wocObj._broker_specific_order_id_, wocObj._error_msg_);
                waittingCanceledDict.Remove(NewAPOrderID);
            }

            if (waittingFilledDict.TryGetValue(NewAPOrderID, out wocObj))
            {
                OnOrderState(wocObj.trader_, wocObj.BrokerSymbolName_, wocObj.Account_, wocObj.APOrderID_, wocObj.Status_, wocObj.FilledContracts_, wocObj.AvgFillPrice_, wocObj.LastFillPrice_, wocObj._broker_specific_order_id_, wocObj._error_msg_);
                waittingFilledDict.Remove(NewAPOrderID);
            }
        }

        /// <summary>
        /// 版號時間標記在 AssemblyVersion 屬性的 Build 屬性裡 (版號末數字)，轉日期以 2000/1/1 為起始時間加 Build 屬性的天數，
        /// 時間則以 AssemblyVersion 屬性的 Revision (末數字) 乘 2 表示時間
        /// 以降低重覆率。
        /// </summary>
        protected void VerionLog()
        {
            AssemblyName Asmb = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            var v = Asmb.Version;
            WriteLogMsg(MessageLevel.Message, string.Format("版本: {0} {1} {2} Build @ {3}",
                Asmb.Name,
                v,
#if DEBUG
 "Debug",
#else
 "Release",
#endif

 new DateTime(2000, 1, 1).AddDays(v.Build).AddSeconds(v.Revision * 2)));
        }

        /// <summary>
        /// 開啟行情0時才使用
        /// </summary>
        private void TickTimerUpdateRptObj(string key, RptType type, double value)
        {
           TickTimerUpdateRptObj(key, type, value, 0, 0);
        }

        private void TickTimerUpdateRptObj(string key, RptType type, double value, int position, double avgprice)
        {
            RTLog(string.Format( "TickTimerUpdateRptObj{0}-{1}-{2}-{3}-{4}" , key , type , value , position , avgprice) );
            tickMutex.WaitOne(2000);
            RptObject obj;
            if (TickRptObjects.TryGetValue(key, out obj))
            {                
                obj.Value = value;
                obj.Position = position;
                obj.Avgprice = avgprice;
                obj.IsRenew = true;
            }
            else
            {
                obj = new RptObject();
                obj.Key = key;
                obj.Type = type;
                obj.Value = value;
                obj.Position = position;
                obj.Avgprice = avgprice;
                obj.IsRenew = true;
                lock (TickRptObjects)
                {
                    TickRptObjects.Add(key, obj);
                }
            }
            tickMutex.ReleaseMutex();
            RTLog(string.Format("TickTimerUpdateRptObj end"));
        }

        private void TickTimer_Tick(object sender, EventArgs e)
        {
            try { 
                lock (TickRptObjects)
                {
                    foreach (var obj in TickRptObjects)
                    {
                        if (obj.Value.IsRenew)
                        {
                            var keys = obj.Key.Split(new char[] { ',' });
                            switch (obj.Value.Type)
                            {
                                case RptType.OnAccount:
                                    Adviser3_.OnAccountUpdates(obj.Value.Key, MTPA_AccountAttribites._actAttrRealTimePL, obj.Value.Value);
                                    break;
                                case RptType.OnPositionUpdates:
                                    Adviser3_.OnMarketPosition(keys[1], keys[0], obj.Value.Position, obj.Value.Avgprice);
                                    Adviser3_.OnPositionUpdates(keys[1], keys[0], MTPA_PositionAttribites._poaRealTimePL, obj.Value.Value);
                                    break;
                                case RptType.OnRealTimeAsk:
                                    Adviser_.OnRealTime(keys[0], MTPA_RTPriceType._rtpType_AskPrice, obj.Value.Value);
                                    break;
                                case RptType.OnRealTimeBid:
                                    Adviser_.OnRealTime(keys[0], MTPA_RTPriceType._rtpType_BidPrice, obj.Value.Value);
                                    break;
                                case RptType.OnRealTimeTrade:
                                    Adviser_.OnRealTime(keys[0], MTPA_RTPriceType._rtpType_TradePrice, obj.Value.Value);
                                    break;
                                default:
                                    break;
                            }
                            obj.Value.IsRenew = false;                           
                        }
                    }

                }
            }catch(Exception ex)
            {
                WriteLogMsg(MessageLevel.Message, " TickTimer_Tick exception_" + ex.ToString());
            }
        }

        private void TickTimerRepot(object obj)
        {
           
        }
        #region 訂閱新商品
        /// <summary>
        /// 訂閱新的商品
        /// </summary>
        private void SubscribeData(string BrokerSymbolName)
        {
            if (mcdfGuide.GuideState != GuideState.LogonSuccess)
            {
                WriteLogMsg(MessageLevel.Message, "SubscribeData AddWaitLis:" + BrokerSymbolName);
                lock (SubscribeWaitList)
                {
                    if (!SubscribeWaitList.Contains(BrokerSymbolName))
                    {
                        SubscribeWaitList.Add(BrokerSymbolName);
                    }
                }
                return;
            }
            WriteLogMsg(MessageLevel.Message, "SubscribeData:" + BrokerSymbolName);
            if (string.IsNullOrEmpty(BrokerSymbolName))
                return;

            MTPA_MCSymbolInfo2 sym = FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);
            string oldBrokerSymbol = string.Empty;
            lock (m_rt_symbols)
            {
                if (!m_rt_symbols.TryGetValue(sym.SymbolName, out oldBrokerSymbol))
                {
                    m_rt_symbols.Add(sym.SymbolName, BrokerSymbolName);
                }
                string exchange = sym.SymbolExchange;
                string symbolName = sym.SymbolName;
                WriteLogMsg(MessageLevel.Message, "Ark Subscribe Symbol:" + symbolName);
                ArkSubscribeProxyItem Proxy;
                SubscribeProxy sp;
                if (ArkSubScribeProxyItems.TryGetValue(symbolName, out Proxy))
                {
                    if (Proxy.SP.IsDisposed)
                    {
                        Proxy.Subscribe(BrokerSymbolName);
                        WriteLogMsg(MessageLevel.Message, string.Format("Ark ReSubscribe {0}", symbolName));
                        sp = mcdfGuide.Subscribe(exchange, symbolName, QuotationType.Deal, new SubscribeProxy.ChangeEvent(ChangeEvent));
                        Proxy.SP = sp;
                    }
                }
                else
                {
                    sp = mcdfGuide.Subscribe(exchange, symbolName, QuotationType.Deal, new SubscribeProxy.ChangeEvent(ChangeEvent));
                    if (sp == null)
                    {
                        WriteLogMsg(MessageLevel.Message, "Ark Subscribe Symbol Fail:" + symbolName);
                        return;
                    }
                    WriteLogMsg(MessageLevel.Message, string.Format("Ark Subscribe new Proxy:{0}", symbolName));
                    Proxy = new ArkSubscribeProxyItem(BrokerSymbolName, sp);
                    ArkSubScribeProxyItems.Add(symbolName, Proxy);
                }

                string rtBrokerSymbol;
                if (!m_rt_symbols.TryGetValue(sym.SymbolName, out rtBrokerSymbol))
                {
                    WriteLogMsg(MessageLevel.Message, string.Format("Ark m_rt_symbols訂閱商品{0} ", sym.SymbolName));
                    m_rt_symbols.Add(sym.SymbolName, BrokerSymbolName);
                }

                if (sym.SymbolExchange == "TAISE")
                {
                    if (!BaseTradingCenter.SymbolPriceScaleGroups.ContainsKey(symbolName))
                    {
                        ConnectGuide.EPriceScaleGroup group = mcdfGuide.GetPriceScaleGroup(symbolName);
                        AddSymbolPriceScale(symbolName, group);
                    }
                }
                else if (sym.SymbolExchange == "TAIFEX" && !BaseTradingCenter.SymbolPriceScaleGroups.ContainsKey(symbolName.Substring(0, 3)))
                {
                    BaseTradingCenter.SymbolPriceScaleGroups.Add(symbolName.Substring(0, 3), symbolName.Substring(0, 3));
                }
            }
        }

        /// <summary>
        /// 解除商品訂閱
        /// </summary>
        private void UnSubscribeData(ArkSubscribeProxyItem Proxy)
        {
            string symbol = string.Empty;
            try
            {
                if (Proxy.SP != null)
                {
                    symbol = Proxy.SP.Symbol.McName;
                }
                if (Proxy.UnSubscribe())
                {
                    if (!Proxy.SP.IsDisposed)
                    {
                        WriteLogMsg(MessageLevel.Message, "Ark UnSubscribe Symbol:" + symbol);
                        Proxy.SP.Change -= new SubscribeProxy.ChangeEvent(ChangeEvent);
                        Proxy.SP.Dispose();
                    }
                    ArkSubScribeProxyItems.Remove(symbol);
                }
                else
                {
                    WriteLogMsg(MessageLevel.Message, "Ark Subscribe Symbol num-1:" + symbol);
                }
            }
            catch (Exception e)
            {
                WriteLogMsg(MessageLevel.Message, string.Format("Ark UnSubscribe Symbol Exception:{0}-{1}", e.Message, e.StackTrace));
            }
        }

        public void ChangeEvent(object sender, Mdcs_Quotation Quotation, QuotationState State)
        {
            OnChange(Quotation);
        }

        /// <summary>
        /// 行情變更
        /// </summary>
        private void OnChange(object quotation)
        {
            try
            {
                RTLog("OnChange");
                Mdcs_Quotation quot = (Mdcs_Quotation)quotation;
                string strSymbol = quot.Commodity;
                RTLog(string.Format("OnChange:{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}_{8}", quot.Commodity, quot.Deal._flag.Update, quot.Basic.TsState, quot.Deal.DateTime, quot.Deal.LastPrice, quot.Deal.AskPrice, quot.Deal.BidPrice, quot.Deal.TotalVolume, quot.Basic.TsState));
                string updateFlag = quot.Deal._flag.Update.ToString();
                if (!updateFlag.Contains("LastPrice") && !updateFlag.Contains("TotalVolume") && quot.Basic.TsState != TradeSessionState.Remove)
                    return;
                RTLog(string.Format("TickQueue:{0}", tickQueue.Count));
                if (quot.Basic.TsState == TradeSessionState.None)
                    return;

                if (quot.Basic.TsState == TradeSessionState.NoConnect)
                {
                    string[] symbols = new string[m_rt_symbols.Count];
                    m_rt_symbols.Values.CopyTo(symbols, 0);
                    try
                    {
                        MTPA_MCSymbolInfo2 sym = FENBERELTools.StringConvert2MCSymbol(strSymbol);
                        ArkSubscribeProxyItem Proxy;
                        if (ArkSubScribeProxyItems.TryGetValue(strSymbol, out Proxy))
                        {
                            if (!Proxy.SP.IsDisposed)
                            {
                                ArkSubScribeProxyItems.Remove(sym.SymbolName);
                                mcdfGuide.UnSubscribe(Proxy.SP);
                                Proxy.Dispose();
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        base.WriteErrLogMsg("MdcCSApi.TradeSessionState.NoConnect exception" + ex.Message);
                    }
                    try
                    {
                        string brokersymbol = string.Empty;
                        m_rt_symbols.TryGetValue(strSymbol, out brokersymbol);
                        subscribetimer = new System.Threading.Timer(o =>
                        {
                            if (m_rt_symbols.TryGetValue(strSymbol, out brokersymbol))
                            {
                                WriteLogMsg(MessageLevel.Message, "NoConnect ReSubcribe:" + brokersymbol);
                                SubscribeData(brokersymbol);
                            }
                        });
                        subscribetimer.Change(5000, 0);
                        WriteLogMsg(MessageLevel.Message, "NoConnect ReSubcribe after 5sec:" + strSymbol);
                    }
                    catch (Exception ex)
                    {
                        WriteLogMsg(MessageLevel.Message, "MdcCSApi.TradeSessionState.NoConnect ReSubcribe exception" + ex.Message);
                    }
                    return;
                }

                if (CommonSettings_.IsOnlyTradeT && quot.Exchange == "TAIFEX")
                {
                    if (grpA.Contains(quot.Commodity.Substring(0, 3)))
                    {
                        if (DateTime.Now.Hour < 7 || DateTime.Now.Hour > 17)
                            return;
                    }
                    else if (quot.Commodity.Substring(0, 3) != "I5F")
                    {
                        if (DateTime.Now.Hour < 7 || DateTime.Now.Hour > 14)
                            return;
                    }
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}:{1}", quot.Exchange, quot.Commodity);
                tickObj tick = null;
                string mcName = quot.Commodity;
                if (string.IsNullOrEmpty(mcName))
                {
                    try
                    {
                        if (CommonSettings_.LogDetailFlag >= LogDetailLevel.Detail)
                        {
                            WriteLogMsg(MessageLevel.ErrorMessage, string.Format("mcdfGuide.MdcName2Mc Error Exchange {0} Commodity{1}", quot.Exchange, quot.Commodity));
                        }
                    }
                    catch { }
                    mcName = quot.Commodity;
                }

                ArkSubscribeProxyItem item;
                if (ArkSubScribeProxyItems.TryGetValue(mcName, out item))
                {
                    if (quot.Basic.TsState == TradeSessionState.Remove)
                    {
                        try
                        {
                            WriteLogMsg(MessageLevel.Message, "TradeSessionState.Remove:" + quot.Commodity);
                            List<string> mcSymbols = item.MCSymbolName;
                            ArkSubScribeProxyItems.Remove(mcName);
                            item.SP.Change -= new SubscribeProxy.ChangeEvent(ChangeEvent);
                            item.Dispose();
                            System.Threading.Timer resubscribeTimer = null;
                            resubscribeTimer = new System.Threading.Timer(o =>
                            {
                                foreach (string s in mcSymbols)
                                {
                                    SubscribeData(s);
                                }
                                resubscribeTimer.Dispose();
                            });
                            resubscribeTimer.Change(1000, 0);
                        }
                        catch (Exception ex)
                        {
                            WriteLogMsg(MessageLevel.Message, "On Change Remove Exception:" + ex.Message + "_" + ex.StackTrace);
                        }
                        return;
                    }

                    foreach (string mcSymbol in item.MCSymbolName)
                    {
                        if (0 < quot.Deal.LastPrice)
                        {
                            sb.AppendFormat("  LastPrice: {0}", quot.Deal.LastPrice);
                            tick = new tickObj();
                            tick.strTick = new string[] { mcSymbol, "T", quot.Deal.LastPrice.ToString() };
                            tick.tickTime = quot.Deal.DateTime;
                        }
                        if (tick != null)
                            tickQueue.Enqueue(tick);
                        tick = null;

                        if (0 < quot.Deal.BidPrice && updateFlag.Contains("LastPrice"))
                        {
                            sb.AppendFormat("  BidPrice: {0}", quot.Deal.BidPrice);
                            tick = new tickObj();
                            tick.strTick = new string[] { mcSymbol, "B", quot.Deal.BidPrice.ToString() };
                            tick.tickTime = quot.Deal.DateTime;
                        }
                        if (tick != null)
                            tickQueue.Enqueue(tick);
                        tick = null;

                        if (0 < quot.Deal.AskPrice && updateFlag.Contains("LastPrice"))
                        {
                            sb.AppendFormat("  AskPrice: {0}", quot.Deal.AskPrice);
                            tick = new tickObj();
                            tick.strTick = new string[] { mcSymbol, "A", quot.Deal.AskPrice.ToString() };
                            tick.tickTime = quot.Deal.DateTime;
                        }
                        if (tick != null)
                            tickQueue.Enqueue(tick);
                        tick = null;
                    }
                }
                RTLog("OnChange end");
            }
            catch (Exception ex)
            {
                WriteErrlog(string.Format("OnChangeException {0}:{1} ", ex.Message, ex.StackTrace));
            }
        }

        public override void AddSymbolPriceScale(string symbol, object range)
        {
            ConnectGuide.EPriceScaleGroup group = (ConnectGuide.EPriceScaleGroup)range;
            string scale = string.Empty;
            switch (group)
            {
                case ConnectGuide.EPriceScaleGroup.R1:
                    scale = "R1";
                    break;
                case ConnectGuide.EPriceScaleGroup.R2:
                    scale = "R2";
                    break;
                case ConnectGuide.EPriceScaleGroup.R3:
                    scale = "R3";
                    break;
                case ConnectGuide.EPriceScaleGroup.R4:
                    scale = "R4";
                    break;
                case ConnectGuide.EPriceScaleGroup.R5:
                    scale = "R5";
                    break;
                case ConnectGuide.EPriceScaleGroup.R6:
                    scale = "R6";
                    break;
                case ConnectGuide.EPriceScaleGroup.R7:
                    scale = "R7";
                    break;
            }
            if (!string.IsNullOrEmpty(scale) && !BaseTradingCenter.SymbolPriceScaleGroups.ContainsKey(symbol))
            {
                BaseTradingCenter.SymbolPriceScaleGroups.Add(symbol, scale);
            }
        }

        /// <summary>
        /// 解除舊商品訂閱
        /// </summary>
        protected void checkRemoveSymbol()
        {
            try
            {
                foreach (var s in removeSubscribeSymbol)
                {
                    m_rt_symbols.Remove(s);
                }
            }
            catch (System.Exception e)
            {
                WriteLogMsg(MessageLevel.Message, "清除舊的訂閱商品()Exception" + e.ToString());
            }
        }
        #endregion
        private void RTLog(string message)
        {
            if (CommonSettings.LogDetailFlag >= LogDetailLevel.Debug)
                WriteLogMsg(MessageLevel.Message, message);
        }

        /// <summary>
        /// 刪除MC自動交易(專業版才有)
        /// </summary>
        private void DeleteAPTraders()
        {
            CleanWashMachineDisableOrders();

            foreach(var mctraderObj in MCTraderList)
            {
                foreach (var apTraderObj in mctraderObj.Value.APTraderInfos)
                {
                    if (APTrder2MCTrader.ContainsKey(apTraderObj.Value.APTrderID))
                    {
                        APTrder2MCTrader.Remove(apTraderObj.Value.APTrderID);
                        base.DeleteTrader(apTraderObj.Value.APTrderID);
                    }
                }
            }
        }

        /// <summary>
        /// 改變修改委託狀態
        /// </summary>
        /// <param name="traderID"></param>
        /// <param name="MCOrderID"></param>
        /// <param name="State"></param>
        private void ModifyStateChange(int traderID,int MCOrderID,bool State)
        {
            bool oldState=false;
            if (ModifyOrderState.TryGetValue(MCOrderID,out oldState))
            {
                ModifyOrderState.Remove(MCOrderID);
                ModifyOrderState.Add(MCOrderID, State);
            }
            else
            {
                oldState=State;
                ModifyOrderState.Add(MCOrderID, State);
            }
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]ModifyOrderStateChange:{2}",traderID,MCOrderID,State));
        }
        #region
        public override void WriteLogMsg(MessageLevel messageLevel, string Text)
        {
            base.WriteLogMsg(messageLevel, Text);

            if ((messageLevel & MessageLevel.OriginMessage) == MessageLevel.OriginMessage)
            {
                Adviser_.OnMessage((messageLevel == MessageLevel.StateFireMessage) ? MTPA_MessageType._mtpMsg_Error : (messageLevel == MessageLevel.WarningMessage) ? MTPA_MessageType._mtpMsg_Warning : MTPA_MessageType._mtpMsg_Information, MTPA_ErrorCodes._mtpErr_Generic, Text);

            }
            else if ((messageLevel & MessageLevel.BrokerNotifyMessage) == MessageLevel.BrokerNotifyMessage)
            {
                switch (messageLevel)
                {
                    case MessageLevel.BrokerNotifyWarnMessage: Adviser_.OnMessage(MTPA_MessageType._mtpMsg_Information, MTPA_ErrorCodes._mtpErr_Generic, Text); break;
                    case MessageLevel.BrokerNotifyErrorMessage: Adviser_.OnMessage(MTPA_MessageType._mtpMsg_Error, MTPA_ErrorCodes._mtpErr_AccessDenied, Text); break;
                    case MessageLevel.BrokerNotifyStateMessage: Adviser_.OnMessage(MTPA_MessageType._mtpMsg_Error, MTPA_ErrorCodes._mtpErr_NoElement, Text); break;
                    case MessageLevel.BrokerNotifyFireMessage: Adviser_.OnMessage(MTPA_MessageType._mtpMsg_Error, MTPA_ErrorCodes._mtpErr_Generic, Text); break;

                    default: break;
                }
            }
        }
        public override bool GetGroupOPPrice(string GroupSymbolID, ref double ExitPrice, ref int EntryStep, ref int ExitrStep, ref int ExitPosition)
        {
            string settingMCStrategyName = string.Empty;
            double _ExitPrice = 0;
            int _EntryStep = 0;
            int _ExitrStep = 0;
            int _ExitPosition = 0;

            if (UseGvData.GetStrategyPosition(GroupSymbolID, ref settingMCStrategyName, ref _ExitPrice, ref _EntryStep, ref _ExitrStep, ref _ExitPosition))
            {
                WriteLogMsg(MessageLevel.Message, string.Format("從MC策略【{0}】取得資料：出場價位【{1}】 進場檔次調整【{2}】 出場檔次調整【{3}】出場部位【{4}】", settingMCStrategyName, _ExitPrice, _EntryStep, _ExitrStep, _ExitPosition));
                ExitPrice = _ExitPrice;
                EntryStep = _EntryStep;
                ExitrStep = _ExitrStep;
                ExitPosition = _ExitPosition;
                return true;
            }
            else
            {
                WriteLogMsg(MessageLevel.ErrorMessage, "GV查無資料：" + settingMCStrategyName);
                ExitPrice = 0;
                EntryStep = 0;
                ExitrStep = 0;
                ExitPosition = 0;
                return false;
            }
        }
        protected override void OnAfterDisconnectClick()
        {
            DeleteAPTraders();
            MCIsConnected_ = false;
            base.OnAfterDisconnectClick();
        }
 
        public override void AddInventoryOutsideOrd(AccRec accRec, BrokerSymbol bsymb, InventoryKind invKind, int quantity, double amount, bool isResetQty)
        {
            base.AddInventoryOutsideOrd(accRec, bsymb, invKind, quantity, amount, isResetQty);
            PositionInfo ps = OutsideOrderPos.AddPosition(accRec, bsymb.SymbolKey, quantity);
            if (ps.BrokerSymbolName != null) PositionUpdata(ps.BrokerSymbolName);
        }

        public override void InventoryChange(AccRec accRec, BrokerSymbol oldbsym, BrokerSymbol newbsym, int quantity)
        {
            List<string> upBrokerSymbol = new List<string>();
            foreach(var mctrader in MCTraderList.Values)
            {
                foreach(var aptrader in mctrader.APTraderInfos.Values)
                {
                    if (aptrader.ApSymbolKey == oldbsym.SymbolKey && aptrader.Account == accRec.AccKey)
                    {
                        foreach(var position in aptrader.PositionInfos.Values)
                        {
                            if (position.Position != 0)
                            {
                                position.Position = 0;
                                position.totalAmount_ = 0;
                                upBrokerSymbol.Add(position.BrokerSymbolName);                            
                            }
                        }
                    }
                }               
            }
            foreach(var s in upBrokerSymbol)
            {
                PositionUpdata(s);
            }
            AccoutUpdata();
        }

        /// <summary>
        /// 取得市場價 
        /// </summary>
        public override double getSymbolMarketPrice(string Exchange,string Symbol)
        {
            if (WM != null)
            {
                return WM.getMarketPriceByExchangeSymbol(Exchange, Symbol);
            }
            return 0;
        }

        #endregion

        #region
        public override void DataFeedThreadAbort()
        {
            try
            {
                WriteLogMsg(MessageLevel.Message, " DataFeedThreadAbort");
                washTread.Abort();         
                dataFeedThredWorking = false;
            }
            catch (System.Exception ex)
            {
                WriteErrlog("DataFeedThreadAbort Exception:"+ex.Message);
            }
        }


        public override void DataFeedThreadStart()
        {
            {
                WriteLogMsg(MessageLevel.Message, " DataFeedThreadStart");
                dataFeedThredWorking = true;
                washTread.Start();
            }
        }
        

        public override void Connect()
        {
           
            base.Connect();
            
        }
        protected override void SetConnectFail(string errmsg)
        {
            Adviser3_.OnConnectionState(MTPA_ConnectionState._cnsFailed, errmsg);
            base.SetConnectFail(errmsg);
        }
        protected override void SetConnectionState(BrokerConnectionState newstat)
        {
            InvokerControl.BeginInvoke(
            (MethodInvoker)delegate()
            {
                MTPA_ConnectionState st = MTPA_ConnectionState._cnsFailed;
                string msg = "";
                if (CommonSettings_.LogDetailFlag >= LogDetailLevel.Detail)
                    WriteLogMsg(MessageLevel.Message, "SetConnectionState isMCConnectChgCall:" + isMCConnectChgCall.ToString());
                if (isMCConnectChgCall)
                {

                    switch (newstat)
                    {
                        case BrokerConnectionState.Connected:
                            {
                                st = MTPA_ConnectionState._cnsReady;
                                msg = "連線完成、可以下單了";
                                MCIsConnected_ = true;
                                isMCConnectChgCall = false;
                                break;
                            }
                        case BrokerConnectionState.Connecting:
                            {
                                st = MTPA_ConnectionState._cnsLogining;
                                msg = "連線建立中";
                                break;
                            }
                        case BrokerConnectionState.Inited:
                            {
                                st = MTPA_ConnectionState._cnsLogining;

                                List<string> accounts = new List<string>();
                                foreach (AccRec acc in base.AccRecs)
                                {
                                    accounts.Add(acc.AccKey);
                                }
                                if (isLoadGroupAccount)
                                {
                                    AccGroupMods_.Load(CommonRegKey);
                                    foreach(string accgroupmodname in AccGroupMods_.ModNames)
                                    {
                                        accounts.Add(string.Format("[-{0}-]", accgroupmodname));
                                    }
                                }
                                Adviser3_.OnAccountListChanged(accounts.ToArray());

                                foreach (string acc_str in accounts)
                                {
                                    Adviser3_.OnAccountUpdates(acc_str, MTPA_AccountAttribites._actAttrIntradayOrderPerExch, 0d);
                                    Adviser3_.OnAccountUpdates(acc_str, MTPA_AccountAttribites._actAttrIntradayOrderPerSymb, 0d);
                                    Adviser3_.OnAccountUpdates(acc_str, MTPA_AccountAttribites._actAttrRealTimePL, 0);
                                }

                                break;
                            }
                        case BrokerConnectionState.Offline:
                            {
                                st = MTPA_ConnectionState._cnsFailed;
                                msg = "連線中斷,等待重新連線中";
                                break;
                            }
                        case BrokerConnectionState.Reconnecting:
                            {
                                st = MTPA_ConnectionState._cnsLogining;
                                msg = "重新連線中";
                                break;
                            }
                        case BrokerConnectionState.Disconnecting:
                            {
                                st = MTPA_ConnectionState._cnsLogining;
                                msg = "等待中斷連線中";
                                break;
                            }

                        case BrokerConnectionState.Disconnected:
                        case BrokerConnectionState.WaitToDisconnected:
                        case BrokerConnectionState.WaitToDisconnecting:
                            {
                                st = MTPA_ConnectionState._cnsFailed;
                                msg = "連線中斷";
                                isMCConnectChgCall = false;
                                break;
                            }
                    }
                    Adviser3_.OnConnectionState(st, msg);
                }
                else
                {
                    if (newstat == BrokerConnectionState.Disconnected || newstat == BrokerConnectionState.WaitToDisconnecting || newstat == BrokerConnectionState.WaitToDisconnected)
                    {
                        st = MTPA_ConnectionState._cnsFailed;
                        msg = "連線中斷";
                        isMCConnectChgCall = false;
                        Adviser3_.OnConnectionState(st, msg);
                        MCIsConnected_ = false;
                    }
                }
            }
            );
            base.SetConnectionState(newstat);
        }
        public override void OnOrderReject(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border)
        {
            bool isChgOrder = chkIsChgOrder(apOrder.APOrderID);

            if (isAPOrderChanged || isChgOrder)                                                            //改變狀態才送給MC               
            {
                OnOrderState(trader, apOrder.APSymbolID, border.AccRec.AccKey, apOrder.APOrderID, MTPA_OrdrsStatus._ordStatusRejected, apOrder.APFilledQuantity, apOrder.AvgFillPrice, apOrder.LastFillPrice, border.OrderNo, border.LastMessage);
            }
            base.OnOrderReject(trader, isAPOrderChanged, apOrder, border);
        }

        public override void OnOrderSubmitted(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border)
        {
            try
            {
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]OnOrderSubmited", trader.APTraderID, apOrder.APOrderID));
                {
                    bool isChgOrder = chkIsChgOrder(apOrder.APOrderID);
                    if (isAPOrderChanged || isChgOrder)    //改變狀態才送給MC               
                    {
                        OnOrderState(trader, apOrder.APSymbolID, border.AccRec.AccKey, apOrder.APOrderID, MTPA_OrdrsStatus._ordStatusSubmitted, apOrder.APFilledQuantity, apOrder.AvgFillPrice, apOrder.LastFillPrice, border.OrderNo, border.LastMessage);
                    }
                    int mcOrderID = 0;
                    APOrder2MCOrder.TryGetValue(apOrder.APOrderID, out mcOrderID);

                    WM.setDisableOrderState(mcOrderID, WashOrderStatus.Submitted);
                }
                base.OnOrderSubmitted(trader, isAPOrderChanged, apOrder, border);
                
            }
            catch (System.Exception ex)
            {
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]OnOrderSubmitted Exception={2}", trader.APTraderID, apOrder.APOrderID, ex.Message));
            }

            string trdSymbol = trader.APSymbolID;
            List<string> SymbolKeys = null;
            if (AddApSymbolToSymbolKeyMap(trdSymbol, border.BrokerSymbolKey) && ApSymbolToSymbolKeysMaps.TryGetValue(trdSymbol, out SymbolKeys) && SymbolKeys.Count == 1)
            {
                string BrkSymName;
                if (ApSymbol2BrokerSymbolNameMap.TryGetValue(trdSymbol, out BrkSymName))
                {
                    OutsideOrderPos.SetBrokerSymbolName(SymbolKeys[0], BrkSymName);
                    PositionUpdata(BrkSymName);
                }
            }
        }
       
        public override void OnOrderCanceled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisCanceled)
        {
            int oldAPOrderID= apOrder.APOrderID;
            int mcOrderID=0;
            bool isModifyOrder = false;
            APOrder2MCOrder.TryGetValue(oldAPOrderID, out mcOrderID);
            ModifyOrderState.TryGetValue(mcOrderID, out isModifyOrder);
            WashOrderStatus status;
            WM.chkDisableOrderState(mcOrderID, out status);
            bool isNotWMSet = (status >= WashOrderStatus.NewOrderSending) || (status < WashOrderStatus.CancelSending);
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]Is ModifyOrder={2} | DisableOrderState={3} ", trader.APTraderID, apOrder.APOrderID, isModifyOrder, status.ToString()));
            if (isAPOrderChanged == true && isModifyOrder == false)
            {
                if (isNotWMSet)
                {
                    OnOrderState(trader, apOrder.APSymbolID, border==null?"": border.AccRec.AccKey, apOrder.APOrderID,
                        apOrder.APFilledQuantity != 0 ? MTPA_OrdrsStatus._ordStatusFilled : MTPA_OrdrsStatus._ordStatusCanceled,
                        apOrder.APFilledQuantity,
                        apOrder.AvgFillPrice,
                        apOrder.LastFillPrice,
                        border == null ? "" : border.OrderNo,
                        border == null ? "" : border.LastMessage);
                }
            }
            WM.setDisableOrderState(mcOrderID,WashOrderStatus.Canceled);
            base.OnOrderCanceled(trader, isAPOrderChanged, apOrder, border, thisCanceled);
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] isAPOrderChanged:{2} | this Canceled x{3} | APOrder WorkedLeaveQty x{4} | ",
                                                           apOrder.Owner.APTraderID,
                                                           mcOrderID,
                                                           isAPOrderChanged.ToString(),                                                           
                                                           thisCanceled,
                                                           apOrder.WorkLeavesQty));
            if (MCOrder2APOrder.ContainsKey(mcOrderID) && isModifyOrder != false && status < WashOrderStatus.Submitted && isAPOrderChanged != false)
            {
                //因修改數量而刪單
                if (apOrder.WorkLeavesQty > 0 && apOrder.APOrderType != APOrderType.WashOutPending) return;
                APOrder Orig_aporder = apOrder;
                SNewOrder newOrder;
                newOrder = apOrder.AfterChgSOrder;
                if (apOrder.AfterChgQty > 0) newOrder.Quantity_ = apOrder.AfterChgQty;
                string msgReject = "";
                int NewOrderId = trader.PlaceOrder(ref newOrder, out apOrder, out msgReject);
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}][{2}]ModifyOrder SendNewOrder:MCOrderID={3},OldAPOrderID={2},newAPOrderID={1}", trader.APTraderID,NewOrderId,oldAPOrderID,mcOrderID));
                if (string.IsNullOrEmpty(msgReject))
                {
                    if (mcOrderID != 0)
                    {
                        APOrder2MCOrder.Add(NewOrderId, mcOrderID);
                        int notused;
                        if (MCOrder2APOrder.TryGetValue(mcOrderID, out notused))
                        {
                            MCOrder2APOrder.Remove(mcOrderID);
                            MCOrder2APOrder.Add(mcOrderID, NewOrderId);
                        }
                        else
                        {
                            MCOrder2APOrder.Add(mcOrderID, NewOrderId);
                        }
                    }
                    else
                    {
                        //追價非洗價機找不到時
                        APOrder2MCOrder.Add(NewOrderId, NewOrderId);
                    }
                }
                else
                {
                    var wThread = new Thread(delegate() { m_InvokeControl.Invoke(
                        (MethodInvoker)delegate()
                        {
                            OnOrderState(trader, Orig_aporder.APSymbolID, border.AccRec.AccKey, Orig_aporder.APOrderID,
                               Orig_aporder.APFilledQuantity != 0 ? MTPA_OrdrsStatus._ordStatusFilled : MTPA_OrdrsStatus._ordStatusCanceled,
                               Orig_aporder.APFilledQuantity,
                               Orig_aporder.AvgFillPrice,
                               Orig_aporder.LastFillPrice,
                               border == null ? "" : border.OrderNo,
                               border == null ? "" : border.LastMessage);
                        }
                    ); });
                    wThread.Start();
                }            
                ModifyStateChange(trader.APTraderID, mcOrderID, false);
            }
            else  if (status == WashOrderStatus.Submitted)
            {
                if (isModifyOrder == false)
                {
                    OnOrderState(trader, apOrder.APSymbolID, border == null ? "" : border.AccRec.AccKey, apOrder.APOrderID,
                        apOrder.APFilledQuantity != 0 ? MTPA_OrdrsStatus._ordStatusFilled : MTPA_OrdrsStatus._ordStatusCanceled,
                        apOrder.APFilledQuantity,
                        apOrder.AvgFillPrice,
                        apOrder.LastFillPrice,
                        border == null ? "" : border.OrderNo,
                        border == null ? "" : border.LastMessage);
                }
                if (isModifyOrder == true)
                {
                    ModifyStateChange(trader.APTraderID, mcOrderID, false);
                }
            }
            
            WriteLogMsg(MessageLevel.Message, string.Format("洗價機中的委託： {0}", WM.getCurrentOrders()));
        }
        public override void OnOrderFilled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisFilled, double thisFilledAmount)
        {
            int mcOrderID = 0;
            bool isModifyOrder = chkIsModifyChgOrder(apOrder.APOrderID, out mcOrderID);
            string strSymbol = "";
            double thisAmt = thisFilledAmount;

            //設定洗價機狀態
            WM.setDisableOrderState(mcOrderID, apOrder.OrderStatus == APOrderStatus.PartiallyFilled ? WashOrderStatus.PartialFilled : WashOrderStatus.FullFilled);

            //方式一：抓報單時的MC即時報價  方式二：(已棄用)抓對該商品所有MC即時報價的平均
            double trprice = 0;
            double avgprice = 0;

            if (apOrder.LastFillPrice == 0 || apOrder.AvgFillPrice == 0 && apOrder.APOrderType == APOrderType.WashOutPending)
            {
                WashMachine.SymbolPrice marketPrice = null;
                string brokerSymbolName = "";
                if (m_rt_symbols.TryGetValue(apOrder.APSymbolID, out brokerSymbolName))
                {
                    var bsN = brokerSymbolName.Split(new char[] { ',' });
                    if (WM.GetCurrentPrice(bsN[0], out marketPrice))
                    {
                        trprice = (apOrder.LastFillPrice == 0) ? marketPrice.Price : apOrder.LastFillPrice;
                        avgprice = (apOrder.AvgFillPrice == 0) ? marketPrice.Price : apOrder.AvgFillPrice;
                    }
                    else
                    {
                        trprice = apOrder.LastFillPrice;
                        avgprice = apOrder.AvgFillPrice;
                    }
                }
                else
                {
                    trprice = apOrder.LastFillPrice;
                    avgprice = apOrder.AvgFillPrice;
                }
            }
            else
            {
                trprice = apOrder.LastFillPrice;
                avgprice = apOrder.AvgFillPrice;
            }
            
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] isAPOrderChanged:{2} | this Filledx{3} | APOrder WorkedLeaveQtyx{4} | ",
                                               apOrder.Owner.APTraderID,
                                               mcOrderID,
                                               isAPOrderChanged.ToString(),
                                               thisFilled,
                                               apOrder.WorkLeavesQty
                                               ));
            if (isAPOrderChanged || isModifyOrder)    //改變狀態才送給MC               
            {
                OnOrderState(trader, apOrder.APSymbolID, border.AccRec.AccKey, apOrder.APOrderID,
                    apOrder.APFilledQuantity < apOrder.OrigQuantity ? MTPA_OrdrsStatus._ordStatusPartiallyFilled : MTPA_OrdrsStatus._ordStatusFilled,
                    apOrder.APFilledQuantity,
                    avgprice, //同商品價格均價
                    trprice, //當時市價
                    border.OrderNo,
                    border.LastMessage);
                int MCTraderID = 0;
                MCTrader _MCTrader = null;
                APTrder2MCTrader.TryGetValue(trader.APTraderID, out MCTraderID);
                try
                {

                    if (MCTraderList.TryGetValue(MCTraderID, out _MCTrader))
                    {
                        ApTraderInfo _APTrader = null;
                        if (_MCTrader.APTraderInfos.TryGetValue(trader.APTraderID, out _APTrader))
                        {
                            string Account = _APTrader.Account;
                            if (_APTrader.MCOrderIDstoSymbol.TryGetValue(mcOrderID, out strSymbol))
                            {
                                PositionInfo pos;
                                if (!_APTrader.PositionInfos.TryGetValue(strSymbol, out pos))
                                {
                                    pos = new PositionInfo();
                                    pos.BrokerSymbolName = strSymbol;
                                    pos.CurrentPrice = apOrder.AvgFillPrice == 0 ? avgprice : apOrder.AvgFillPrice;
                                    _APTrader.PositionInfos.Add(strSymbol, pos);
                                }
                                if (pos != null)
                                {                                    
                                    MTPA_SOrder3 MCOrder;                                    
                                    m_orders.TryGetValue(mcOrderID.ToString(), out MCOrder);
                                    var oldPos = pos.Position;
                                    pos.CurrentPrice = apOrder.AvgFillPrice == 0 ? avgprice : apOrder.AvgFillPrice;
                                    if ((apOrder.APOrderType & APOrderType.WashOut) == APOrderType.WashOut)
                                    {
                                        pos.Position += MCOrder.Action == MTPA_OrdrActn._ordActnBuy ? thisFilled : -thisFilled;
                                    }
                                    else
                                    {
                                        pos.Position += (MCOrder.Action == MTPA_OrdrActn._ordActnBuy ? apOrder.OrigOrder.Quantity_ : -apOrder.OrigOrder.Quantity_);
                                    }       
                                    if (oldPos * pos.Position <= 0)
                                    {
                                        pos.totalAmount_ = 0;
                                        thisFilledAmount = (thisFilledAmount * Math.Abs(pos.Position)) / thisFilled;
                                    }
                                    pos.totalAmount_ += MCOrder.Action == MTPA_OrdrActn._ordActnBuy ? thisFilledAmount : -1 * thisFilledAmount;

                                }
                            }
                        }
                    }
                    else
                    {
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]MCTrader({2}) is Null:{3},", trader.APTraderID, apOrder.APOrderID, MCTraderID, _MCTrader == null));
                    }

                    if (!string.IsNullOrEmpty(strSymbol))
                    {
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] OnOrderFill PositionUpdata", trader.APTraderID, apOrder.APOrderID));
                        PositionUpdata(strSymbol);
                        AccoutUpdata();
                    }
                    else
                    {
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] OnOrderFill PositionUpdata fail,BrokerSymbolName is null", trader.APTraderID, apOrder.APOrderID));
                    }
                }
                catch (Exception e)
                {
                    WriteLogMsg(MessageLevel.Message, "OnOrderFilled excetion" + e.Message);
                }
            }
            base.OnOrderFilled(trader, isAPOrderChanged, apOrder, border, thisFilled, thisAmt);
        }
        public override void OnOrderTDayChanged(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisWorkingQty)
        {
            if (isAPOrderChanged && thisWorkingQty > 0)                                                         //改變狀態才送給MC
            {
                OnOrderState(trader, apOrder.APSymbolID, border.AccRec.AccKey, apOrder.APOrderID, MTPA_OrdrsStatus._ordStatusCanceled, apOrder.APFilledQuantity, apOrder.AvgFillPrice, apOrder.LastFillPrice, border.OrderNo, border.LastMessage);
            }
            base.OnOrderTDayChanged(trader, isAPOrderChanged, apOrder, border, thisWorkingQty);
        }
        #endregion MC Order Feedback

        #region 待改善
        SortedDictionary<int, WaitingMCOrder> waittingSummittedDict = new SortedDictionary<int, WaitingMCOrder>();
        SortedDictionary<int, WaitingMCOrder> waittingCanceledDict = new SortedDictionary<int, WaitingMCOrder>();
        SortedDictionary<int, WaitingMCOrder> waittingFilledDict = new SortedDictionary<int, WaitingMCOrder>();
        /// <summary>
        /// Order回報原理都是Fixed條件方式
        /// </summary>
        /// <param name="trader"></param>
        /// <param name="BrokerSymbolName"></param>
        /// <param name="Account"></param>
        /// <param name="APOrderID"></param>
        /// <param name="Status"></param>
        /// <param name="FilledContracts"></param>
        /// <param name="AvgFillPrice"></param>
        /// <param name="LastFillPrice"></param>
        /// <param name="_broker_specific_order_id"></param>
        /// <param name="_error_msg"></param>      
        public void OnOrderState(APTrader trader, string BrokerSymbolName, string Account, int APOrderID, MTPA_OrdrsStatus Status, int FilledContracts, double AvgFillPrice, double LastFillPrice, string _broker_specific_order_id, string _error_msg)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]回報MC委託狀態更新：{2}_ThreadID:{3}", trader.APTraderID, APOrderID, Status, System.Threading.Thread.CurrentThread.ManagedThreadId));
            int MCOrderID;
            APOrder2MCOrder.TryGetValue(APOrderID, out MCOrderID);
            string Symbol = BrokerSymbolName;
            MTPA_SOrder3 Order;
            Order = new MTPA_SOrder3();
            m_orders.TryGetValue(MCOrderID.ToString(), out Order);
            string now_acc = "";
            int MCTraderID = 0;
            MCTrader _MCTrader = null;
            if (APTrder2MCTrader.TryGetValue(trader.APTraderID, out MCTraderID) && MCTraderList.TryGetValue(MCTraderID, out _MCTrader))
            {
                ApTraderInfo _APTrader = null;
                if (_MCTrader.APTraderInfos.TryGetValue(trader.APTraderID, out _APTrader) && _APTrader.MCOrderIDstoSymbol.TryGetValue(MCOrderID, out Symbol))
                {
                    now_acc = _APTrader.Account;
                }
            }

            now_acc = string.IsNullOrEmpty(now_acc) ? Account : now_acc;

            // 若委託未反應者還沒收SubmitSuccessfull, 期貨時會因無法判定商品而造成無法回報此時差的委託狀態,改為先暫存再交由下一次商品狀態出來時統一回報
            if (MCOrderID == 0 || string.IsNullOrEmpty(Symbol))
            {
                WaitingMCOrder wocObj = new WaitingMCOrder(trader, BrokerSymbolName, Account, APOrderID, Status, FilledContracts, AvgFillPrice, LastFillPrice, _broker_specific_order_id, _error_msg);

                // OrderID 為Key值, 確保同一個委託只會有一個狀態等待委託狀態更新
                try
                {
                    switch (Status)
                    {
                        case MTPA_OrdrsStatus._ordStatusSubmitted:
                            waittingSummittedDict.Add(APOrderID, wocObj);
                            break;

                        case MTPA_OrdrsStatus._ordStatusCanceled:
                        case MTPA_OrdrsStatus._ordStatusRejected:
                            waittingCanceledDict.Add(APOrderID, wocObj);
                            break;

                        case MTPA_OrdrsStatus._ordStatusFilled:
                        case MTPA_OrdrsStatus._ordStatusPartiallyFilled:
                            if (waittingFilledDict.TryGetValue(APOrderID, out wocObj))
                            {
                                wocObj.AvgFillPrice_ = AvgFillPrice;
                                wocObj.FilledContracts_ = FilledContracts;
                                wocObj.Status_ = Status;
                                waittingFilledDict.Remove(APOrderID);
                                waittingFilledDict.Add(APOrderID, wocObj);
                            }
                            else
                            {
                                waittingFilledDict.Add(APOrderID, wocObj);
                            }
                            break;
                        default:
                            break;
                    }


                }
                catch (System.Exception ex)
                {
                    WriteLogMsg(MessageLevel.Message, "OnOrderStateWaitExceptionl：" + ex.ToString());
                }

                return;
            }

            WriteLogMsg(MessageLevel.Message, string.Format("@{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}/{8}/{9}", Symbol, now_acc, MCOrderID, Order.LimitPrice, Order.StopPrice, Status, FilledContracts, AvgFillPrice, LastFillPrice, _broker_specific_order_id, _error_msg));
            Adviser3_.OnOrderState(Symbol, now_acc, MCOrderID, Order, Status, FilledContracts, AvgFillPrice, LastFillPrice, _broker_specific_order_id, _error_msg);
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]回報MC結束", trader.APTraderID, APOrderID));
        }
        #endregion OnOrderState

        #region 回洗價機
        /// <summary>
        /// 清除洗價機中尚未送出的委託
        /// </summary>
        public override void CleanWashMachineDisableOrders()
        {
            CleanWashMachineDisableOrders("All");
        }

        /// <summary>
        /// 清除洗價機中尚未送出的委託
        /// </summary>
        /// <param name="strMarket">國內/外期/All</param>
        public override void CleanWashMachineDisableOrders(string strMarket)
        {
            WriteLogMsg(MessageLevel.Message, "清除洗價機委託(FENBEREL_)" + strMarket);

            if (WM != null)
            {
                WM.CleanDisableOrders(strMarket);
            }
        }
        #endregion

        #region AccountUpdata 委託庫存變更
        /// <summary>
        /// 委託庫存變更
        /// </summary>
        public void AccoutUpdata()
        {
            RTLog("AccoutUpdata start");
            if (Adviser3_ == null) return;
            foreach (AccRec acc in AccRecs)
            {
                double openpl = 0;
                List<string> traders = null;
                RTLog("AccoutUpdata Adviser3_.OnAccountUpdates_2");
                Acccout2Traders.TryGetValue(acc.AccKey, out traders);
                if (traders != null)
                {
                    foreach (string s in traders)
                    {
                        string[] traderids = s.Split(new char[] { '|' });
                        MCTrader trd = null;
                        if (MCTraderList.TryGetValue(int.Parse(traderids[0]), out trd))
                        {                         
                            ApTraderInfo apinfos = null;
                            if (trd.APTraderInfos.TryGetValue(int.Parse(traderids[1]), out apinfos))
                            {
                                foreach (var sym in apinfos.PositionInfos.Values)
                                {
                                    openpl += sym.OpenPL;
                                }
                            }
                        }
                    }
                }
                RTLog("AccoutUpdata Adviser3_.OnAccountUpdates_3_" + acc.AccKey+ openpl);
                TickTimerUpdateRptObj(acc.AccKey, RptType.OnAccount, openpl);
            }
            RTLog("AccoutUpdata end");
        }
        #endregion

        #region PositionUpdata 庫存變更
        /// <summary>
        /// 初始化庫存變更
        /// </summary>
        /// <param name="Positions"></param>
        private void GetMCPositions(ref SortedList<string, PositionInfo> Positions)
        {
            PositionInfo p2;
            string key;
            foreach (var ptrader in MCTraderList.Values)
            {
                foreach (var aptrader in ptrader.APTraderInfos.Values)
                {
                    foreach (KeyValuePair<string, PositionInfo> p1 in aptrader.PositionInfos)
                    {
                        key = string.Format("{0},{1}", aptrader.Account, p1.Key);
                        if (!Positions.TryGetValue(key, out p2))
                        {
                            p2 = new PositionInfo();
                            p2.BrokerSymbolName = p1.Key;
                            p2.BigPointValue = p1.Value.BigPointValue;
                            Positions.Add(key, p2);
                        }
                        p2.AddPosition(p1.Value);
                    }
                }
            }
        }

        private void GetMCPositions(ref SortedList<string, PositionInfo> Positions, string mcTraderID, string apTraderID, string brokerSymbolName)
        {
            GetMCPositions(ref Positions, mcTraderID, apTraderID, brokerSymbolName, null);
        }

        private void GetMCPositions(ref SortedList<string, PositionInfo> Positions,string mcTraderID, string apTraderID,string brokerSymbolName, object currentPrice)
        {
            PositionInfo position;
            RTLog("GetMCPositions Start");
            MCTrader _MCTrader = null;
            if (MCTraderList.TryGetValue(int.Parse(mcTraderID), out _MCTrader))
            {
                ApTraderInfo _APTrader = null;
                if (_MCTrader.APTraderInfos.TryGetValue(int.Parse(apTraderID), out _APTrader))
                {
                    if (_APTrader.PositionInfos.TryGetValue(brokerSymbolName, out position))
                    {
                        RTLog("GetMCPositions set CurrentPrice");
                        if (currentPrice != null)
                        {
                            position.CurrentPrice = (double)currentPrice;
                        }

                        PositionInfo posTotal;
                        string key = string.Format("{0},{1}", _APTrader.Account, brokerSymbolName);
                        if (!Positions.TryGetValue(key, out posTotal))
                        {
                            posTotal = new PositionInfo();
                            posTotal.BrokerSymbolName = brokerSymbolName;
                            posTotal.BigPointValue = position.BigPointValue;
                            Positions.Add(key, posTotal);
                        }
                        RTLog("GetMCPositions position.AddPosition");
                        posTotal.AddPosition(position);
                    }
                }
            }
            RTLog("GetMCPositions end");
        }

        private void GetOutsideOrderPositions(ref SortedList<string, PositionInfo> Positions)
        {
            string AcKey;
            string key;
            PositionInfo Pos1;
            foreach (PositionInfo Pos in OutsideOrderPos.Postions)
            {
                AcKey = OutsideOrderPos.GetAccKey(Pos);
                key = string.Format("{0},{1}", AcKey, Pos.BrokerSymbolName);
                if (!Positions.TryGetValue(key, out Pos1))
                {
                    Pos1 = new PositionInfo();
                    Pos1.BrokerSymbolName = Pos.BrokerSymbolName;
                    Pos1.BigPointValue = Pos.BigPointValue;
                    Positions.Add(key, Pos1);
                }
                Pos1.AddPosition(Pos);
            }
        }
        private void GetOutsideOrderPositions(ref SortedList<string, PositionInfo> Positions, string brokerSymbolName)
        {
            GetOutsideOrderPositions(ref Positions, brokerSymbolName, 0);
        }
        private void GetOutsideOrderPositions(ref SortedList<string, PositionInfo> Positions, string brokerSymbolName, double currentPrice)
        {
            List<PositionInfo> poss = OutsideOrderPos.GetPositionByBrokerSymbolName(brokerSymbolName);
            if (poss == null)
                return;
            string AcKey;
            string key;
            PositionInfo Pos1;
            foreach (PositionInfo Pos in poss)
            {
                if (currentPrice != 0)
                {
                    Pos.CurrentPrice = currentPrice;
                }
                AcKey = OutsideOrderPos.GetAccKey(Pos);
                key = string.Format("{0},{1}", AcKey, brokerSymbolName);
                if (!Positions.TryGetValue(key, out Pos1))
                {
                    Pos1 = new PositionInfo();
                    Pos1.BrokerSymbolName = brokerSymbolName;
                    Positions.Add(key, Pos1);
                }
                Pos1.AddPosition(Pos);
            }
        }
        private void KeepMCPositions()
        {
            MCPositionsBeforeConnected.Clear();
            GetMCPositions(ref MCPositionsBeforeConnected);
        }

        private void RemoveDuplicatePosition(ref SortedList<string, PositionInfo> Positions)
        {
            PositionInfo Pos1;
            foreach (KeyValuePair<string, PositionInfo> p1 in Positions)
            {
                if (MCPositionsBeforeConnected.TryGetValue(p1.Key, out Pos1))
                    p1.Value.RemovePosition(Pos1);
            }
        }

        private void OnPositionUpdates(SortedList<string, PositionInfo> Positions)
        {
            string[] kStr;
            foreach (KeyValuePair<string, PositionInfo> p1 in Positions)
            {
                kStr = p1.Key.Split(new char[] { ',' });
                if(kStr.Length >= 2)
                    TickTimerUpdateRptObj(p1.Key, RptType.OnPositionUpdates, p1.Value.OpenPL, p1.Value.Position, p1.Value.AvgPrice);
            }
        }

        /// <summary>
        /// 庫存變更
        /// </summary>
        public void PositionUpdata()
        {
            SortedList<string, PositionInfo> Positions = new SortedList<string, PositionInfo>();
            GetMCPositions(ref Positions);
            GetOutsideOrderPositions(ref Positions);
            RemoveDuplicatePosition(ref Positions);
            OnPositionUpdates(Positions);
        }

        /// <summary>
        /// 庫存變更
        /// </summary>
        /// <param name="_sym"></param>
        public void PositionUpdata(string _sym)
        {
            SortedList<string, PositionInfo> Positions = new SortedList<string, PositionInfo>();
            List<string> traders = null;
            BrokerSymbol2Traders.TryGetValue(_sym, out traders);
            if (traders != null)
            {
                string[] traderids;
                foreach (string s in traders)
                {
                    traderids = s.Split(new char[] { '|' });
                    GetMCPositions(ref Positions, traderids[0], traderids[1], _sym);
                }
            }
            GetOutsideOrderPositions(ref Positions, _sym);
            RemoveDuplicatePosition(ref Positions);
            OnPositionUpdates(Positions);
        }

        /// <summary>
        /// 報價變更
        /// </summary>
        public void RTUpdate(string _sym, double _price)
        {
            string[] kStr;
            RTLog(string.Format("RTUpdate:{0}_{1}_1", _sym, _price));
            if (Adviser3_ == null) return;
            RTLog(string.Format("RTUpdate:{0}_{1}_2", _sym, _price));

            SortedList<string, PositionInfo> Positions = new SortedList<string, PositionInfo>();
            List<string> traders = null;
            BrokerSymbol2Traders.TryGetValue(_sym, out traders);
            if (traders != null)
            {
                string[] traderids;
                foreach (string s in traders)
                {
                    traderids = s.Split(new char[] { '|' });
                    GetMCPositions(ref Positions, traderids[0], traderids[1], _sym, _price);
                }
            }
            GetOutsideOrderPositions(ref Positions, _sym, _price);
            RemoveDuplicatePosition(ref Positions);
            RTLog(string.Format("RTUpdate:{0}_{1}_3", _sym, Positions.Count));
            foreach (KeyValuePair<string, PositionInfo> p1 in Positions)
            {
                kStr = p1.Key.Split(new char[] { ',' });
                if (kStr.Length >= 2)
                {
                    TickTimerUpdateRptObj(p1.Key, RptType.OnPositionUpdates, p1.Value.OpenPL, p1.Value.Position, p1.Value.AvgPrice);
                    RTLog(string.Format("RTUpdate:{0}_{1}_Position={2}_AvgPrice={3}_OpenPL={4}_CurrPrice={5}", kStr[1], kStr[0], p1.Value.Position, p1.Value.AvgPrice, p1.Value.OpenPL, p1.Value.CurrentPrice));
                }
            }
            RTLog(string.Format("RTUpdate:{0}_End_4", _sym));
        }
        #endregion

        #region MTPA_ITradingPlugin
        MTPA_OrdrsProcessingBasis MTPA_ITradingPluginInfo.OrdresProcessingBasis
        {
            get { return MTPA_OrdrsProcessingBasis._ordProcBasisUserCanSelect; }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Host"></param>
        void ATPluginInterface.MTPA_ITradingPlugin.Initialize(ATPluginInterface.MTPA_HOST_ITradingPluginEvents Host)
        {
            Adviser_ = Host;
            Adviser3_ = (ATPluginInterface.MTPA_HOST_ITradingPluginEvents3)Adviser_;
            WriteLogMsg(MessageLevel.Message, "MTPA Plugin Initialize() 插件建立中...:" + Thread.CurrentThread.ManagedThreadId.ToString());

            base.Initialize();
            if (!this.mcdfGuide.SessionReadyAnyOne)
            {
                WriteLogMsg(MessageLevel.Message, " mcdfGuide.Start...:" + Thread.CurrentThread.ManagedThreadId.ToString());
                mcdfGuide.Start(false, false);
            }

            DataFeedThreadStart();
            TickTimer.Start();
            WashThreadCheckTimer.Change(10000, 30000);
        }
        
        void ATPluginInterface.MTPA_ITradingPlugin.Uninitialize()
        {
            try
            {
                WashThreadCheckTimer.Change(-1, -1);
                TickTimer.Stop();
                if (TickTimer != null)
                {
                    TickTimer.Dispose();
                }
                WriteLogMsg(MessageLevel.Message, "MTPA Plugin Uninitialize() 插件結束中..."); 
                mcdfGuide.evOnChange -= OnChange;
                mcdfGuide.evGuideMessage -= mcdfGuide_evGuideMessage;
                
                DataFeedThreadAbort();
                base.Uninitialize();
                object tmp0 = Adviser_;
                object tmp1 = Adviser3_;
                if (m_timer != null)
                    m_timer.Dispose();
                Adviser_ = null;
                Adviser3_ = null;
                if ((tmp0 != null) && tmp0.GetType().IsCOMObject)
                {
                    Marshal.ReleaseComObject(tmp0);
                }
                if ((tmp1 != null) && tmp1.GetType().IsCOMObject)
                {
                    Marshal.ReleaseComObject(tmp1);
                }

                m_orders.Clear();
                OCOGroup_IDs.Clear();
                MCTraderList.Clear();
                APTrder2MCTrader.Clear();
                WM.CleanDisableOrders("國內");
                WM.CleanDisableOrders("國外");

                MTPA_MCSymbolInfo2 sym2;
                ArkSubscribeProxyItem Proxy;
                foreach (var m in m_rt_symbols.Values)
                {

                    sym2 = FENBERELTools.StringConvert2MCSymbol(m);
                    if (ArkSubScribeProxyItems.TryGetValue(sym2.SymbolName, out Proxy))
                    {
                        if (Proxy.SP.IsDisposed)
                        {
                            ArkSubScribeProxyItems.Remove(sym2.SymbolName);
                            continue;
                        }
                        Proxy.SP.Change -= new SubscribeProxy.ChangeEvent(ChangeEvent);
                        mcdfGuide.UnSubscribe(Proxy.SP);

                        ArkSubScribeProxyItems.Remove(sym2.SymbolName);
                        Proxy.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrlog("Uninitial Exception:"+ex.Message+"|"+ex.StackTrace);
            }
           
            m_InvokeControl.Dispose();
        }
        
        void ATPluginInterface.MTPA_ITradingPlugin.CreateTrader(string BrokerSymbolName, int TraderID)
        {
            try
            {
                SubscribeData(BrokerSymbolName);
            }
            catch (Exception ex)
            {
                WriteLogMsg(MessageLevel.Message, "CreaterTrader 訂閱行情Excetion："+ex.Message);
            }
            
            MCTrader _MCTrader;
            if (!MCTraderList.TryGetValue(TraderID, out _MCTrader))
            {
                _MCTrader = new MCTrader(TraderID);
                MCTraderList.Add(TraderID, _MCTrader);
            }
            _MCTrader.isWorking = true;
        }

        void ATPluginInterface.MTPA_ITradingPlugin.DeleteTrader(int TraderID)
        {
            WriteLogMsg(MessageLevel.Message, "DeleteTrader:" + TraderID.ToString());
            MCTrader _MCTrader;
            if (MCTraderList.TryGetValue(TraderID, out _MCTrader))
            {
                _MCTrader.isWorking = false;
                foreach (var s in _MCTrader.MCOrderID2APTrderIDs)
                {
                    WM.RemoveOrder(s.Key);
                } 
                _MCTrader.MCOrderID2APTrderIDs.Clear();
            }
        }

        //只剩MCPlug會呼叫, 改用 MTPA_ITradingPlugin3來傳出傳入 Account 的方式。
        [Obsolete("改用 MTPA_ITradingPlugin3.PlaceOrder")]
        int ATPluginInterface.MTPA_ITradingPlugin.PlaceOrder(int TraderID, string BrokerSymbolName, object AdditionalParams, MTPA_SOrder Order)
        {
            //注意: 因無法填入Account資料, 因此先回傳0
            return 0;
        }

        void ATPluginInterface.MTPA_ITradingPlugin.CancelOrder(int TraderID, int OrderID)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]Multicharts CancelOrder傳送中...", TraderID, OrderID));
            WashOrderStatus wST;
            WM.chkDisableOrderState(OrderID, out wST);
            bool isFromWashMac = wST >= WashOrderStatus.CancelSending;
            if (isFromWashMac && !checkIsMTrade(TraderID))
            {
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]委託(不預掛)已觸價無法取消", TraderID, OrderID));
                return;
            }
            APTrader trader;
            int aptraderId = 0;
            int aporderId=0;
            MCTrader _MCTrader = null;
            if (MCTraderList.TryGetValue(TraderID, out _MCTrader))
            {
                aptraderId = _MCTrader.GetAPTraderIDbyOrderID(OrderID);
            }
            if (aptraderId == 0)
            {
                foreach (var mtradertmp in MCTraderList.Values)
                {
                    aptraderId = mtradertmp.GetAPTraderIDbyOrderID(OrderID);
                    if (aptraderId != 0)
                    {
                        _MCTrader = mtradertmp;
                        break;
                    }
                }
            }
            if (!MCOrder2APOrder.TryGetValue(OrderID, out aporderId))
            {
                aporderId = OrderID;
            }
            
            if (base.TryGetTrader(aptraderId, out trader))
            {
                ModifyStateChange(aptraderId, OrderID, false);
                APOrder aporder = null;
                if (trader.TryGetAPOrder(aporderId, out aporder))
                {
                    if (aporder.isRptSubmitted)
                    {
                        return;
                    }
                } 
                this.CancelOrder(trader, aporderId);

                if (aporder != null && aporder.APOrderType == APOrderType.WashOut)
                {
                    InvokerControl.BeginInvoke(
                        (MethodInvoker)delegate()
                        {
                            MCTrader mctrader;
                            if (MCTraderList.TryGetValue(TraderID, out mctrader))
                            {
                                ApTraderInfo aptraderInfo;
                                if (mctrader.APTraderInfos.TryGetValue(aptraderId,out aptraderInfo))
                                {
                                    string BrokerSymbol = string.Empty;
                                    aptraderInfo.MCOrderIDstoSymbol.TryGetValue(OrderID, out BrokerSymbol);
                                    OnOrderState(trader, BrokerSymbol, aptraderInfo.Account, OrderID, MTPA_OrdrsStatus._ordStatusCanceled, 0, 0, 0, "", "");
                                }
                                mctrader.MCOrderID2APTrderIDs.Remove(OrderID);
                            }
                        }
                   ); }
            }
            else
            {
                WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]CancelOrder() APTraderID not found!", TraderID, OrderID));
            }
            WM.RemoveOrder(OrderID);
        }
        void ATPluginInterface.MTPA_ITradingPlugin.Connect(object ConnectionParams)
        {
            this.LoadStrategy();
            this.GetSymbolMaps();
            checkRemoveSymbol();
            isMCConnectChgCall = true;
            if (IsConnected)
            {
                m_InvokeControl.Invoke(
                    (MethodInvoker)delegate()
                    {
                        Adviser3_.OnConnectionState(MTPA_ConnectionState._cnsReady, "已連線");
                        MCIsConnected_ = true;
                        isMCConnectChgCall = false;
                    }
               );
            }
            else
            {
                OutsideOrderPos.ClearPosition();
                KeepMCPositions();
                
                try 
                {
                    base.Connect();
                }
                catch(Exception Ex)
                {
                    WriteLogMsg(MessageLevel.Message, "TC連線Exception:" + Ex.ToString());
                }
            }
        }
        void ATPluginInterface.MTPA_ITradingPlugin.Disconnect()
        {
            try
            {
                checkOrders();
                DeleteAPTraders();
                this.Disconnect();
                if (CommonSettings_.IsDisconnectDeny)
                {
                    Adviser3_.OnConnectionState(MTPA_ConnectionState._cnsFailed, "MC斷線");
                }
                MCIsConnected_ = false;
            }
            catch (Exception e)
            {
                WriteLogMsg(MessageLevel.ErrorMessage, "DisconnectException:" +e.Message);
                MCIsConnected_ = false;
            }
        }
        /// <summary>
        /// 檢查MC是否已連線
        /// </summary>
        /// <returns></returns>
        bool ATPluginInterface.MTPA_ITradingPlugin.IsConnected
        {
            get
            {
                return MCIsConnected_&&this.IsConnected;
            }
        }

        //PlaceOrder(主要改為這個類型傳送單號)
        int MTPA_ITradingPlugin3.PlaceOrder(int TraderId, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder3 Order)
        {
            if (!IsProfessional)
            {
                int APOrderID = FetchAPOrderID();
                string msg = string.Format("[{0}:{1}]委託拒絕，非專業版用戶", TraderId, APOrderID);
                WriteLogMsg(MessageLevel.Message, msg);
                checkOrdersDlg_.ExcuteShowMessage(msg);
                Adviser3_.OnMessage(TraderId, MTPA_MessageType._mtpMsg_Warning, MTPA_ErrorCodes._mtpErr_Generic, msg);
                Adviser3_.OnOrderState(BrokerSymbolName, Account, APOrderID, Order, MTPA_OrdrsStatus._ordStatusRejected, 0, 0, 0, string.Empty, msg);
                return APOrderID;
            }
            WriteLogMsg(MessageLevel.OriginMessage, string.Format("Order Price {0}/{1}", Order.LimitPrice, Order.StopPrice));
            SNewOrder newOrder = new SNewOrder();
            
            newOrder.EType_ = (Order.Type == ATPluginInterface.MTPA_OrdrType._ordTypeEntry ?
            Fenvivia.OrderEType.Entry : Fenvivia.OrderEType.Exit);

            newOrder.FromEntryAPOrderID_ = Order.FromEntryID;

            bool check_ismarkord = false;

            // 確認是否為MC下單(-100<MCTraderID<-1)且需要檢查是否為平倉單
            if (checkIsMTrade(TraderId) && CommonSettings_.IsCheckCloseOrder && Order.Category == ATPluginInterface.MTPA_OrdrCtgry._ordCatMarket)
            {
                int res = checkIsClose(BrokerSymbolName, Account, Order.Action == ATPluginInterface.MTPA_OrdrActn._ordActnBuy ? Order.Quantity : -Order.Quantity);
                bool showmsg = false;
                string orderKind = string.Empty;
                string msgAct = Order.Action == ATPluginInterface.MTPA_OrdrActn._ordActnBuy ? "買進" : "賣出";
                switch (res)
                {
                    case 0:
                        WriteLogMsg(MessageLevel.Message, "一般單委託");
                        orderKind = "一般單";
                        break;
                    case 1:
                        WriteLogMsg(MessageLevel.Message, "平倉單委託");
                        orderKind = "平倉單";
                        showmsg = true;
                        break;
                    case 2:
                        WriteLogMsg(MessageLevel.Message, "反轉單委託");
                        orderKind = "反轉單";
                        showmsg = true;
                        break;
                }
                // 如果選是(YES) 就送出, 否則中止
                if (showmsg && !checkOrdersDlg_.ExcuteCloseOrder(Account, msgAct, orderKind, Order.Quantity))
                {
                    int APOrderID = FetchAPOrderID();
                    string msg = string.Format("[{0}:{1}]使用者取消委託", TraderId, APOrderID);
                    WriteLogMsg(MessageLevel.Message, msg);
                    Adviser3_.OnMessage(TraderId, MTPA_MessageType._mtpMsg_Warning, MTPA_ErrorCodes._mtpErr_Generic, msg);
                    Adviser3_.OnOrderState(BrokerSymbolName, Account, APOrderID, Order, MTPA_OrdrsStatus._ordStatusRejected, 0, 0, 0, string.Empty, msg);
                    return APOrderID;
                }
            }
            MTPA_MCSymbolInfo2 inf = FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);

            //檢查是否有商品行情
            WashMachine.SymbolPrice currentPrice = null;
            bool hasCurrentPrice = WM.GetCurrentPrice(BrokerSymbolName, out currentPrice);
            if (CommonSettings_.IsOrderWaitDataFeed && hasCurrentPrice == false && checkIsMTrade(TraderId))
            {
                int APOrderID = FetchAPOrderID();
                string msg = string.Format("[{0}:{1}]委託拒絕，尚未收到商品({2})行情資料", TraderId, APOrderID, inf.SymbolName);
                WriteLogMsg(MessageLevel.Message, msg);
                checkOrdersDlg_.ExcuteShowMessage(msg);
                Adviser3_.OnMessage(TraderId, MTPA_MessageType._mtpMsg_Warning, MTPA_ErrorCodes._mtpErr_Generic, msg);
                Adviser3_.OnOrderState(BrokerSymbolName, Account, APOrderID, Order, MTPA_OrdrsStatus._ordStatusRejected, 0, 0, 0, string.Empty, msg);
                return APOrderID;
            }

            double currentPrc = 0;
            if (hasCurrentPrice)
            {
                currentPrc = currentPrice.Price;
            }
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}] 市價:{1}", TraderId, currentPrc));
            switch (Order.Category)
            {
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatRegular:
                    if (Order.tag > 0)//MC2.5.1加入FixedTick後的值則為1,
                    {
                        
                        check_ismarkord = true;
                        newOrder.WashOrderFlag = true;
                    }
                        newOrder.PType_ = Fenvivia.OrderPType.Limit;
                    newOrder.Price_ = Order.LimitPrice;
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatMarket:
                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}]MC_SOrderPrice(Stop//Limit//Tag):{1}//{2}//{3}", TraderId, Order.StopPrice, Order.LimitPrice, Order.tag));
                    newOrder.PType_ = Fenvivia.OrderPType.MKT;
                    if (Order.tag > 0 && Order.StopPrice!= 0)
                    {
                        newOrder.Price_ = Order.StopPrice;
                        if (Order.LimitPrice != 0)
                        {
                            check_ismarkord = true;
                            newOrder.Price_ = Order.LimitPrice;
                        }
                        
                    }
                    else if (Order.tag > 0 && Order.LimitPrice != 0)
                    {
                        check_ismarkord = true;
                        newOrder.Price_ = Order.LimitPrice;
                    }
                    else if (hasCurrentPrice)
                    {
                        newOrder.Price_ = currentPrc;
                    }
                    else
                    {
                        WriteLogMsg(MessageLevel.Message, string.Format("市價單委託無法取得參考價"));
                        newOrder.Price_ = Order.LimitPrice;            //後續MC洗價機不接市價單參考價
                    }
                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}]市價單委託參考價:{1}", TraderId, newOrder.Price_));
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatStopLimit:
                    check_ismarkord = true;
                    newOrder.PType_ = Fenvivia.OrderPType.Stop;
                    newOrder.Price_ = Order.StopPrice;
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatStop:
                    check_ismarkord = true;
                    newOrder.PType_ = Fenvivia.OrderPType.SL_Limit;
                    newOrder.Price_ = Order.StopPrice;
                    newOrder.StopLimitPrice_ = Order.LimitPrice;
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatOCO:
                    newOrder.PType_ = Fenvivia.OrderPType.MKT;
                    newOrder.Price_ = Order.LimitPrice;
                    newOrder.StopLimitPrice_ = Order.StopPrice;
                    break;
                default:
                    if (Order.tag > 0)
                    {
                        check_ismarkord = true;
                        newOrder.WashOrderFlag = true;
                    }
                    newOrder.PType_ = Fenvivia.OrderPType.Limit;
                    newOrder.Price_ = Order.LimitPrice;
                    break;
            }
            newOrder.Quantity_ = Order.Quantity;
            newOrder.Side_ = Order.Action == ATPluginInterface.MTPA_OrdrActn._ordActnBuy
                   ? Fenvivia.OrderSide.Buy : Fenvivia.OrderSide.Sell;
            //Account 轉換 TraderAdditionalParams
            int aptraderID = 0;
            if (!string.IsNullOrEmpty(Account))
            {
                TraderAdditionalParams par = (TraderAdditionalParams)AdditionalParams;
                string[] accountParts = Account.Split(new char[] { '-' });
                if(accountParts.Length >= 3)
                {
                    par.BranchID = accountParts[0];
                    par.AcNo = accountParts[1];
                    par.SubAcNo = accountParts[2];
                }
            }
            else
            {
                TraderAdditionalParams par = (TraderAdditionalParams)AdditionalParams;
                Account = string.Format("{0}-{1}-{2}", par.BranchID, par.AcNo, par.SubAcNo);
            }
            MCTrader _MCTrader;
            if (!MCTraderList.TryGetValue(TraderId, out _MCTrader))
            { 
                _MCTrader = new MCTrader(TraderId);
                MCTraderList.Add(TraderId, _MCTrader);
            }

            TraderAdditionalParams traderpars = (TraderAdditionalParams)AdditionalParams;

            if (string.IsNullOrEmpty(traderpars.StrategyName))
            {
                if (IsProfessional)
                {
                    traderpars.StrategyName = "專業版預設交易模組";
                }
                else
                {
                    traderpars.StrategyName = "大眾版預設交易模組";
                }
            }
            aptraderID = _MCTrader.tryGetAPTraderID(TraderId, Account, traderpars.StrategyName,inf.SymbolName);
            if (!APTrder2MCTrader.ContainsKey(aptraderID) && aptraderID!=0)
            {
                Add2Traders(aptraderID, Account, TraderId, Acccout2Traders);
                Add2Traders(aptraderID, BrokerSymbolName, TraderId, BrokerSymbol2Traders);
                APTrder2MCTrader.Add(aptraderID, TraderId);
            }

            APTrader trader;
            if (!TryGetTrader(aptraderID, out trader))
            {
                string msgReject;
                trader = CreateTrader(aptraderID, (TraderAdditionalParams)AdditionalParams, inf.SymbolName, out msgReject);

                if (trader == null)
                {
                    MCNotifyMessageForm_.Execute(msgReject + "\n" + "\n" + "自動交易建立失敗! 此自動交易的委託都將被拒!", "CreateTrader", false);

                    int newOrderID = FetchAPOrderID();

                    string msg = PlaceOrderNotifyMessage(TraderId, traderpars.StrategyName, newOrderID, ref newOrder) + "交易模組參數錯誤: " + msgReject;

                    WriteLogMsg(MessageLevel.OriginMessage, msg);

                    Adviser3_.OnMessage(TraderId, MTPA_MessageType._mtpMsg_Warning, MTPA_ErrorCodes._mtpErr_Generic, msgReject);

                    Adviser3_.OnOrderState(BrokerSymbolName, Account, newOrderID, Order, MTPA_OrdrsStatus._ordStatusRejected, 0, 0, 0, string.Empty, msgReject);

                    TraderStrategy t;
                    if (TryGetStrategy(traderpars.StrategyName, out t))
                    {
                        if (t.IsSMSOrderSend || t.IsSMSOrderRpt)
                        {
                            SendNotifySMS(t, msg);
                        }

                        if (t.IsMSNOrderSend || t.IsMSNOrderRpt)
                        {
                            SendNotifyMSN(t, msg);
                        }
                    }

                    return newOrderID;
                }
                else
                {
                    StrategyLog(aptraderID, traderpars.StrategyName);
                }
            }
            else
            {
                string brokerSymbolKey = trader.SymbolKey_;
            }
            newOrder.APSymbolID_ = trader.APSymbolID;
            if(trader != null)
                trader.IsMCSet2MktOrder = check_ismarkord;
            APOrder apOrder;
            string msgRejectOrder;
            int mcNewOrderID = base.PlaceOrder(trader, ref newOrder, out apOrder, out msgRejectOrder);
            
            if (!string.IsNullOrEmpty(msgRejectOrder))
            {
                var wThread = new Thread(delegate()
                {
                    m_InvokeControl.Invoke(
                            (MethodInvoker)delegate()
                            {
                                Adviser3_.OnOrderState(BrokerSymbolName, Account, mcNewOrderID, Order, MTPA_OrdrsStatus._ordStatusRejected, 0, 0, 0, "", msgRejectOrder);
                            }
                        );
                });
                wThread.Start();
                base.WriteErrLogMsg(base.PlaceOrderNotifyMessage(trader, mcNewOrderID, ref newOrder) + "Reject: " + msgRejectOrder);
            }
            //檢查洗價機不預掛，則送出市場單回報MC委託成功
            else if (apOrder.APOrderType== APOrderType.WashOut)
            {
                if ((newOrder.PType_ == OrderPType.Limit || newOrder.PType_ == OrderPType.Stop || newOrder.PType_== OrderPType.SL_Limit))
                {
                    if (CommonSettings_.OrderReplacing)
                    {
                        var newWO = new WashOrder(TraderId, trader.APTraderID, mcNewOrderID, mcNewOrderID, newOrder, BrokerSymbolName, Account);
                        WM.AddOrders(newWO);
                    }
                    if (!ocoChang)
                    {
                        m_InvokeControl.BeginInvoke(
                                (MethodInvoker)delegate()
                                {
                                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]不預掛單回報MC委託成功", aptraderID, mcNewOrderID));
                                    OnOrderState(trader, BrokerSymbolName, Account, mcNewOrderID, MTPA_OrdrsStatus._ordStatusSubmitted, apOrder.APFilledQuantity, apOrder.AvgFillPrice, apOrder.LastFillPrice, "", apOrder.LastMessage);
                                });
                    }
                }
            }
            _MCTrader.SaveAPOrder(aptraderID, mcNewOrderID, BrokerSymbolName, trader.APSymbolID, trader.SymbolKey_);
            m_orders.Add(apOrder == null ? mcNewOrderID.ToString(): apOrder.APOrderID.ToString(), Order);
            APOrder2MCOrder.Add(mcNewOrderID, mcNewOrderID);
            MCOrder2APOrder.Add(mcNewOrderID, mcNewOrderID);

            WriteLogMsg(MessageLevel.Message, string.Format("[{1}:{2}]NewOrder： MCTraderId[{0}], APTraderID[{1}], MCOrderID[{2}]", TraderId, aptraderID, mcNewOrderID));
            if(trader != null)
                trader.IsMCSet2MktOrder = true;
            return mcNewOrderID;
        }
        void MTPA_ITradingPlugin3.RequestUpdates(MTPA_UpdatableItems _update_cat)
        {
            switch (_update_cat)
            {
                case MTPA_UpdatableItems._updCat_All:
                    foreach (AccRec acc in AccRecs)
                    {
                        Adviser3_.OnAccountUpdates(acc.AccKey, MTPA_AccountAttribites._actAttrIntradayOrderPerExch, 0d);
                        Adviser3_.OnAccountUpdates(acc.AccKey, MTPA_AccountAttribites._actAttrIntradayOrderPerSymb, 0d);
                        Adviser3_.OnAccountUpdates(acc.AccKey, MTPA_AccountAttribites._actAttrRealTimePL, 0d);
                    }
                    if (isLoadGroupAccount)
                    {
                        foreach (string group in AccGroupMods_.ModNames)
                        {
                            Adviser3_.OnAccountUpdates(string.Format("[-{0}-]", group), MTPA_AccountAttribites._actAttrIntradayOrderPerExch, 0d);
                            Adviser3_.OnAccountUpdates(string.Format("[-{0}-]", group), MTPA_AccountAttribites._actAttrIntradayOrderPerSymb, 0d);
                            Adviser3_.OnAccountUpdates(string.Format("[-{0}-]", group), MTPA_AccountAttribites._actAttrRealTimePL, 0d);
                        }
                    }
                    break;

                case ATPluginInterface.MTPA_UpdatableItems._updCat_Positions:
                    PositionUpdata();
                    break;
                default:
                    break;                    
            }
        }

        private MTPA_SOrder3 getOrder(string id)
        {
            MTPA_SOrder3 order;
            m_orders.TryGetValue(id, out order);
            return order;
        }

        /// <summary>
        /// MC委託轉換為下單委託
        /// </summary>
        public SNewOrder SOrder3ConventToSNewOrder(MTPA_SOrder3 Order, string BrokerSymbolName)
        {
            SNewOrder newOrder = new SNewOrder();
            newOrder.EType_ = (Order.Type == ATPluginInterface.MTPA_OrdrType._ordTypeEntry ?
            Fenvivia.OrderEType.Entry : Fenvivia.OrderEType.Exit);
            newOrder.FromEntryAPOrderID_ = Order.FromEntryID;
            FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);

            WashMachine.SymbolPrice currentPrice = null;
            bool hasCurrentPrice = WM.GetCurrentPrice(BrokerSymbolName, out currentPrice);
            double currentPrc = 0;
            if (hasCurrentPrice)
            {
                currentPrc = currentPrice.Price;
            }
            WriteLogMsg(MessageLevel.Message, string.Format("市價:{0}", currentPrc));
            switch (Order.Category)
            {
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatMarket:
                    newOrder.PType_ = Fenvivia.OrderPType.MKT;
                    if (Order.StopPrice != 0)
                    {
                        newOrder.Price_ = Order.StopPrice;
                    }
                    else if (Order.LimitPrice != 0)
                    {
                        newOrder.Price_ = Order.LimitPrice;
                    }
                    else if (hasCurrentPrice)
                    {
                        newOrder.Price_ = currentPrc;
                    }
                    else
                    {
                        WriteLogMsg(MessageLevel.Message, "市價單委託無法取得參考價");
                        newOrder.Price_ = Order.LimitPrice;
                    }
                    WriteLogMsg(MessageLevel.Message, string.Format("市價單委託參考價:{0}", newOrder.Price_));
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatStopLimit:
                    newOrder.PType_ = Fenvivia.OrderPType.Stop;
                    newOrder.Price_ = Order.StopPrice;
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatStop:
                    newOrder.PType_ = Fenvivia.OrderPType.SL_Limit;
                    newOrder.Price_ = Order.StopPrice;
                    newOrder.StopLimitPrice_ = Order.LimitPrice;
                    break;
                case ATPluginInterface.MTPA_OrdrCtgry._ordCatOCO:
                    newOrder.PType_ = Fenvivia.OrderPType.MKT;
                    newOrder.Price_ = Order.LimitPrice;
                    newOrder.StopLimitPrice_ = Order.StopPrice;
                    break;
                default:
                    newOrder.PType_ = Fenvivia.OrderPType.Limit;
                    newOrder.Price_ = Order.LimitPrice;
                    break;
            }
            newOrder.Quantity_ = Order.Quantity;
            return newOrder;
        }

        #region 自訂平倉反轉單檢查方法
        /// <summary>
        /// 檢查是否為平倉; 若有庫存假如是空單且購買的數量為2口, 則會詢問是否要進行反轉. 
        /// </summary>
        /// <param name="_sym">BrokerSymbolName</param>
        /// <param name="account">下單帳號</param>
        /// <param name="orderQty">購買數量</param>
        /// <returns>1=購買數量之絕對值 等於 目前庫存數量, 為平倉; 2=購買數量之絕對值 等於 目前庫存數量的兩倍, 為反轉單; 0=無</returns>
        private int checkIsClose(string _sym, string account, int orderQty)
        {
            try
            {
                SortedList<string, PositionInfo> Positions = new SortedList<string, PositionInfo>();
                List<string> traders = null;
                BrokerSymbol2Traders.TryGetValue(_sym, out traders);
                if (traders != null)
                {
                    foreach (string s in traders)
                    {
                        string[] traderids = s.Split(new char[] { '|' });
                        MCTrader trd = null;
                        if (MCTraderList.TryGetValue(int.Parse(traderids[0]), out trd))
                        {
                            ApTraderInfo aptrader = null;
                            if (trd.APTraderInfos.TryGetValue(int.Parse(traderids[1]), out aptrader) && aptrader.Account == account)
                            {
                                PositionInfo pos;
                                if (aptrader.PositionInfos.TryGetValue(_sym, out pos))
                                {
                                    PositionInfo p2;
                                    string key = string.Format("{0},{1}", aptrader.Account, _sym);
                                    if (!Positions.TryGetValue(key, out p2))
                                    {
                                        p2 = new PositionInfo();
                                        p2.BrokerSymbolName = _sym;
                                        p2.BigPointValue = pos.BigPointValue;
                                        Positions.Add(key, p2);
                                    }
                                    p2.Position += pos.Position;
                                    p2.totalAmount_ += pos.totalAmount_;
                                    p2.CurrentPrice = pos.CurrentPrice;
                                }
                            }
                        }
                    }
                }

                PositionInfo pos2 = null;
                if (Positions.TryGetValue(string.Format("{0},{1}", account, _sym), out pos2) && pos2.Position != 0)
                {
                    if (Math.Sign(orderQty) != Math.Sign(pos2.Position))
                    {
                        if (Math.Abs((double)orderQty / pos2.Position) == 1)
                        {
                            return 1; //平倉
                        }
                        else if (Math.Abs((double)orderQty / pos2.Position) == 2)
                        {
                            return 2; //反轉
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                WriteLogMsg(MessageLevel.Message, string.Format("平倉單檢查Exception：{0}", e.Message));
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// 檢查MCTraderID是否介於-100至-1之間, 來區分MC系統單(-100到-1)或一般交易帳號單(1開頭)。
        /// </summary>
        /// <param name="MCTraderID"></param>
        /// <returns>ture/false</returns>
        private bool checkIsMTrade(int MCTraderID)
        {
            if (MCTraderID > -100 && MCTraderID <= -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region MTPA_ITPSerializable

        #region ConnectParams

        public virtual byte[] SerializeConnectionParams(object Val)
        {
            if (Val != null)
            {
                return Tools.SerializeImpl((BrokerConnectionParam)Val);
            }
            else
            {
                return null;
            }
        }

        public virtual object DeSerializeConnectionParams(byte[] Stream)
        {
            return Tools.DeSerializeImpl<BrokerConnectionParam>(Stream);
        }
        #endregion

        #region TraderAdditionalParams
        byte[] ATPluginInterface.MTPA_ITPSerializable.SerializeTraderAdditionalParams(object Val)
        {
            return Tools.SerializeImpl((TraderAdditionalParams)Val);
        }
        object ATPluginInterface.MTPA_ITPSerializable.DeSerializeTraderAdditionalParams(byte[] Stream)
        {
            return Tools.DeSerializeImpl<TraderAdditionalParams>(Stream);
        }
        #endregion

        #endregion

        string[] ATPluginInterface.MTPA_ITradingPluginInfo2.AccountNames
        {
            get
            {
                List<string> accounts = new List<string>();
                foreach (AccRec acc in AccRecs)
                {
                    if (!accounts.Contains(acc.AccKey)) accounts.Add(acc.AccKey);
                }
                if (isLoadGroupAccount)
                {
                    AccGroupMods_.Load(CommonRegKey);
                    foreach(string accgroupmodname in AccGroupMods_.ModNames)
                    {
                        accounts.Add(string.Format("[-{0}-]",accgroupmodname));
                    }
                }
                return accounts.ToArray();
            }
        }
        string[] ATPluginInterface.MTPA_ITradingPluginInfo2.Accounts
        {
            get
            {
                List<string> accounts = new List<string>();
                foreach (AccRec acc in AccRecs)
                {
                    if (!accounts.Contains(acc.AccKey)) accounts.Add(acc.AccKey);
                }
                if (isLoadGroupAccount)
                {
                    AccGroupMods_.Load(CommonRegKey);
                    foreach (string accgroupmodname in AccGroupMods_.ModNames)
                    {
                        accounts.Add(string.Format("[-{0}-]", accgroupmodname));
                    }
                }
                return accounts.ToArray();
            }
        }

        #region MTPA_ITradingPluginSymbology
        MTPA_MCSymbolCategories MTPA_ITradingPluginSymbology2.get_SymbolCategory(string BrokerSymbolName)
        {
            WriteLogMsg(MessageLevel.Message, "MTPA_ITradingPluginSymbology2.get_SymbolCategory:" + BrokerSymbolName);
            return FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName).SymbolCategory;
        }
        string ATPluginInterface.MTPA_ITradingPluginSymbology.get_BrokerSymbolName(ATPluginInterface.MTPA_MCSymbolInfo MCSymbolInfo)
        {
            WriteLogMsg(MessageLevel.Message, string.Format("Symbol:{0}, Root:{1},Exchange:{2},Expiry{3}",
            MCSymbolInfo.SymbolName,
            MCSymbolInfo.SymbolRoot,
            MCSymbolInfo.SymbolCategory,
            MCSymbolInfo.SymbolExchange,
            MCSymbolInfo.SymbolExpiry));

            return FENBERELTools.MakeMCSymbolID(ref MCSymbolInfo);
        }

        [Obsolete("目前版本不支援")]
        void ATPluginInterface.MTPA_ITradingPluginSymbology.RequestMarketPosition(string BrokerSymbolName)
        {
        }
        void ATPluginInterface.MTPA_ITradingPluginSymbology.SubscribeToRT(string BrokerSymbolName)
        {
            try
            {
                SubscribeData(BrokerSymbolName);
            }
            catch (Exception ex)
            {
                WriteLogMsg(MessageLevel.Message, "商品訂閱Exception："+ex.Message);
            }
        }
        void ATPluginInterface.MTPA_ITradingPluginSymbology.UnsubscribeFromRT(string BrokerSymbolName)
        {
            MTPA_MCSymbolInfo2 sym;
            sym = FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);

            lock (SubscribeWaitList)
            {
                if (SubscribeWaitList.Contains(BrokerSymbolName))
                {
                    SubscribeWaitList.Remove(BrokerSymbolName);
                }
            }
        }

        #endregion MTPA_ITradingPluginSymbology

        #region MTPA_ITradingPluginSymbology3
        string ATPluginInterface.MTPA_ITradingPluginSymbology3.get_BrokerSymbolName(ATPluginInterface.MTPA_MCSymbolInfo2 MCSymbolInfo)
        {
            var outSymName = FENBERELTools.MakeMCSymbolID(ref MCSymbolInfo);
            var apSymbol = MCSymbolInfo.SymbolName;
            string oldBrokerSymbolName;
            if (!ApSymbol2BrokerSymbolNameMap.TryGetValue(apSymbol, out oldBrokerSymbolName))
            {
                ApSymbol2BrokerSymbolNameMap.Add(apSymbol, outSymName);
            }
            else if (oldBrokerSymbolName != outSymName)
            {
                ApSymbol2BrokerSymbolNameMap[apSymbol] = outSymName;
            }
            else
            {
                return outSymName;
            }

            List<string> SymbolKeys;
            if (ApSymbolToSymbolKeysMaps.TryGetValue(apSymbol, out SymbolKeys) && SymbolKeys.Count == 1)
            {
                OutsideOrderPos.SetBrokerSymbolName(SymbolKeys[0], outSymName);
                PositionUpdata(outSymName);
            }
            return outSymName;
        }

        MTPA_MCSymbolInfo2 MTPA_ITradingPluginSymbology3.get_MCSymbolInfo(string BrokerSymbolName)
        {
            return FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);
        }
        #endregion MTPA_ITradingPluginSymbology3

        #region MTPA_ITradingPluginOrdersModify
        MTPA_ModifiableOrderFields MTPA_ITradingPluginOrdersModify.ModifiableFields
        {
            get { return MTPA_ModifiableOrderFields._ordModFieldSizeAndPricesOnly; }
        }
        [Obsolete("改用 MTPA_ITradePluginOrders3Modify.ModifyOrder()")]
        void MTPA_ITradingPluginOrdersModify.ModifyOrder(int TraderId, int OrderID, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder Order, MTPA_ModifiableOrderFields fFields)
        { throw new NotSupportedException(); }
        private void SetOrderID(int MCOrderID, int NewAPOrderID)
        {
            int APOrderID = 0;
            if (MCOrder2APOrder.TryGetValue(MCOrderID, out APOrderID))
            {
                MCOrder2APOrder.Remove(MCOrderID);
                MCOrder2APOrder.Add(MCOrderID, NewAPOrderID);

                if (APOrder2MCOrder.ContainsKey(NewAPOrderID))
                {
                    APOrder2MCOrder.Remove(NewAPOrderID);
                }
                APOrder2MCOrder.Add(NewAPOrderID, MCOrderID);
            }
            else
            {
                MCOrder2APOrder.Add(MCOrderID, NewAPOrderID);
                APOrder2MCOrder.Add(NewAPOrderID, MCOrderID);
            }
            WriteLogMsg(MessageLevel.Message, string.Format("APOrderID[{0}] to MCOrderID[{1}]", NewAPOrderID, MCOrderID));
        }

        void ATPluginInterface.MTPA_ITradingPluginOrders3Modify.ModifyOrder(int TraderId, int OrderID, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder3 Order, MTPA_ModifiableOrderFields fFields)
        {
            int apTraderID = 0; //為了區分不同trader
            int apOrderID = 0; //為了區分不同委託
            MCTrader _MCTrader = null;
            if (MCTraderList.TryGetValue(TraderId, out _MCTrader))
            {
                apTraderID = _MCTrader.GetAPTraderIDbyOrderID(OrderID);
            }
            double tempLastPrice = WM.GetCurrentPrice(BrokerSymbolName);
            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]Modify Order 傳送中...市價{2}", apTraderID == 0 ? TraderId : apTraderID, MCOrder2APOrder.TryGetValue(OrderID, out apOrderID) ? apOrderID : OrderID, tempLastPrice));
            ModifyOrder2(TraderId, OrderID, BrokerSymbolName, Account, AdditionalParams, Order, fFields);
        }

        /// <summary>
        /// 修改委託
        /// </summary>
        /// <param name="TraderId">mc的traderID(非交易員)</param>
        /// <param name="OrderID">mc委託序號</param>
        /// <param name="BrokerSymbolName">簡易契約代碼名</param>
        /// <param name="Account">下單帳號</param>
        /// <param name="AdditionalParams">其他參數</param>
        /// <param name="Order">委託資訊</param>
        /// <param name="Fields">要修改欄位</param>
        private void ModifyOrder2(int TraderId, int OrderID, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder3 Order, MTPA_ModifiableOrderFields Fields)
        {
            if (string.IsNullOrEmpty(Enum.GetName(typeof(MTPA_ModifiableOrderFields), Fields)))
            {
                Fields = (MTPA_ModifiableOrderFields)Math.Abs((int)Fields);
            }
            m_orders.Remove(OrderID.ToString());
            m_orders.Add(OrderID.ToString(), Order);

            SNewOrder neworder;
            APOrder aporder = null;

            APTrader trader = null;
            OrderPType prevType;
            int aporderId = 0;
            bool flagexist2apId = false;
            int apTraderID = 0;       //為了區分不同交易員的單
            {
                flagexist2apId = MCOrder2APOrder.TryGetValue(OrderID, out aporderId);
            }
            MCTrader _MCTrader = null;
            if(MCTraderList.TryGetValue(TraderId, out _MCTrader))
            {
                apTraderID = _MCTrader.GetAPTraderIDbyOrderID(OrderID);
            }
            if(apTraderID == 0)
            {
                foreach (var mctrader in MCTraderList.Values)
                {
                    foreach(var aptrader in mctrader.APTraderInfos.Values)
                    {
                       if(aptrader.MCOrderIDstoSymbol.ContainsKey(OrderID))
                        {
                            apTraderID = aptrader.APTrderID;
                            break;
                        }
                    }
                }
            }
            if (base.TryGetTrader(apTraderID, out trader))
            {
                if (!trader.TryGetAPOrder(aporderId, out aporder))
                    return;

                neworder = aporder.OrigOrder;
                prevType = aporder.OrigPType;

                string pType = string.Empty;
                string changeinfo = string.Empty;
                switch (Order.Category)
                {
                    case ATPluginInterface.MTPA_OrdrCtgry._ordCatRegular:
                        neworder.PType_ = OrderPType.Limit;
                        neworder.Price_ = Order.LimitPrice;
                        pType = "限價";
                        changeinfo = Order.LimitPrice.ToString();
                        break;
                    case ATPluginInterface.MTPA_OrdrCtgry._ordCatMarket:
                        neworder.PType_ = OrderPType.MKT;
                        if (Order.StopPrice != 0)
                        {
                            neworder.Price_ = Order.StopPrice;
                        }
                        else
                        {
                            neworder.Price_ = Order.LimitPrice;
                        }
                        pType = "Market";
                        changeinfo = "市價";
                        break;
                    case ATPluginInterface.MTPA_OrdrCtgry._ordCatStopLimit:
                        neworder.PType_ = OrderPType.Stop;
                        neworder.Price_=Order.StopPrice;
                        pType = "停止";
                        changeinfo = Order.StopPrice.ToString();
                        break;
                    case ATPluginInterface.MTPA_OrdrCtgry._ordCatStop:
                        neworder.PType_ = OrderPType.SL_Limit;
                        neworder.Price_ = (neworder.PType_ == OrderPType.Limit)? Order.LimitPrice :Order.StopPrice;
                        neworder.StopLimitPrice_ = Order.LimitPrice; 
                        pType = "停止限價";
                        changeinfo = Order.StopPrice.ToString() + "/" + Order.LimitPrice.ToString();
                        break;
                    case ATPluginInterface.MTPA_OrdrCtgry._ordCatOCO:
                        neworder.PType_ = OrderPType.MKT;
                        neworder.Price_ = Order.LimitPrice;
                        neworder.StopLimitPrice_ = Order.StopPrice;
                        break;
                    default:
                        neworder.PType_ = OrderPType.Limit;
                        neworder.Price_ = Order.LimitPrice;
                        pType = "限價";
                        changeinfo = Order.LimitPrice.ToString();
                        break;
                }
                neworder.Quantity_ = Order.Quantity;
                int workQty = 0;
                if (aporder.OrderStatus == APOrderStatus.PendingCancel)
                {
                    workQty = aporder.OrigQuantity - aporder.APFilledQuantity;
                }
                string msg = string.Format("[{0}:{1}]ModifyOrder({2}  ${4}{3}x{5} {6} ModifyFields:{7})",
                                           apTraderID,
                                           aporderId,
                                           Order.Action == MTPA_OrdrActn._ordActnBuy ? "B" : "S",
                                           changeinfo,
                                           pType,
                                           Order.Quantity,
                                           Order.Type == MTPA_OrdrType._ordTypeEntry ? "Entry" : "Exit", (int)Fields);
                WriteLogMsg(MessageLevel.Message, msg);

                #region 不預掛單之回報
                WM.ModifyDisableOrder(OrderID, neworder);
                if (aporder.APOrderType == APOrderType.WashOut && neworder.PType_ != OrderPType.MKT)
                {
                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]MC Modify Submitted ", apTraderID,aporderId));
                    OnOrderState(trader, BrokerSymbolName, Account, OrderID, MTPA_OrdrsStatus._ordStatusSubmitted, aporder.APFilledQuantity, aporder.AvgFillPrice, aporder.LastFillPrice, "", aporder.LastMessage);
                    
                    if (CommonSettings_.IsSendAppMsg)
                    {
                        SendAppMsg(trader, aporder, null);
                    }
                }
                #endregion
                else
                {

                    if (!flagexist2apId)
                    {
                        aporderId = OrderID;
                        MCOrder2APOrder.Add(OrderID, OrderID);
                    }

                    WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] 委託狀態:{2},prevType{3}", apTraderID, aporderId, aporder.OrderStatus, prevType));
                    ModifyStateChange(apTraderID, OrderID, true);
                    WashOrderStatus status;
                    WM.chkDisableOrderState(OrderID, out status);
                    if (neworder.PType_ == OrderPType.MKT && aporder.APOrderType == APOrderType.WashOut)         //洗價機掛限價/停價改掛市價
                    {
                        string msgReject = string.Empty;
                        int oldAPOrderID = aporder.APOrderID;                        
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]ModifyCancel", apTraderID, aporderId));
                        BrokerCancelState ret = this.CancelOrder(trader, aporderId);
                        WM.RemoveOrder(OrderID);
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]Modify Order CancelOrderState:{2}", apTraderID,aporderId,ret.ToString()));
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}][{2}]ModifySendMarketOrder 傳送中", apTraderID,aporderId,trader.StrategyName));
                        int newAPOrderID = base.PlaceOrder(trader, ref neworder, out aporder, out msgReject);
                        if (string.IsNullOrEmpty(msgReject))
                        {
                            changAPOrderID(OrderID, newAPOrderID, oldAPOrderID, true);//修改AporderID與洗價機指標
                            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}][{2}] OldAPOrderID=[{2}]", apTraderID,newAPOrderID,oldAPOrderID));
                        }
                    }
                    else if (status >= WashOrderStatus.NewOrderSending)
                    {
                        if (neworder.PType_ != OrderPType.SL_Limit)
                        {
                            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}] 委託已觸價或原委託為市價單，無法修改", apTraderID,aporderId));
                        }
                        ModifyStateChange(apTraderID, OrderID, false);
                        if (neworder.PType_ == OrderPType.SL_Limit)     //洗價機停損改限價單
                        {
                            WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]洗價機觸價後改價", apTraderID,aporderId));
                            neworder.Price_ = neworder.StopLimitPrice_;
                            neworder.PType_ = OrderPType.Limit;
                            aporder.ChgPri(neworder);
                            ModifyStateChange(aporder.Owner.APTraderID, OrderID, true);
                        }
                    }
                    else
                    {
                        aporder.ChgOrder(neworder, workQty);
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]ModifyCancel", apTraderID, aporderId));
                        BrokerCancelState ret = trader.CancelOrder(aporderId);
                        WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]Modify Order CancelOrderState:{2}", apTraderID, aporderId, ret.ToString()));
                    }
                }
            }
        }
        #endregion

        #region MTPA_ITraderPropertiesInfo
        object MTPA_ITraderPropertiesInfo.get_Property(int TraderId, object _additional_params, MTPA_TraderProperties _property)
        {
            TraderAdditionalParams p = (TraderAdditionalParams)_additional_params;
            if (_property == MTPA_TraderProperties._traderPropertyAccountID)
            {
                if (string.IsNullOrEmpty(p.BranchID) && string.IsNullOrEmpty(p.AcNo) && string.IsNullOrEmpty(p.SubAcNo) && !string.IsNullOrEmpty(DefAccount_))
                {
                    return DefAccount_;
                }
                else
                {
                    return string.Format("{0}-{1}-{2}", p.BranchID, p.AcNo, p.SubAcNo);
                }
            }
            else
            {
                throw new NotSupportedException("Unsupported property " + _property);
            }
        }
        #endregion
    }

}
