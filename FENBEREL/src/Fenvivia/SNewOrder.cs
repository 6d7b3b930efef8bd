namespace Fenvivia
{
    public struct SNewOrder
    {
        public OrderEType EType_;
        public int FromEntryAPOrderID_;
        public bool WashOrderFlag;
        public OrderPType PType_;
        public double Price_;
        public double StopLimitPrice_;
        public int Quantity_;
        public OrderSide Side_;
        public string APSymbolID_;
        /// <summary>
        /// Set by BaseTradingCenter.PlaceOrder on an order it holds for the wash machine (the ID of that
        /// held order); the wash machine keeps the copy and places it again when the price is touched,
        /// and a placed order carrying it is sent.
        /// </summary>
        public int WashOutAPOrderID_;
    }
}
