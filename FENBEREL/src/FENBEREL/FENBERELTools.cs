/*
 * Converts between market symbol records and pipe-delimited symbol ID strings, and builds
 * exchange-specific contract codes from a parsed broker symbol. MakeMCSymbolID formats a record as
 * category|exchange|name|expiry|point value|root. MakeMCSymbolInfo and MakeMCSymbolInfo2 parse
 * such strings back, and the second also accepts a longer field layout. StringConvert2MCSymbol
 * parses through MakeMCSymbolInfo2 and stores each result in a static cache keyed by the input
 * string, so later calls with the same string get the stored record. ParseWashSymbol picks a
 * month-letter code, the GetTwFutSymbolID scheme or the unchanged symbol, depending on the
 * exchange.
 */
namespace FENBEREL
{
    #region Using directives.

    using System;
    using System.Collections.Generic;


    using ATPluginInterface;
using Fenvivia;

    #endregion

    public class FENBERELTools
    {
        /// <summary>
        /// Month letters in calendar order, F for 1 through Z for 12. ParseWashSymbol looks up the
        /// letter for a month number with Enum.GetName, which returns null for numbers outside
        /// 1..12.
        /// </summary>
        public enum RFSymbolMonth
        {
            F = 1,
            G,
            H,
            J,
            K,
            M,
            N,
            Q,
            U,
            V,
            X,
            Z
        }
        ///  <summary> 
        /// Convert ATPluginInterface.MTPA_MCSymbolInfo to a symbol source
        /// for the Message Center or any other subscriber interface.
        /// </summary> 
        public static string MakeMCSymbolID(ref MTPA_MCSymbolInfo MCSymbolInfo)
        {

            // An empty or null name gives an empty ID before any conversion. Otherwise the record
            // is converted with fixed defaults, so an ID built through this overload always
            // carries a point value of 1.
            if (string.IsNullOrEmpty(MCSymbolInfo.SymbolName))
            {
                return string.Empty;
            }

            MTPA_MCSymbolInfo2 MCSymbolInfo2 = _MCSymbolInfo1Convert2(MCSymbolInfo);
            return MakeMCSymbolID(ref MCSymbolInfo2);
        }

		/// <summary>
		/// Cache shared by every StringConvert2MCSymbol call and keyed by the exact input string.
		/// Entries are never removed in this class, and a string that fails to parse is stored too,
		/// mapping to a record with an empty SymbolName.
		/// </summary>
		private static SortedDictionary<string, MTPA_MCSymbolInfo2> MCSymbolInfo2List = new SortedDictionary<string, MTPA_MCSymbolInfo2>();


        /// <summary>
        /// True only for the stock, futures and options categories. Every other category, including
        /// values that name no enum member, gives false.
        /// </summary>
        public static bool IsStockCategory(MTPA_MCSymbolCategories categories)
        {
            switch (categories)
            {
                case MTPA_MCSymbolCategories.MTPA_MC_Stock:
                case MTPA_MCSymbolCategories.MTPA_MC_Futures:
                case MTPA_MCSymbolCategories.MTPA_MC_Options:
                    return true;
            }

            return false;
        }



        public static MTPA_MCSymbolInfo2 StringConvert2MCSymbol(string symbolname)
        {
            MTPA_MCSymbolInfo2 symbolinfo2;

            // A null symbolname throws from the dictionary lookup. A hit returns the stored record
            // without parsing again.
            if (MCSymbolInfo2List.TryGetValue(symbolname, out symbolinfo2) == true)
            {
                return symbolinfo2;
            }
            symbolinfo2 = new MTPA_MCSymbolInfo2();
            // The parse result is ignored, so a record whose parse failed (empty SymbolName) is
            // still cached by the next step.
            FENBERELTools.MakeMCSymbolInfo2(ref symbolinfo2, symbolname);

			MCSymbolInfo2List.Add(symbolname, symbolinfo2);

			return symbolinfo2;
        }

