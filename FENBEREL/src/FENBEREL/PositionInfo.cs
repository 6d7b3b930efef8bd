/*
 * Holds one position's quantity, cost total and current price for a broker symbol, and derives the
 * average price and open profit or loss. Positions with the same broker name can be merged in or
 * taken out.
 */
namespace FENBEREL
{
    using ATPluginInterface;

    public class PositionInfo
    {
        public string BrokerSymbolName;

        private int Position_;

        private double BigPointValue_;

        private double CurrentPrice_;

        /// <summary>
        /// Read by AvgPrice and OpenPL as price times quantity, and summed or subtracted by
        /// AddPosition and RemovePosition.
        /// </summary>
        public double totalAmount_;

        public double CurrentPrice
        {
            get
            {
                return CurrentPrice_;
            }
            set
            {
                CurrentPrice_ = value;
            }
        }

        public double BigPointValue
        {
            get
            {
                // Zero means unset. A read then converts BrokerSymbolName, caches the result and
                // returns it; if the result is also 0, the lookup repeats on the next read.
                if (BigPointValue_ == 0)
                {
                    MTPA_MCSymbolInfo2 symInfo = FENBERELTools.StringConvert2MCSymbol(BrokerSymbolName);
                    BigPointValue_ = symInfo.BigPointValue;
                    return symInfo.BigPointValue;
                }
                return BigPointValue_;
            }
            set
            {
                BigPointValue_ = value;
            }
        }

        public int Position
        {
            get
            {
                return Position_;
            }
            set
            {
                Position_ = value;
            }
        }

        public double AvgPrice
        {
            get
            {
                // Total 300 over position 3 gives 100. A zero total or zero position falls back to
                // the current price.
                if (totalAmount_ != 0 && Position_ != 0)
                {
                    return totalAmount_ / Position_;
                }
                return CurrentPrice_;
            }
        }

        public double OpenPL
        {
            get
            {
                // Price 105, position 3, total 300 and big point value 50 give (315 - 300) * 50 =
                // 750.
                return (this.CurrentPrice * this.Position - (totalAmount_)) * this.BigPointValue;
            }
        }

        public void AddPosition(PositionInfo pos)
        {
            // Only positions with the same broker name merge; others are ignored. On a merge, the
            // current price is taken from pos.
            if (this.BrokerSymbolName != pos.BrokerSymbolName)
            {
                return;
            }
            this.Position_ += pos.Position_;
            this.totalAmount_ += pos.totalAmount_;
            this.CurrentPrice_ = pos.CurrentPrice_;
        }
        public void RemovePosition(PositionInfo pos)
        {
            if (this.BrokerSymbolName != pos.BrokerSymbolName)
            {
                return;
            }
            // Mirrors AddPosition but keeps this position's current price.
            this.Position_ -= pos.Position_;
            this.totalAmount_ -= pos.totalAmount_;
        }
    }
}
