// Stand-in for the quote service's data types (namespace MdcCSApi), as its client library (SvcGuide) hands them
// to the plug-in: one quotation per tick of the quote source, with the deal fields that changed since the
// symbol's previous tick. Only the members the plug-in uses.
using System;

namespace MdcCSApi
{
    public enum ConnectionState
    {
        Connected,
        ReadyForUse,
        HostRejectConnect
    }

    [Flags]
    public enum DealUpdateFlags
    {
        None = 0,
        DateTime = 1,
        LastPrice = 2,
        BidPrice = 4,
        AskPrice = 8,
        TotalVolume = 16
    }

    public class DealFlag
    {
        public DealUpdateFlags Update { get; internal set; }
    }

    public class HistoryResponse
    {
    }

    public class RequestArgument
    {
    }

    public class Mdcs_Quotation
    {
        public string Commodity { get; internal set; }
        public string Exchange { get; internal set; }
        public QuotationDeal Deal { get; internal set; }
        public QuotationBasic Basic { get; internal set; }
    }

    public class QuotationBasic
    {
        public TradeSessionState TsState { get; internal set; }
    }

    public class QuotationDeal
    {
        public DealFlag _flag = new DealFlag();
        public DateTime DateTime { get; internal set; }
        public double LastPrice { get; internal set; }
        public double AskPrice { get; internal set; }
        public double BidPrice { get; internal set; }
        public double TotalVolume { get; internal set; }
    }

    public enum QuotationState
    {
        Update
    }

    public enum QuotationType
    {
        Deal
    }

    public enum TradeSessionState
    {
        None,
        NoConnect,
        Remove,
        Open
    }
}