        public static string MakeMCSymbolID(ref MTPA_MCSymbolInfo2 MCSymbolInfo2)
        {
            if (string.IsNullOrEmpty(MCSymbolInfo2.SymbolName))
            {
                return string.Empty;
            }

            // Fields are joined with '|' in the order the short layout of MakeMCSymbolInfo2 reads
            // them back: category as its integer at 0, exchange 1, name 2, expiry 3, point value
            // 4, root 5. In the yyyy/MM/dd pattern '/' is the current culture's date separator,
            // and the point value is formatted with current-culture number rules.
            return string.Format("{0}|{1}|{2}|{3:yyyy/MM/dd}|{4}|{5}",
                (int)MCSymbolInfo2.SymbolCategory,
                MCSymbolInfo2.SymbolExchange,
                MCSymbolInfo2.SymbolName,
                MCSymbolInfo2.SymbolExpiry,
                MCSymbolInfo2.BigPointValue,
                MCSymbolInfo2.SymbolRoot);

        }

        public static bool MakeMCSymbolInfo(ref MTPA_MCSymbolInfo MCSymbolInfo, string value)
        {
            // The loop runs at most once and acts as a block that any failed check can break out
            // of to the failure path below. Fields assigned before a break keep their new values.
            while (string.IsNullOrEmpty(value) == false)
            {
                string[] tempStr = value.Split(new char[] { '|' });
                int categoryValue;    // Unbox to enum of type MTPA_MCSymbolCategories

                // Fewer than four fields or a non-integer category fails. The integer is cast to
                // the enum without checking that it names a defined category.
                if (tempStr.Length < 4 || !int.TryParse(tempStr[0], out categoryValue))
                {
                    break;
                }

                MCSymbolInfo.SymbolCategory = (MTPA_MCSymbolCategories)categoryValue;
                MCSymbolInfo.SymbolExchange = tempStr[1];
                MCSymbolInfo.SymbolName = tempStr[2];

                if (DateTime.TryParse(tempStr[3], out MCSymbolInfo.SymbolExpiry) == false)
                {
                    break;
                }

                // Field 4, the point value in MakeMCSymbolID output, is skipped here. The root is
                // read only when a sixth field exists; otherwise the caller's root is kept.
                if (tempStr.Length >= 6) { MCSymbolInfo.SymbolRoot = tempStr[5]; }

                return true;
            }

            // Failure is signalled both by the false result and by clearing SymbolName, which
            // MakeMCSymbolID treats as no symbol.
            MCSymbolInfo.SymbolName = string.Empty;
            return false;
        }

        /// <summary>
        /// Copies the fields both record types share and fills the rest with fixed values: point
        /// value 1, minimum move 1, price scale 0.01, and zero for put/call and strike.
        /// </summary>
        private static MTPA_MCSymbolInfo2 _MCSymbolInfo1Convert2(MTPA_MCSymbolInfo symbolInfo)
        {
            MTPA_MCSymbolInfo2 result = new MTPA_MCSymbolInfo2();
            result.SymbolName = symbolInfo.SymbolName;
            result.SymbolCategory = symbolInfo.SymbolCategory;
            result.SymbolDescription = symbolInfo.SymbolDescription;
            result.SymbolExchange = symbolInfo.SymbolExchange;
            result.SymbolExpiry = symbolInfo.SymbolExpiry;
            result.SymbolRoot = symbolInfo.SymbolRoot;
            result.BigPointValue = 1;
            result.MinMove = 1;
            result.PriceScale = 0.01;
            result.PutOrCall = 0;
            result.StrikePrice = 0;
            return result;
        }

