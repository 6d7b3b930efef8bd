using System;
using System.Collections.Generic;
using Fenvivia;

namespace Almedor.PELRATOR.TW
{
    /// <summary>
    /// An account market that the loader has (TwStk, TwFut, FrStk, FrFut).
    /// </summary>
    public class AccMarketInfo
    {
        public AccMarketInfo(string name, AccMarket accMarket)
        {
            Name = name;
            AccMarket = accMarket;
        }

        public string Name { get; private set; }
        public AccMarket AccMarket { get; private set; }
    }

    /// <summary>
    /// Which markets the broker offers. ObberaFuture: local and foreign futures and options, no stock.
    /// </summary>
    public enum MarketSupport
    {
        ObberaFuture
    }

    /// <summary>
    /// The markets of the plug-in. The symbol markets exist from the start (the order creaters hold them);
    /// Initialize decides which account markets are offered. A symbol's market follows from its product
    /// code: no delivery month is local stock; a local futures/options code (three characters ending in F
    /// or O, e.g. TXF, MXF, TXO) is local futures; every other code is foreign futures, in FrFutH
    /// (Hong Kong products, stop orders sent as the trigger alone), FrFutL (Singapore/Osaka index
    /// products, stop orders sent with the stop-limit price) or FrFutM (the rest, stop orders as in H).
    /// Exchange codes for local futures follow FENBERELTools.GetTwFutSymbolID: month letters A-L for
    /// futures and calls, M-X for puts, the last digit of the year, the strike padded to five digits.
    /// </summary>
    public static class MarketLoader
    {
        private static readonly string[] FrFutHProducts = { "HSI", "MHI", "HHI", "MCH" };
        private static readonly string[] FrFutLProducts = { "CN", "TW", "NK", "SSI", "JNI", "JNM" };

        public static readonly SymbolMarket TwStkSymbolMarket = new SymbolMarket("TwStk", AccMarket.TwStk, SymbolMarketFlags.None);
        public static readonly SymbolMarket TwFutSymbolMarket = new SymbolMarket("TwFut", AccMarket.TwFut, SymbolMarketFlags.None);
        public static readonly SymbolMarket FrFutHSymbolMarket = new SymbolMarket("FrFutH", AccMarket.FrFut, SymbolMarketFlags.StopOrder_LO);
        public static readonly SymbolMarket FrFutLSymbolMarket = new SymbolMarket("FrFutL", AccMarket.FrFut, SymbolMarketFlags.StopOrder_MO);
        public static readonly SymbolMarket FrFutMSymbolMarket = new SymbolMarket("FrFutM", AccMarket.FrFut, SymbolMarketFlags.StopOrder_LO);

        public static readonly AccMarketInfo TwFutAccMarket = new AccMarketInfo("TwFut", AccMarket.TwFut);
        public static readonly AccMarketInfo FrFutAccMarket = new AccMarketInfo("FrFut", AccMarket.FrFut);

        /// <summary>
        /// Null: stock markets are offered by no MarketSupport value.
        /// </summary>
        public static AccMarketInfo TwStkAccMarket { get; private set; }
        public static AccMarketInfo FrStkAccMarket { get; private set; }

        public static BaseTradingCenter TradingCenter { get; private set; }
        public static MarketSupport MarketSupport { get; private set; }

        public static void Initialize(BaseTradingCenter tradingCenter, MarketSupport marketSupport)
        {
            if (tradingCenter != null)
                TradingCenter = tradingCenter;
            MarketSupport = marketSupport;
        }

        // The loaded market that holds this broker symbol (TwFut for domestic futures/options, FrFut* for foreign futures, TwStk for stocks), or null.
        public static SymbolMarket GetSymbolMarket(BrokerSymbol bsymb)
        {
            if (bsymb == null || string.IsNullOrEmpty(bsymb.SymbolID))
                return null;
            if (bsymb.Kind1 == BrokerSymbolKind.Stock)
                return TwStkSymbolMarket;
            string id = bsymb.SymbolID;
            if (id.Length == 3 && (id[2] == 'F' || id[2] == 'O'))
                return TwFutSymbolMarket;
            if (Array.IndexOf(FrFutHProducts, id) >= 0)
                return FrFutHSymbolMarket;
            if (Array.IndexOf(FrFutLProducts, id) >= 0)
                return FrFutLSymbolMarket;
            return FrFutMSymbolMarket;
        }

        /// <summary>
        /// Month letter and last year digit: A-L for futures, calls and spreads, M-X for puts; empty for a
        /// month outside 1..12.
        /// </summary>
        public static string ToTwFutCode(int deliveryYYYYMM, BrokerSymbolKind kind)
        {
            int month = deliveryYYYYMM % 100;
            if (month <= 0 || month > 12)
                return string.Empty;
            char first = (kind == BrokerSymbolKind.Put) ? 'M' : 'A';
            return string.Format("{0}{1}", (char)(first + month - 1), (deliveryYYYYMM / 100) % 10);
        }

        private static string ToTwFutSymbolID(string symbolID, BrokerSymbolKind kind, int deliveryYYYYMM, double strikePrice)
        {
            if (kind == BrokerSymbolKind.Call || kind == BrokerSymbolKind.Put)
                return string.Format("{0}{1:D5}{2}", symbolID, (int)strikePrice, ToTwFutCode(deliveryYYYYMM, kind));
            return symbolID + ToTwFutCode(deliveryYYYYMM, kind);
        }

        public static string GetTwFutSymbolIDLeg1(BrokerSymbol bsymb)
        {
            return ToTwFutSymbolID(bsymb.SymbolID, bsymb.Kind1, bsymb.DeliveryYYYYMM1, bsymb.StrikePrice1);
        }

        public static string GetTwFutSymbolIDLeg2(BrokerSymbol bsymb)
        {
            if (!bsymb.HasLeg2)
                return string.Empty;
            return ToTwFutSymbolID(bsymb.SymbolID2, bsymb.Kind2, bsymb.DeliveryYYYYMM2, bsymb.StrikePrice2);
        }

        /// <summary>
        /// Leg 1, and for a spread "/" and leg 2: only its month code when both legs are the same product.
        /// </summary>
        public static string GetTwFutSymbolIDFull(BrokerSymbol bsymb)
        {
            string leg1 = GetTwFutSymbolIDLeg1(bsymb);
            if (!bsymb.HasLeg2)
                return leg1;
            if (bsymb.SymbolID2 == bsymb.SymbolID && bsymb.Kind2 == BrokerSymbolKind.Futures)
                return leg1 + "/" + ToTwFutCode(bsymb.DeliveryYYYYMM2, BrokerSymbolKind.FutureSpreadM);
            return leg1 + "/" + GetTwFutSymbolIDLeg2(bsymb);
        }
    }
}
