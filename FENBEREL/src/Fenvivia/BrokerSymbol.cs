// BrokerSymbol key format (SymbolKey; the constructor reads it back to the same symbol):
//   leg            = ID.YYYYMM            futures,        e.g. TXF.202612, CL.202612
//                  | ID.YYYYMM.C<strike>  call option,    e.g. TXO.202612.C18000
//                  | ID.YYYYMM.P<strike>  put option,     e.g. TXO.202612.P17500, foreign strikes may have decimals
//                  | ID                   stock (no delivery), e.g. 2330
//   key            = leg | leg/leg        two legs (spread/combination), e.g. TXF.202612/TXF.202701
//   The constructor also takes ID.YYMM (four digits, year 20YY: the inventory rows' ABC.1234 form), so
//   new BrokerSymbol("CL.2612").SymbolKey == "CL.202612". ID is the product code the broker and the
//   exchange use (TXF, MXF, TXO, CL, ES, HSI ...); MarketLoader.GetSymbolMarket picks the market from it.
using System;
using System.Globalization;

namespace Fenvivia
{
    public class BrokerSymbol
    {
        private class Leg
        {
            public string SymbolID = string.Empty;
            public BrokerSymbolKind Kind = BrokerSymbolKind.Stock;
            public int DeliveryYYYYMM;
            public double StrikePrice;

            /// <summary>
            /// A string that is not in the key format (e.g. a stock code with a dot) is kept whole as the ID.
            /// </summary>
            public Leg(string s)
            {
                s = s.Trim();
                SymbolID = s;
                string[] parts = s.Split('.');
                int delivery;
                if (parts.Length < 2 || (parts[1].Length != 4 && parts[1].Length != 6)
                    || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out delivery))
                    return;
                double strike = 0;
                BrokerSymbolKind kind = BrokerSymbolKind.Futures;
                if (parts.Length > 2)
                {
                    // The strike may itself contain a '.', so everything after the kind letter is the strike.
                    string opt = s.Substring(parts[0].Length + parts[1].Length + 2);
                    if (opt.Length < 2 || (opt[0] != 'C' && opt[0] != 'P')
                        || !double.TryParse(opt.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out strike))
                        return;
                    kind = (opt[0] == 'C') ? BrokerSymbolKind.Call : BrokerSymbolKind.Put;
                }
                SymbolID = parts[0];
                DeliveryYYYYMM = (parts[1].Length == 4) ? 200000 + delivery : delivery;
                Kind = kind;
                StrikePrice = strike;
            }

            public override string ToString()
            {
                switch (Kind)
                {
                    case BrokerSymbolKind.Stock:
                        return SymbolID;
                    case BrokerSymbolKind.Call:
                    case BrokerSymbolKind.Put:
                        return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}{3}", SymbolID, DeliveryYYYYMM,
                            Kind == BrokerSymbolKind.Call ? 'C' : 'P', StrikePrice);
                    default:
                        return SymbolID + "." + DeliveryYYYYMM.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        private readonly Leg leg1_;
        private readonly Leg leg2_;

        public BrokerSymbol(string symbolKeyOrName)
        {
            if (string.IsNullOrEmpty(symbolKeyOrName))
                throw new ArgumentException("empty broker symbol");
            int slash = symbolKeyOrName.IndexOf('/');
            if (slash < 0)
            {
                leg1_ = new Leg(symbolKeyOrName);
            }
            else
            {
                leg1_ = new Leg(symbolKeyOrName.Substring(0, slash));
                leg2_ = new Leg(symbolKeyOrName.Substring(slash + 1));
            }
            SymbolKey = (leg2_ == null) ? leg1_.ToString() : leg1_ + "/" + leg2_;
        }

        public string SymbolKey { get; private set; }
        public string SymbolID { get { return leg1_.SymbolID; } }
        public BrokerSymbolKind Kind1 { get { return leg1_.Kind; } }
        public int DeliveryYYYYMM1 { get { return leg1_.DeliveryYYYYMM; } }
        public double StrikePrice1 { get { return leg1_.StrikePrice; } }
        public bool HasLeg2 { get { return leg2_ != null; } }
        public string SymbolID2 { get { return HasLeg2 ? leg2_.SymbolID : string.Empty; } }
        public BrokerSymbolKind Kind2 { get { return HasLeg2 ? leg2_.Kind : BrokerSymbolKind.Stock; } }
        public int DeliveryYYYYMM2 { get { return HasLeg2 ? leg2_.DeliveryYYYYMM : 0; } }
        public double StrikePrice2 { get { return HasLeg2 ? leg2_.StrikePrice : 0; } }

        public override string ToString()
        {
            return SymbolKey;
        }
    }
}