        public static bool MakeMCSymbolInfo2(ref MTPA_MCSymbolInfo2 MCSymbolInfo2, string value)
        {
            while (string.IsNullOrEmpty(value) == false)
            {
                string[] tempStr = value.Split(new char[] { '|' });
                int categoryValue;    // Unbox to enum of type MTPA_MCSymbolCategories

                // Same guard as MakeMCSymbolInfo: at least four fields and an integer category at
                // index 0.
                if (tempStr.Length < 4 || !int.TryParse(tempStr[0], out categoryValue))
                {
                    break;
                }
                MCSymbolInfo2.SymbolCategory = (MTPA_MCSymbolCategories)categoryValue;
                MCSymbolInfo2.SymbolExchange = tempStr[1];



				// More than six fields means a different field layout is read: name at index 4,
				// expiry at 6 and point value at 8. With exactly seven or eight fields the point
				// value is missing and the caller's existing value is kept.
				if (tempStr.Length > 6)
				{
                    try
                    {
                        // In this layout the root is not read, so SymbolRoot keeps whatever the
                        // caller passed in.
                        MCSymbolInfo2.SymbolName = tempStr[4];
                        // double.TryParse sets BigPointValue to 0 when field 8 is not a number,
                        // replacing the earlier value.
                        if (tempStr.Length > 8) { double.TryParse(tempStr[8], out MCSymbolInfo2.BigPointValue); }

                        if (DateTime.TryParse(tempStr[6], out MCSymbolInfo2.SymbolExpiry) == false)
                        {
                            break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // After a logged exception, control falls through to return true, with
                        // whichever fields were set before it.
                        BaseImplFENBEREL.Writelog("ToolsFENBEREL.MakeMCSymbolInfo2 Erro:" + value + ",Exception:" + ex.Message);
                    }

				}
				else
				{
                    // This short layout matches MakeMCSymbolID output. For
                    // "1|EX|ABC|<expiry>|50|AB" the name is ABC, the point value 50 and the root
                    // AB.
                    MCSymbolInfo2.SymbolName = tempStr[2];

                    // A fifth field that is not a number sets the point value to 0.
                    if (tempStr.Length >= 5) { double.TryParse(tempStr[4], out MCSymbolInfo2.BigPointValue); }

                    if (DateTime.TryParse(tempStr[3], out MCSymbolInfo2.SymbolExpiry) == false)
                    {
                        break;
                    }

                    if (tempStr.Length >= 6) { MCSymbolInfo2.SymbolRoot = tempStr[5]; }
				}


                return true;
            }

            MCSymbolInfo2.SymbolName = string.Empty;
            return false;
        }

        public static string ParseWashSymbol(string symbol, string exchange)
        {
            BrokerSymbol bs = new BrokerSymbol(symbol);

            // Exchange names are compared exactly and case-sensitively. A null exchange also takes
            // this first branch.
            if (exchange != "TAIFEX" && exchange != "TAISE")
            {
                //洗檔商品依據商品商品-年月-間隔
                int year = bs.DeliveryYYYYMM1 / 100 % 100;
                int month = bs.DeliveryYYYYMM1 % 100;

                // For a delivery month of 202403, year is 24 and month is 3, giving SymbolID + "H"
                // + "24". A month outside 1..12 has no letter, so the bare id comes back, as in
                // GetTwFutSymbolID.
                return (month < 1 || month > 12) ? bs.SymbolID : string.Format("{0}{1}{2:D2}", bs.SymbolID, Enum.GetName(typeof(RFSymbolMonth), month), year);


            }
            else if (exchange == "TAIFEX")
            {
                // TAIFEX symbols use the one-digit-year scheme of GetTwFutSymbolID, with the
                // strike cast to int.
                return GetTwFutSymbolID(bs.SymbolID, bs.Kind1, bs.DeliveryYYYYMM1, (int)bs.StrikePrice1);
            }
            else
            {
                // Only "TAISE" reaches here, and the input symbol is returned unchanged.
                return symbol;
            }
        }

        /// <summary>
        /// Builds a code from the id, an optional five-digit strike, a month letter and the last
        /// digit of the year. Futures and calls use letters A..L for months 1..12, and puts use
        /// M..X. For month 7 and a year ending in 5, a future gives symbid + "G5", a call at strike
        /// 950 gives symbid + "00950G5" and a put gives symbid + "00950S5".
        /// </summary>
        public static string GetTwFutSymbolID(string symbid, BrokerSymbolKind kind, int deliveryYYYYMM, int intStrikePrice)
        {
            int month = deliveryYYYYMM % 100;
            if (month <= 0 || month > 12)
            {
                return symbid;
            }
            else
            {
                // Only the last digit of the year is kept, so years ten apart give the same code.
                int yy = (deliveryYYYYMM / 100) % 10;
                switch (kind)
                {
                    case BrokerSymbolKind.Futures:
                        // (month + 65) - 1 is the same letter arithmetic as the call case, since
                        // 65 is the code of 'A'.
                        return string.Format("{0}{1}{2}", symbid, (char)((month + 65) - 1), yy);

                    case BrokerSymbolKind.Call:
                        return string.Format("{0}{1:D5}{2}{3}", symbid, intStrikePrice, (char)((month + 'A') - 1), yy);

                    case BrokerSymbolKind.Put:
                        return string.Format("{0}{1:D5}{2}{3}", symbid, intStrikePrice, (char)((month + 'M') - 1), yy);

                    // Kinds other than futures, call and put return the bare id even for a valid
                    // month.
                    default:
                        return symbid;
                }
            }
        }
    }
}
