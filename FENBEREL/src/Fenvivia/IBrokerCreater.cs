namespace Fenvivia
{
    /// <summary>
    /// A broker's entry point: loads its market settings and registers its connection creaters and order restorers.
    /// </summary>
    public interface IBrokerCreater
    {
        void LoadMarketConfig();
        void Initialize(BrokerConnectionsTradingCenter tradingCenter);
    }
}
