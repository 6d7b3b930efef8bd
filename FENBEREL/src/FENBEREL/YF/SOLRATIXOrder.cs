/*
 * Base for broker orders sent through an AxYFOrd control, keeping every order field as a string
 * ready to pass to that control. The fields come either from a persisted string or from price,
 * quantity and entry type; subclasses then fill the rest and implement SendOrderF. SendNewOrder
 * and SendCancel differ only in the function code they pass down. After a send, ParseResult reads
 * the pipe-separated reply into the work id, original order key and result code.
 * BuildPersistentString must write fields in the same order the restoring constructor fetches
 * them.
 */
namespace FENBEREL.YF {
    using System.Runtime.InteropServices;
    using Fenvivia;

    [ComVisible(false)]
    public abstract class SOLRATIXOrder : BrokerOrder {
        /// <summary>
        /// These strings go unchanged to the control; subclass constructors overwrite PriceType_,
        /// StrPrice_ and OffSet_ as their market needs.
        /// </summary>
        protected string PriceType_;
        protected string StrPrice_;
        protected string StrQuantity_;
        protected string OffSet_;
        /// <summary>
        /// Set only by the price-taking constructor and not persisted, so a restored order leaves
        /// it null.
        /// </summary>
        protected string StrStpLmtPrice_;

        protected string OrderSymbolID_;
        /// <summary>
        /// Hands the fields to the control under function code FCode and returns the control's
        /// reply string.
        /// </summary>
        protected abstract string SendOrderF(AxYFOrd ax, string FCode);
        /// <summary>
        /// Writes four fields in the order the restoring constructor reads them; StrQuantity_ is
        /// not stored because it is rebuilt from OrigQuantity.
        /// </summary>
        protected override void BuildPersistentString(PersistentBuilder sb) {
            base.BuildPersistentString(sb);
            sb.Append(PriceType_);
            sb.Append(StrPrice_);
            sb.Append(OffSet_);
            sb.Append(OrderSymbolID_);
        }

        /// <summary>
        /// Stays -1 until ParseResult accepts a reply, then becomes 0 unless the reply's first
        /// field is "id=" followed by a number.
        /// </summary>
        protected int AxWorkID_ = -1;
        /// <summary>
        /// Restoring constructor; the four FetchStr calls must stay in the same order as the Append
        /// calls in BuildPersistentString.
        /// </summary>
        protected SOLRATIXOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
            : base(owner, accRec, bsymb, ps) {
            this.StrQuantity_ = this.OrigQuantity.ToString();

            this.PriceType_ = ps.FetchStr();
            this.StrPrice_ = ps.FetchStr();
            this.OffSet_ = ps.FetchStr();
            this.OrderSymbolID_ = ps.FetchStr();
        }

        /// <summary>
        /// Offset mapping: New gives "2", Roll gives "1", Cover and every other entry type give a
        /// blank; subclasses may replace PriceType_ and StrPrice_ afterwards.
        /// </summary>
        public SOLRATIXOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol, OrderPType ptype, double pri, int qty, OrderEType etype)
            : base(owner, accRec, brokerSymbol, pri, qty, etype) {
            this.StrPrice_ = this.OrigPrice.ToString();
            this.StrQuantity_ = this.OrigQuantity.ToString();
            
            switch (etype) {
            case OrderEType.New:
                this.OffSet_ = "2";
                break;
            case OrderEType.Cover:
                this.OffSet_ = " ";
                break;
            case OrderEType.Roll:
                this.OffSet_ = "1";
                break;
            default:
                this.OffSet_ = " ";
                break;
            }
            this.StrStpLmtPrice_ = this.StpLmtPrice.ToString();
            this.ChgNewPtype = ptype;
        }
        /// <summary>
        /// Roll-over form with no price: the price string is empty and the offset blank.
        /// </summary>
        protected SOLRATIXOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol, int qty)
            : base(owner, accRec, brokerSymbol, qty) {
            this.StrPrice_ = string.Empty;
            this.StrQuantity_ = this.OrigQuantity.ToString();
            this.OffSet_ = " ";
        }
        /// <summary>
        /// Same offset mapping as the price constructor, with None listed beside Cover and also
        /// mapped to a blank.
        /// </summary>
        protected SOLRATIXOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol brokerSymbol, int qty, OrderEType etype)
            : base(owner, accRec, brokerSymbol, qty, etype) {
            this.StrPrice_ = string.Empty;
            this.StrQuantity_ = this.OrigQuantity.ToString();
            this.OffSet_ = " ";
            switch (etype) {
            case OrderEType.New:
                this.OffSet_ = "2";
                break;
            case OrderEType.Cover:
            case OrderEType.None:
                this.OffSet_ = " ";
                break;
            case OrderEType.Roll:
                this.OffSet_ = "1";
                break;
            default:
                this.OffSet_ = " ";
                break;
            }
        }
        /// <summary>
        /// Function code "01" marks a new order.
        /// </summary>
        public virtual string SendNewOrder(AxYFOrd ax) {
            return this.SendOrderF(ax, "01");
        }
        /// <summary>
        /// Function code "03" marks a cancel, sent with the same fields as the new order.
        /// </summary>
        public virtual string SendCancel(AxYFOrd ax) {
            return this.SendOrderF(ax, "03");
        }
        /// <summary>
        /// Returns false and changes nothing when the reply is empty or has fewer than three '|'
        /// fields. Example: "id=57|0|ok" sets AxWorkID_ to 57 and OrigOrderKey to null, while
        /// "K123|0|ok" sets AxWorkID_ to 0 and OrigOrderKey to "K123". A first field of three
        /// characters or fewer leaves both at 0 and null, and a non-numeric id leaves 0 because
        /// TryParse writes 0 on failure.
        /// </summary>
        public bool ParseResult(string result, BrokerResultType resultType) {
            if (string.IsNullOrEmpty(result))
                return false;
            string[] resultAry = result.Split('|');
            if (resultAry.Length < 3)
                return false;
            this.AxWorkID_ = 0;
            string origOrderKey = null;
            if (resultAry[0].Length > 3) {
                if (resultAry[0].Substring(0, 3).CompareTo("id=") == 0)
                    int.TryParse(resultAry[0].Substring(3), out this.AxWorkID_);
                else
                    origOrderKey = resultAry[0];
            }
            string resultCode = resultAry[1].Trim();
            string resultMessage = resultAry[2].Trim();
            // This one code maps to the server-error flag; any other code is passed through as
            // text.
            if (resultCode == "90000101")
                this.SetResult(BrokerResultCode.FlagAlmedorServerError, resultMessage, resultType);
            else
                this.SetResult(resultCode, resultMessage, resultType);
            // Overwritten on every accepted reply, so an "id=" reply clears any earlier key.
            this.OrigOrderKey = origOrderKey;
            return true;
        }

        public int AxWorkID { get { return this.AxWorkID_; } }
    }
}
