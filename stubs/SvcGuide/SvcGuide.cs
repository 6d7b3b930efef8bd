// Stand-in for the quote service's client library (namespace SvcGuide).
using MdcCSApi;
using System.Collections.Generic;
using System.Collections;
using System;

namespace SvcGuide
{
    public class ConnectGuide {
        public ConnectGuide(EnBrokerage brok, string serverName, string arg) { }
        public ConnectGuide.OnLogEvent OnLog;
        public ConnectParams Params { get; }
        public bool SessionReadyAnyOne { get; }
        public void Start(bool a, bool b) { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public void DoLogin(string logonID) { throw new NotImplementedException(); }
        public SubscribeProxy Subscribe(string exchange, string symbol, QuotationType type, SubscribeProxy.ChangeEvent handler) { throw new NotImplementedException(); }
        public void UnSubscribe(SubscribeProxy proxy) { throw new NotImplementedException(); }
        public ConnectGuide.EPriceScaleGroup GetPriceScaleGroup(string symbol) { throw new NotImplementedException(); }
        protected virtual void onBeginLogon(ConnectSession session) { throw new NotImplementedException(); }
        protected virtual void onLogonOK(ConnectSession session) { throw new NotImplementedException(); }
        protected virtual void onLogonFail(string message, ConnectSession session) { throw new NotImplementedException(); }
        protected virtual void onConnectionState(ConnectSession session, ConnectionState state, string description) { throw new NotImplementedException(); }
        protected virtual void onConnectionFail(ConnectionState state, string description, ConnectSession session) { throw new NotImplementedException(); }
        protected virtual void onHistoryResponse(RequestArgument Argument, HistoryResponse Response) { throw new NotImplementedException(); }
        protected virtual void onQuotationChange(Mdcs_Quotation Quotation, QuotationState State) { throw new NotImplementedException(); }
        protected virtual void onBeginPipeConnect(string PipeName) { throw new NotImplementedException(); }
        protected virtual void onPipeConnectFail(string message) { throw new NotImplementedException(); }
        protected virtual void onPipeConnectOK() { throw new NotImplementedException(); }
        protected virtual void onPipeDisconnect() { throw new NotImplementedException(); }
        protected virtual void onPipeDisconnect(string msg) { throw new NotImplementedException(); }
        public enum EPriceScaleGroup { R1, R2, R3, R4, R5, R6, R7 }
        public delegate void OnLogEvent(string log);
    }
}

namespace SvcGuide
{
    public class ConnectParams {
        public string Account { get; }
    }
}

namespace SvcGuide
{
    public class ConnectSession {
        public string ID { get; }
    }
}

namespace SvcGuide
{
    public enum EnBrokerage { AutoOrReadyConnection, YTA }
}

namespace SvcGuide
{
    public class SubscribeProxy : System.IDisposable {
        public SubscribeProxy.ChangeEvent Change;
        public bool IsDisposed { get; }
        public ConnectGuide Guide { get; }
        public SubscribeSymbol Symbol { get; }
        public void Dispose() { throw new NotImplementedException(); }
        public delegate void ChangeEvent(object sender, Mdcs_Quotation Quotation, QuotationState State);
    }
}

namespace SvcGuide
{
    public class SubscribeSymbol {
        public string McName { get; }
    }
}
