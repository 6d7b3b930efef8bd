/*
 * A plain mutable record of one order's reported state. The constructor copies each argument into
 * the public field of the matching name, and callers then read or change those fields directly. No
 * checks are made, so null strings and any numbers are stored exactly as given, and the order
 * number is kept as an int while the broker's order id stays text.
 */
using ATPluginInterface;

namespace FENBEREL
{
    internal class WaitingMCOrder
    {
        public Fenvivia.APTrader trader_;
        public string BrokerSymbolName_;
        public string Account_;
        public int APOrderID_;
        public MTPA_OrdrsStatus Status_;
        public int FilledContracts_;
        public double AvgFillPrice_;
        public double LastFillPrice_;
        public string _broker_specific_order_id_;
        public string _error_msg_;

        public WaitingMCOrder(Fenvivia.APTrader trader, string BrokerSymbolName, string Account, int APOrderID, MTPA_OrdrsStatus Status,
                              int FilledContracts, double AvgFillPrice, double LastFillPrice,
                              string _broker_specific_order_id, string _error_msg)
        {
            trader_ = trader;
            BrokerSymbolName_ = BrokerSymbolName;
            Account_ = Account;
            APOrderID_ = APOrderID;
            Status_ = Status;
            FilledContracts_ = FilledContracts;
            AvgFillPrice_ = AvgFillPrice;
            LastFillPrice_ = LastFillPrice;
            _broker_specific_order_id_ = _broker_specific_order_id;
            _error_msg_ = _error_msg;
        }
    }
}
