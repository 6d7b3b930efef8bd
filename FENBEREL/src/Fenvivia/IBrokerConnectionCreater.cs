namespace Fenvivia
{
    /// <summary>
    /// Makes the broker connections of one broker name for the trading center.
    /// </summary>
    public interface IBrokerConnectionCreater
    {
        void Initialize(BaseTradingCenter tradingCenter);
        BrokerConnection CreateBrokerConnection(BrokerConnectionParam param, BaseTradingCenter tradingCenter);
    }
}
