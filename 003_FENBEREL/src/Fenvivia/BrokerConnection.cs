using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerConnection {
        // CONTRACT (trading center -> broker side)
        public BrokerConnectionState State { get { throw new NotImplementedException(); } }
        public bool IsConnected { get { throw new NotImplementedException(); } }
        public void Connect() { throw new NotImplementedException(); }
        public void Disconnect() { throw new NotImplementedException(); }
        public bool SendNewOrder(BrokerOrder order, out string msgReject) { throw new NotImplementedException(); }
        public BrokerCancelState CancelOrder(BrokerOrder order) { throw new NotImplementedException(); }
        public BrokerConnection(BrokerConnectionParam param, BaseTradingCenter tradingCenter) { }
        public virtual void Dispose() { throw new NotImplementedException(); }
        public BrokerConnectionParam ConnectionParam { get; }
        public BrokerConnection.LogDetailFlagType LogDetailFlag { get; }
        public AccRecs AccRecs { get; }
        public BrokerWorkingOrders WorkingOrders_;
        public BrokerTDayUnchangeWorkingOrders TDayUnchangeWorkingOrders_;
        public AccTDayOrderKeys AccTDayOrderKeys_;
        public void WriteLogMsg(MessageLevel level, string text) { throw new NotImplementedException(); }
        public void Host2IpPort(out string host, out int port) { throw new NotImplementedException(); }
        public virtual bool ConnectToBroker(string apiLogPath) { throw new NotImplementedException(); }
        public virtual bool DisconnectToBroker() { throw new NotImplementedException(); }
        protected virtual void QueryInventory(AccRec accRec) { throw new NotImplementedException(); }
        protected virtual void QueryOrders(AccRec accRec) { throw new NotImplementedException(); }
        protected virtual void ClearOrders() { throw new NotImplementedException(); }
        protected virtual void ClearForeignOrders() { throw new NotImplementedException(); }
        protected virtual void Reconnect() { throw new NotImplementedException(); }
        protected virtual bool SendNewBrokerOrder(BrokerOrder order, out string sendResult) { throw new NotImplementedException(); }
        protected virtual void SendCancelOrder(BrokerOrder order) { throw new NotImplementedException(); }
        protected virtual void SendingOrdersFinished() { throw new NotImplementedException(); }
        public void AdjQueryingRequestsCount(int delta) { throw new NotImplementedException(); }
        public void SetConnectionState(BrokerConnectionState state, string message) { throw new NotImplementedException(); }
        public void SetAccReady(AccRecs accRecs) { throw new NotImplementedException(); }
        public void AddInventory(AccRec accRec, BrokerSymbol bsymb, int qty, bool flag) { throw new NotImplementedException(); }
        public enum LogDetailFlagType { Open, Detail }
    }
}
