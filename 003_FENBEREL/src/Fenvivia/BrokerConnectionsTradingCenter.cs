using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerConnectionsTradingCenter : Fenvivia.BaseTradingCenter {
        public BrokerConnectionsTradingCenter(string commonRegKey, string defaultLogPath, string logPreFileName, Icon icon, string caption, bool checkWebVer) { }
        public void AddBrokerConnectionCreater(string name, IBrokerConnectionCreater creater) { throw new NotImplementedException(); }
        public bool dataFeedThredWorking;
        public Control InvokerControl { get; }
        public AccRecs AccRecs { get; }
        public string CommonRegKey { get; }
        public string BrokerID { get; set; }
        public string ArkLogonID_;
        public string DefAccount_;
        public IEnumerable<string> removeSubscribeSymbol;
        public Dictionary<string, List<string>> ApSymbolToSymbolKeysMaps;
        public CheckOrdersDlg checkOrdersDlg_;
        public bool IsConnected { get; }
        public bool IsProfessional { get; }
        public void SetProfessional() { throw new NotImplementedException(); }
        public void UnSetProfessional() { throw new NotImplementedException(); }
        public void SetLayout(LayoutType layout) { throw new NotImplementedException(); }
        public void Initialize() { throw new NotImplementedException(); }
        public void Uninitialize() { throw new NotImplementedException(); }
        public void LoadStrategy() { throw new NotImplementedException(); }
        public void GetSymbolMaps() { throw new NotImplementedException(); }
        public void Disconnect() { throw new NotImplementedException(); }
        public void checkOrders() { throw new NotImplementedException(); }
        public bool AddApSymbolToSymbolKeyMap(string apSymbolID, string brokerSymbolKey) { throw new NotImplementedException(); }
        public int FetchAPOrderID() { throw new NotImplementedException(); }
        public APTrader CreateTrader(int apTraderID, TraderAdditionalParams par, string symbolName, out string msgReject) { throw new NotImplementedException(); }
        public string PlaceOrderNotifyMessage(int traderId, string strategyName, int orderID, ref SNewOrder order) { throw new NotImplementedException(); }
        public string PlaceOrderNotifyMessage(APTrader trader, int orderID, ref SNewOrder order) { throw new NotImplementedException(); }
        public bool TryGetStrategy(string strategyName, out TraderStrategy strategy) { throw new NotImplementedException(); }
        public void SendNotifySMS(TraderStrategy strategy, string msg) { throw new NotImplementedException(); }
        public void SendNotifyMSN(TraderStrategy strategy, string msg) { throw new NotImplementedException(); }
        public void StrategyLog(int apTraderID, string strategyName) { throw new NotImplementedException(); }
        public void SendAppMsg(APTrader trader, APOrder apOrder, object arg) { throw new NotImplementedException(); }
        public virtual void AddSymbolPriceScale(string symbol, object range) { throw new NotImplementedException(); }
        public virtual bool GetGroupOPPrice(string GroupSymbolID, ref double ExitPrice, ref int EntryStep, ref int ExitrStep, ref int ExitPosition) { throw new NotImplementedException(); }
        protected virtual void OnAfterDisconnectClick() { throw new NotImplementedException(); }
        public virtual double getSymbolMarketPrice(string Exchange, string Symbol) { throw new NotImplementedException(); }
        public virtual void DataFeedThreadAbort() { throw new NotImplementedException(); }
        public virtual void DataFeedThreadStart() { throw new NotImplementedException(); }
        public virtual void Connect() { throw new NotImplementedException(); }
        protected virtual void SetConnectFail(string errmsg) { throw new NotImplementedException(); }
        protected virtual void SetConnectionState(BrokerConnectionState newstat) { throw new NotImplementedException(); }
        public virtual void OnOrderReject(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border) { throw new NotImplementedException(); }
        public virtual void OnOrderSubmitted(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border) { throw new NotImplementedException(); }
        public virtual void OnOrderCanceled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisCanceled) { throw new NotImplementedException(); }
        public virtual void OnOrderFilled(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisFilled, double thisFilledAmount) { throw new NotImplementedException(); }
        public virtual void OnOrderTDayChanged(APTrader trader, bool isAPOrderChanged, APOrder apOrder, BrokerOrder border, int thisWorkingQty) { throw new NotImplementedException(); }
        public virtual void CleanWashMachineDisableOrders() { throw new NotImplementedException(); }
        public virtual void CleanWashMachineDisableOrders(string strMarket) { throw new NotImplementedException(); }
    }
}
