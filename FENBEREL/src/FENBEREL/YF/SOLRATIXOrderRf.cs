/*
 * Order for the Fr-market futures and options that the control's RfSendOrder receives. The price
 * constructor forces the offset to open or blank and builds the symbol id from the symbol and
 * delivery month. It reformats both prices through the connection's GetRFPrice and picks the price
 * type, and any second price, from the order type and market flags. The roll-over constructors
 * build market orders on the futures market. Persistence appends the market code and the second
 * price after the base fields.
 */
namespace FENBEREL.YF {
    using System.Runtime.InteropServices;
    using Fenvivia;

    [ComVisible(false)]
    internal class SOLRATIXOrderRf : SOLRATIXOrder {
        public static readonly string PersistentName = "SOLRATIXRf";
        public override string RestorerName {
            get { return PersistentName; }
        }

        public string OrderMarket_;
        /// <summary>
        /// Stays empty except for stop and stop-limit orders, which move the trigger price here.
        /// </summary>
        public string StrPrice2_ = string.Empty;

        protected override void BuildPersistentString(PersistentBuilder sb) {
            base.BuildPersistentString(sb);
            sb.Append(this.OrderMarket_);
            sb.Append(this.StrPrice2_);
        }

        public SOLRATIXOrderRf(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
            : base(owner, accRec, bsymb, ps) {

            this.OrderMarket_ = ps.FetchStr();
            this.StrPrice2_ = ps.FetchStr();
        }

        public SOLRATIXOrderRf(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol,
            OrderPType ptype, double pri, int qty, OrderEType etype, SymbolMarketFlags marketFlags)
            : base(owner, accRec, brokerSymbol, ptype, pri, qty, etype) {
            //: OffSet_ 1平倉 2開倉 0自動
            //: price1,price2:
            //:   sFCode=='01' 價格類型(sPriceType) {1:限價 2:市價 4ＯＢ 8Ｖ}
            if (!string.IsNullOrEmpty(this.OffSet_)) {
                // Keeps only a blank or "2"; anything else, including the "1" the base gives a
                // Roll, becomes a blank.
                switch (this.OffSet_[0]) {
                case ' ':
                case '2':
                        break;
                default:
                    this.OffSet_ = " "; // 海期不接受自動平倉
                    break;
                }
            }
            // Appends the last four digits of DeliveryYYYYMM1, zero-padded: a symbol "AB" with
            // 100007 gives "AB0007".
            this.OrderSymbolID_ = string.Format("{0}{1:D4}", brokerSymbol.SymbolID, brokerSymbol.DeliveryYYYYMM1 % 10000);
            (this.BrokerConnection as SOLRATIXConnection).GetRFPrice(brokerSymbol.SymbolID, StrPrice_, OrigPrice, out StrPrice_);
            (this.BrokerConnection as SOLRATIXConnection).GetRFPrice(brokerSymbol.SymbolID, StrStpLmtPrice_, StpLmtPrice, out StrStpLmtPrice_);

            switch (brokerSymbol.Kind1) {
            case BrokerSymbolKind.OptionCall:
            case BrokerSymbolKind.OptionPut:
                this.OrderMarket_ = "O";
                break;
            default:
                this.OrderMarket_ = "F";
                break;
            }
            // Maps the order type to the price-type codes described above; a market order clears
            // the first price.
            switch (ptype) {
            case OrderPType.LimitPrice:
                this.PriceType_ = "1";
                break;
            case OrderPType.MarketPrice:
                this.PriceType_ = "2";
                this.StrPrice_ = string.Empty;
                break;
            case OrderPType.StopOrder:
                // The LO flag is checked first, so it wins when both flags are set. LO moves the
                // trigger price into the second price and empties the first; MO moves it into the
                // second price and puts the stop-limit price in the first.
                if ((marketFlags & SymbolMarketFlags.StopOrder_LO) == SymbolMarketFlags.StopOrder_LO) {
                    this.PriceType_ = "4";
                    this.StrPrice2_ = this.StrPrice_;
                    this.StrPrice_ = string.Empty;
                } else if ((marketFlags & SymbolMarketFlags.StopOrder_MO) == SymbolMarketFlags.StopOrder_MO) {
                    this.PriceType_ = "8";
                    this.StrPrice2_ = this.StrPrice_;
                    this.StrPrice_ = this.StrStpLmtPrice_;
                }
                break;
            // Stop-limit always uses type 8 with the same price layout as the MO stop, whatever
            // the flags.
            case OrderPType.StopLimit:
                this.PriceType_ = "8";
                this.StrPrice2_ = this.StrPrice_;
                this.StrPrice_ = this.StrStpLmtPrice_;
                break;
            default:
                this.PriceType_ = "1";
                break;
            }
        }

        public SOLRATIXOrderRf(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol, int newDeliveryYYYYMM, int qty)
            : base(owner, accRec, brokerSymbol, qty) {
            // Example: symbol "AB", DeliveryYYYYMM1 100007 and newDeliveryYYYYMM 123456 give
            // "AB0007/3456". A zero or negative new delivery gives "AB0007", and the extra format
            // argument is ignored.
            this.OrderSymbolID_ = string.Format((newDeliveryYYYYMM > 0) ? "{0}{1:D4}/{2:D4}" : "{0}{1:D4}",
                brokerSymbol.SymbolID, brokerSymbol.DeliveryYYYYMM1 % 10000, newDeliveryYYYYMM % 10000);
            this.OrderMarket_ = "F";
            this.PriceType_ = "2";
            this.StrPrice_ = string.Empty;
        }

        /// <summary>
        /// Same as above but passes etype on, so the base class sets the offset from it.
        /// </summary>
        public SOLRATIXOrderRf(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol, int newDeliveryYYYYMM, int qty, OrderEType etype)
            : base(owner, accRec, brokerSymbol, qty, etype) {
            this.OrderSymbolID_ = string.Format((newDeliveryYYYYMM > 0) ? "{0}{1:D4}/{2:D4}" : "{0}{1:D4}",
                brokerSymbol.SymbolID, brokerSymbol.DeliveryYYYYMM1 % 10000, newDeliveryYYYYMM % 10000);
            this.OrderMarket_ = "F";
            this.PriceType_ = "2";
            this.StrPrice_ = string.Empty;
        }

        /// <summary>
        /// Passes no market flags, so a StopOrder rebuilt here takes neither flag branch, while
        /// StopLimit still maps to type 8. The quantity sign follows StrOrigBS as in the futures
        /// order.
        /// </summary>
        public override BrokerOrder CreateChgPriOrder(uint qty, OrderPType ptype, double newPri) {
            return new SOLRATIXOrderRf(
                this.BrokerOrderOwner, this.AccRec,
                new BrokerSymbol(this.BrokerSymbolKey),
                ptype, newPri,
                (this.StrOrigBS == "B") ? (int)qty : -(int)qty,
                this.OrigEType, SymbolMarketFlags.None);
        }

        /// <summary>
        /// Unlike the TwFut order there is no local stop check; the argument order is fixed by
        /// RfSendOrder.
        /// </summary>
        protected override string SendOrderF(AxYFOrd ax, string FCode) {
            AccRec accRec = this.AccRec;
            return ax.ocx.RfSendOrder(FCode, this.OrderMarket_, accRec.BrokerNo, accRec.AccNo, accRec.SubNo,
                this.OrderNo, this.StrBSCode1, this.OrderSymbolID_, this.PriceType_,
                this.StrPrice_, this.StrPrice2_, this.StrQuantity_, this.OffSet_);
        }
    }
}
