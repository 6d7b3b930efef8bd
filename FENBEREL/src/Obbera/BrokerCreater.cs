/*
 * Registers this broker with a trading center: it adds a connection creater under a fixed name and
 * two order restorers, one for SOLRATIXOrderFut and one for SOLRATIXOrderRf. Each restorer is
 * registered under its class's PersistentName, so saved orders come back as the matching class.
 * LoadMarketConfig loads the same market settings without any trading center.
 */
namespace Obbera
{
    using Almedor.PELRATOR.TW;
    using Fenvivia;
    using FENBEREL.YF;

    public class BrokerCreater : IBrokerCreater
    {
        public static readonly MarketSupport MarketSupport = MarketSupport.ObberaFuture;

        public void LoadMarketConfig()
        {
            MarketLoader.Initialize(null, MarketSupport);
        }

        public void Initialize(BrokerConnectionsTradingCenter tradingCenter)
        {
            InitializeSOLRATIX(tradingCenter);
        }

        public static void InitializeSOLRATIX(BrokerConnectionsTradingCenter tradingCenter)
        {
            tradingCenter.AddBrokerConnectionCreater("元大期貨", new SOLRATIXConnectionCreater());
            // Each handler passes the owner, account record, symbol and splitter straight to the
            // matching order class's restoring constructor.
            BrokerOrder.AddRestorer(SOLRATIXOrderFut.PersistentName, new BrokerOrderRestoreHandler(BrokerCreater.Fut_OnBrokerOrderRestore));
            BrokerOrder.AddRestorer(SOLRATIXOrderRf.PersistentName, new BrokerOrderRestoreHandler(BrokerCreater.Rf_OnBrokerOrderRestore));
        }

        private static BrokerOrder Fut_OnBrokerOrderRestore(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
        {
            return new SOLRATIXOrderFut(owner, accRec, bsymb, ps);
        }

        private static BrokerOrder Rf_OnBrokerOrderRestore(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
        {
            return new SOLRATIXOrderRf(owner, accRec, bsymb, ps);
        }
    }
}
