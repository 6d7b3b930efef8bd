/*
 * Order for TwFut-market symbols that the control's SendOrderF receives. On top of the base
 * fields, the constructors set commodity type, order condition, price type and symbol id, and an
 * optional second symbol code for options. The roll-over constructors always build market orders.
 * Persistence appends three strings after the base ones. A stop order gets an empty price type, so
 * SendOrderF answers it locally without calling the control.
 */
namespace FENBEREL.YF {
    using System.Runtime.InteropServices;
    using Almedor.PELRATOR.TW;
    using Fenvivia;

    [ComVisible(false)]
    internal class SOLRATIXOrderFut : SOLRATIXOrder {
        /// <summary>
        /// The name RestorerName reports for persisted orders of this class.
        /// </summary>
        public static readonly string PersistentName = "SOLRATIXFut";
        public override string RestorerName {
            get { return PersistentName; }
        }

        protected string CommodityType_;
        protected string OrdCond_;
        /// <summary>
        /// Left empty unless an option order carries a second code.
        /// </summary>
        protected string FutNo2_ = string.Empty;

        /// <summary>
        /// Appends after the base fields in the same order the restoring constructor fetches them.
        /// </summary>
        protected override void BuildPersistentString(PersistentBuilder sb) {
            base.BuildPersistentString(sb);
            sb.Append(this.CommodityType_);
            sb.Append(this.OrdCond_);
            sb.Append(this.FutNo2_);
        }

        public SOLRATIXOrderFut(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
            : base(owner, accRec, bsymb, ps) {

            this.CommodityType_ = ps.FetchStr();
            this.OrdCond_ = ps.FetchStr();
            this.FutNo2_ = ps.FetchStr();
        }

        public SOLRATIXOrderFut(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, OrderPType ptype, double pri, int qty, OrderEType etype)
            : base(owner, accRec, bsymb, ptype, pri, qty, etype) {
            // Options use the leg-1 id and, when StrBSCode2 is set, a leg-2 id with commodity type
            // "1". Every other kind clears StrBSCode2_ and uses the full id with commodity type
            // "0".
            switch (bsymb.Kind1) {
            case BrokerSymbolKind.OptionCall:
            case BrokerSymbolKind.OptionPut:
                this.OrderSymbolID_ = MarketLoader.GetTwFutSymbolIDLeg1(bsymb);
                if (!string.IsNullOrEmpty(this.StrBSCode2)) {
                    this.FutNo2_ = MarketLoader.GetTwFutSymbolIDLeg2(bsymb);
                }
                this.CommodityType_ = "1";
                break;
            default:
                this.StrBSCode2_ = string.Empty;
                this.OrderSymbolID_ = MarketLoader.GetTwFutSymbolIDFull(bsymb);
                this.CommodityType_ = "0";
                break;
            }

            // "R" is used only for limit orders; every other price type gets "I".
            this.OrdCond_ = (ptype == OrderPType.LimitPrice) ? "R" : "I";

            switch (ptype) {
            case OrderPType.LimitPrice:
                this.PriceType_ = "L";
                break;
            case OrderPType.MarketPrice:
                this.PriceType_ = "M";
                this.StrPrice_ = string.Empty;
                break;
            // An empty price type is what makes SendOrderF reject the order before reaching the
            // control.
            case OrderPType.StopOrder:
            default:
                this.PriceType_ = string.Empty;
                break;
            }
        }

        /// <summary>
        /// Roll-over market order. When newDeliveryYYYYMM is nonzero, "/" and the new delivery's
        /// code are appended to the leg-1 id; with 0 the order closes the current leg only.
        /// </summary>
        public SOLRATIXOrderFut(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory)
            : base(owner, accRec, bsymb, qtyInventory) {

            this.OrderSymbolID_ = MarketLoader.GetTwFutSymbolIDLeg1(bsymb);
            if (newDeliveryYYYYMM != 0)
                this.OrderSymbolID_ +=  "/" + MarketLoader.ToTwFutCode(newDeliveryYYYYMM, BrokerSymbolKind.FutureSpreadM);
            this.CommodityType_ = "0";
            this.OrdCond_ = "I";
            this.PriceType_ = "M";
            this.StrPrice_ = string.Empty;
        }

        /// <summary>
        /// Same as above but passes etype on, so the base class sets the offset from it.
        /// </summary>
        public SOLRATIXOrderFut(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int newDeliveryYYYYMM, int qtyInventory, OrderEType etype)
            : base(owner, accRec, bsymb, qtyInventory, etype) {
            this.OrderSymbolID_ = MarketLoader.GetTwFutSymbolIDLeg1(bsymb);
            if (newDeliveryYYYYMM != 0)
                this.OrderSymbolID_ +=  "/" + MarketLoader.ToTwFutCode(newDeliveryYYYYMM, BrokerSymbolKind.FutureSpreadM);

            this.CommodityType_ = "0";
            this.OrdCond_ = "I";
            this.PriceType_ = "M";
            this.StrPrice_ = string.Empty;
        }

        /// <summary>
        /// Builds a fresh order from the symbol key with the new price type and price. The sign of
        /// the quantity follows StrOrigBS: "B" gives +qty and any other value gives -qty, so qty 5
        /// becomes -5. The market flags are not consulted.
        /// </summary>
        public override BrokerOrder CreateChgPriOrder(uint qty, OrderPType ptype, double newPri) {
            return new SOLRATIXOrderFut(
                this.BrokerOrderOwner, this.AccRec,
                new BrokerSymbol(this.BrokerSymbolKey),
                ptype, newPri,
                (this.StrOrigBS == "B") ? (int)qty : -(int)qty,
                this.OrigEType);
        }

        protected override string SendOrderF(AxYFOrd ax, string FCode) {
            // Returns a reply in ParseResult's three-field shape (empty id, code 99999999, a
            // message rejecting stop orders) without calling the control.
            if (string.IsNullOrEmpty(this.PriceType_))
                return "|99999999|台灣期權不支援停止單";

            AccRec accRec = this.AccRec;
            // The argument order is fixed by the control's SendOrderF and must not be rearranged.
            return ax.ocx.SendOrderF(FCode, this.CommodityType_, accRec.BrokerNo, accRec.AccNo, accRec.SubNo,
                this.OrderNo, this.StrBSCode1, this.OrderSymbolID_, this.StrPrice_, this.StrQuantity_,
                this.OffSet_, this.PriceType_, this.OrdCond_, this.StrBSCode2, this.FutNo2_);
        }
    }
}
