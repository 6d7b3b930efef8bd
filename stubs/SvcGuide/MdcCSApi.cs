// Stand-in for the quote service's data types (namespace MdcCSApi).
using System.Collections.Generic;
using System.Collections;
using System;

namespace MdcCSApi
{
    public enum ConnectionState { Connected, ReadyForUse, HostRejectConnect }
}

namespace MdcCSApi
{
    public class DealFlag {
        public DealUpdateFlags Update { get; }
    }
}

namespace MdcCSApi
{
    public enum DealUpdateFlags {  }
}

namespace MdcCSApi
{
    public class HistoryResponse {
    }
}

namespace MdcCSApi
{
    public class Mdcs_Quotation {
        public string Commodity { get; }
        public string Exchange { get; }
        public QuotationDeal Deal { get; }
        public QuotationBasic Basic { get; }
    }
}

namespace MdcCSApi
{
    public class QuotationBasic {
        public TradeSessionState TsState { get; }
    }
}

namespace MdcCSApi
{
    public class QuotationDeal {
        public DealFlag _flag;
        public DateTime DateTime { get; }
        public double LastPrice { get; }
        public double AskPrice { get; }
        public double BidPrice { get; }
        public double TotalVolume { get; }
    }
}

namespace MdcCSApi
{
    public enum QuotationState {  }
}

namespace MdcCSApi
{
    public enum QuotationType { Deal }
}

namespace MdcCSApi
{
    public class RequestArgument {
    }
}

namespace MdcCSApi
{
    public enum TradeSessionState { None, NoConnect, Remove }
}
