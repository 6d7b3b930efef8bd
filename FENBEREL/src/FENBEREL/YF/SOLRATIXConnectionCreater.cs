/*
 * Plugs this broker's connections into a trading center: Initialize loads market settings for the
 * shared BrokerCreater.MarketSupport, and each CreateBrokerConnection call builds a new
 * SOLRATIXConnection from the given parameters.
 */
namespace FENBEREL.YF
{
    using Almedor.PELRATOR.TW;
    using Fenvivia;
    using Obbera;

    internal class SOLRATIXConnectionCreater : IBrokerConnectionCreater
    {
        public void Initialize(BaseTradingCenter tradingCenter)
        {
            MarketLoader.Initialize(tradingCenter, BrokerCreater.MarketSupport);
        }

        public BrokerConnection CreateBrokerConnection(BrokerConnectionParam param, BaseTradingCenter tradingCenter)
        {
            return new SOLRATIXConnection(param, tradingCenter);
        }
    }
}
