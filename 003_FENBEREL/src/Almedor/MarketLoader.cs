using System;
using Fenvivia;

namespace Almedor.PELRATOR.TW
{
    public class AccMarketInfo {
        public AccMarket AccMarket { get; }
    }
}

namespace Almedor.PELRATOR.TW
{
    public class MarketLoader {
        // CONTRACT: the loaded market that holds this broker symbol (TwFut for domestic futures/options, FrFut* for foreign futures, TwStk for stocks), or null.
        public static SymbolMarket GetSymbolMarket(BrokerSymbol bsymb) { throw new NotImplementedException(); }
        public static AccMarketInfo TwStkAccMarket { get; }
        public static AccMarketInfo TwFutAccMarket { get; }
        public static AccMarketInfo FrStkAccMarket { get; }
        public static AccMarketInfo FrFutAccMarket { get; }
        public static void Initialize(BaseTradingCenter tradingCenter, MarketSupport marketSupport) { throw new NotImplementedException(); }
        public static SymbolMarket TwStkSymbolMarket { get; }
        public static SymbolMarket TwFutSymbolMarket { get; }
        public static SymbolMarket FrFutHSymbolMarket { get; }
        public static SymbolMarket FrFutLSymbolMarket { get; }
        public static SymbolMarket FrFutMSymbolMarket { get; }
        public static string GetTwFutSymbolIDLeg1(BrokerSymbol bsymb) { throw new NotImplementedException(); }
        public static string GetTwFutSymbolIDLeg2(BrokerSymbol bsymb) { throw new NotImplementedException(); }
        public static string GetTwFutSymbolIDFull(BrokerSymbol bsymb) { throw new NotImplementedException(); }
        public static string ToTwFutCode(int deliveryYYYYMM, BrokerSymbolKind kind) { throw new NotImplementedException(); }
    }
}

namespace Almedor.PELRATOR.TW
{
    public enum MarketSupport { ObberaFuture }
}
