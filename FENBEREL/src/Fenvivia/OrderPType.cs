namespace Fenvivia
{
    /// <summary>
    /// Price type of an order. The files name each type in two styles; the names of one type share one value.
    /// </summary>
    public enum OrderPType
    {
        Limit = 0,
        LimitPrice = Limit,
        MKT = 1,
        Market = MKT,
        MarketPrice = MKT,
        Stop = 2,
        StopOrder = Stop,
        SL_Limit = 3,
        StopLimit = SL_Limit
    }
}
