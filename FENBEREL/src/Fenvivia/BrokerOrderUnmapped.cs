namespace Fenvivia
{
    /// <summary>
    /// What the broker reported for an order (trading day, sequence number) before the send result that names
    /// that order arrived; BrokerApiUnmappedOrders.AssignTo hands it to the order.
    /// </summary>
    public class BrokerOrderUnmapped
    {
        private string dealQty_;
        private string avgPrice_;
        private string code_;
        private string message_;
        private bool hasResult_;

        public BrokerOrderUnmapped(int tday, string seqNo)
        {
            TDay = tday;
            SeqNo = seqNo;
        }

        public int TDay { get; private set; }
        public string SeqNo { get; private set; }
        public string OrderNo { get; set; }
        public string AmendOrderKey { get; set; }
        public int CanceledQuantity { get; set; }

        /// <summary>
        /// Keeps the report with the larger total fill.
        /// </summary>
        public void SetMatchSummary(string dealQty, string avgPrice)
        {
            int qty, oldQty;
            double amount;
            BrokerOrder.CalcMatchAmount(dealQty, avgPrice, out qty, out amount);
            BrokerOrder.CalcMatchAmount(dealQty_, avgPrice_, out oldQty, out amount);
            if (qty > 0 && qty >= oldQty)
            {
                dealQty_ = dealQty;
                avgPrice_ = avgPrice;
            }
        }

        public void SetResult(string code, string message, BrokerResultType resultType)
        {
            code_ = code;
            message_ = message;
            hasResult_ = true;
        }

        /// <summary>
        /// Gives the order what was reported, in the order the broker would have: status, fills, cancels.
        /// </summary>
        public void ApplyTo(BrokerOrder order)
        {
            if (!string.IsNullOrEmpty(OrderNo))
                order.OrderNo = OrderNo;
            if (!string.IsNullOrEmpty(AmendOrderKey))
                order.AmendOrderKey = AmendOrderKey;
            if (hasResult_)
                order.SetResult(code_, message_, order.GuessCurrentResultType(OrderNo));
            if (dealQty_ != null)
                order.SetOrderMatchSummary(dealQty_, avgPrice_);
            if (CanceledQuantity > 0)
                order.SetTotalCanceledQuantity(CanceledQuantity);
        }
    }
}
