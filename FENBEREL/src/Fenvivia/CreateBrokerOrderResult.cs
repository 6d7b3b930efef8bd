/*
 * Outcome of BrokerOrderCreater.CreateBrokerOrder: ResultOK, or why no order was made.
 */
namespace Fenvivia
{
    public enum CreateBrokerOrderResult
    {
        ResultOK,
        AccMarketNotSupport,
        NoRollOverOrder,
        NoSpreadOrder
    }
}
