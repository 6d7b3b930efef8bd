/*
 * Tracks one host order across the broker orders sent for it, and derives the host-facing status
 * and quantities from their reports. It starts in Sending, and the internal Set* methods move it
 * as orders are sent, held, rejected or cancelled locally. Each broker report posts a closure that
 * updates the counters and status and then, unless dropped, forwards to the matching OnOrder*
 * method with a changed flag. ChgPri swaps in a new broker order and remembers the old one.
 * IsReplaced then drops submit, reject, cancel and day-change reports from the old order, while
 * its fills still count.
 */
using System.Collections.Generic;

namespace Fenvivia
{
    /// <summary>
    /// An order of the host, placed through an APTrader. It owns the broker orders sent for it (a price change
    /// replaces the working one) and turns their reports into the trading center's OnOrder* calls, on the
    /// trading center's invoker thread.
    /// </summary>
    public class APOrder : IBrokerOrderOwner
    {
        /// <summary>
        /// The broker order currently working for this order; null until SetSent, and replaced by
        /// ChgPri.
        /// </summary>
        private BrokerOrder border_;
        /// <summary>
        /// Broker orders superseded by ChgPri, kept so their late reports can be recognised and
        /// ignored.
        /// </summary>
        private readonly List<BrokerOrder> replacedOrders_ = new List<BrokerOrder>();
        /// <summary>
        /// Quantity cancelled by the broker, by a trading-day change, or locally for a held order;
        /// part of WorkLeavesQty.
        /// </summary>
        private int canceledQty_;
        /// <summary>
        /// Running total of fill amounts; dividing it by APFilledQuantity gives AvgFillPrice.
        /// </summary>
        private double filledAmount_;

        public APOrder(int apOrderID, APTrader owner, SNewOrder order, APOrderType type)
        {
            APOrderID = apOrderID;
            Owner = owner;
            OrigOrder = order;
            APOrderType = type;
            OrderStatus = APOrderStatus.Sending;
            LastMessage = string.Empty;
        }

        public int APOrderID { get; private set; }
        public APTrader Owner { get; private set; }
        public string APSymbolID { get { return Owner.APSymbolID; } }
        public APOrderType APOrderType { get; private set; }
        public APOrderStatus OrderStatus { get; private set; }
        public SNewOrder OrigOrder { get; private set; }
        public OrderPType OrigPType { get { return OrigOrder.PType_; } }
        public int OrigQuantity { get { return OrigOrder.Quantity_; } }
        public int APFilledQuantity { get; private set; }
        public double AvgFillPrice { get; private set; }
        public double LastFillPrice { get; private set; }
        public string LastMessage { get; private set; }
        public BrokerOrder BrokerOrder { get { return border_; } }

        public int WorkLeavesQty
        {
            // Example: 10 ordered, 3 filled and 2 cancelled leaves 5; a Rejected, Canceled or
            // Filled order reports 0 whatever the counters say.
            get { return IsFinished ? 0 : OrigQuantity - APFilledQuantity - canceledQty_; }
        }

        /// <summary>
        /// A cancel was asked for, or the order is done: it cannot be cancelled again.
        /// </summary>
        public bool isRptSubmitted
        {
            get { return OrderStatus == APOrderStatus.PendingCancel || IsFinished; }
        }

        private bool IsFinished
        {
            get { return OrderStatus == APOrderStatus.Rejected || OrderStatus == APOrderStatus.Canceled || OrderStatus == APOrderStatus.Filled; }
        }

        /// <summary>
        /// The order that replaces this one once its cancel (for a modify) is reported; AfterChgQty, when
        /// above 0, is its quantity.
        /// </summary>
        public SNewOrder AfterChgSOrder { get; private set; }
        public int AfterChgQty { get; private set; }

        /// <summary>
        /// Only records the follow-up order and quantity; nothing here sends it.
        /// </summary>
        public void ChgOrder(SNewOrder order, int workQty)
        {
            AfterChgSOrder = order;
            AfterChgQty = workQty;
        }

        /// <summary>
        /// Moves the working quantity to the order's new price type and price: the working broker order is
        /// cancelled and one made from it (BrokerOrder.CreateChgPriOrder) is sent.
        /// </summary>
        public void ChgPri(SNewOrder order)
        {
            BrokerOrder old = border_;
            int qty = WorkLeavesQty;
            // Nothing changes when no broker order was sent or nothing is left working; a null
            // from CreateChgPriOrder also leaves the order untouched.
            if (old == null || qty <= 0)
                return;
            BrokerOrder chg = old.CreateChgPriOrder((uint)qty, order.PType_, order.Price_);
            if (chg == null)
                return;
            // The old order is recorded before its cancel is sent, and border_ then moves to chg.
            // IsReplaced is therefore true for the old order when its cancel report is processed,
            // and its cancelled quantity is not counted against this order.
            replacedOrders_.Add(old);
            old.BrokerConnection.CancelOrder(old);
            OrigOrder = order;
            border_ = chg;
            string msgReject;
            // On a send failure border_ and OrigOrder already point to the new order and the
            // status is unchanged; only LastMessage and the log record the failure.
            if (!chg.BrokerConnection.SendNewOrder(chg, out msgReject))
            {
                LastMessage = msgReject;
                Owner.TradingCenter.WriteLogMsg(MessageLevel.Message, string.Format("[{0}:{1}]改價失敗:{2}", Owner.APTraderID, APOrderID, msgReject));
            }
        }

        internal void SetSent(BrokerOrder border)
        {
            border_ = border;
        }

        internal void SetHeld()
        {
            OrderStatus = APOrderStatus.Submitted;
        }

        internal void SetRejected(string message)
        {
            OrderStatus = APOrderStatus.Rejected;
            LastMessage = message ?? string.Empty;
        }

        /// <summary>
        /// A held order: cancelled here without the broker.
        /// </summary>
        internal void SetWashOutCanceled()
        {
            // Counts everything not yet filled as cancelled, so filled plus cancelled equals
            // OrigQuantity.
            canceledQty_ = OrigQuantity - APFilledQuantity;
            OrderStatus = APOrderStatus.Canceled;
        }

        internal void SetPendingCancel()
        {
            // A finished order stays finished; only live orders move to PendingCancel.
            if (!IsFinished)
                OrderStatus = APOrderStatus.PendingCancel;
        }

        private bool IsReplaced(BrokerOrder border)
        {
            // The current broker order is never treated as replaced, even if it also appears in
            // the list.
            return border != border_ && replacedOrders_.Contains(border);
        }

        //=================================================================
        // IMPLEMENT: IBrokerOrderOwner
        //-----------------------------------------------------------------
        public void OnBrokerOrderSubmitted(BrokerOrder border)
        {
            Owner.TradingCenter.Post(delegate
            {
                if (IsReplaced(border))
                    return;
                // Only the first submit report changes the status. Reports for a later replacement
                // order arrive with the status already past Sending and are forwarded with changed
                // false.
                bool changed = OrderStatus == APOrderStatus.Sending;
                if (changed)
                    OrderStatus = APOrderStatus.Submitted;
                Owner.TradingCenter.OnOrderSubmitted(Owner, changed, this, border);
            });
        }

        public void OnBrokerOrderRejected(BrokerOrder border)
        {
            Owner.TradingCenter.Post(delegate
            {
                if (IsReplaced(border))
                    return;
                // The rejection is applied even when a reject was already seen, and changed is
                // false only in that repeat case; a reject of the replacement sent by ChgPri
                // rejects the whole order.
                bool changed = OrderStatus != APOrderStatus.Rejected;
                SetRejected(border.LastMessage);
                Owner.TradingCenter.OnOrderReject(Owner, changed, this, border);
            });
        }

        public void OnBrokerOrderFilled(BrokerOrder border, int thisFilled, double thisFilledAmount)
        {
            Owner.TradingCenter.Post(delegate
            {
                // Fill reports are not filtered by IsReplaced, so quantity filled on a replaced
                // broker order still counts; empty fills are dropped.
                if (thisFilled <= 0)
                    return;
                APFilledQuantity += thisFilled;
                filledAmount_ += thisFilledAmount;
                // Example: 10 ordered, a fill of 4 for 400 gives last and average 100. A further 6
                // for 606 gives last 101, average 1006 / 10 = 100.6, and Filled.
                LastFillPrice = thisFilledAmount / thisFilled;
                AvgFillPrice = filledAmount_ / APFilledQuantity;
                // This overwrites any earlier status, Canceled included. Cancelled quantity is not
                // counted, so 4 filled of 10 stays PartiallyFilled even if the other 6 were
                // cancelled.
                OrderStatus = (APFilledQuantity < OrigQuantity) ? APOrderStatus.PartiallyFilled : APOrderStatus.Filled;
                Owner.TradingCenter.OnOrderFilled(Owner, true, this, border, thisFilled, thisFilledAmount);
            });
        }

        public void OnBrokerOrderCanceled(BrokerOrder border, int thisCanceled)
        {
            Owner.TradingCenter.Post(delegate
            {
                // The broker order that a price change replaced: its working quantity lives on in the new one.
                if (IsReplaced(border) || thisCanceled <= 0)
                    return;
                // Example: 10 ordered, 4 filled, then 6 cancelled leaves 0 and the order becomes
                // Canceled; cancelling only 3 adds to the counter without changing the status.
                canceledQty_ += thisCanceled;
                if (OrigQuantity - APFilledQuantity - canceledQty_ <= 0)
                    OrderStatus = APOrderStatus.Canceled;
                Owner.TradingCenter.OnOrderCanceled(Owner, true, this, border, thisCanceled);
            });
        }

        public void OnBrokerOrderTDayChanged(BrokerOrder border, int thisWorkingQty)
        {
            Owner.TradingCenter.Post(delegate
            {
                if (IsReplaced(border))
                    return;
                // Quantity still working when the trading day changes is counted as cancelled, and
                // the order ends Canceled. A finished order or a zero working quantity is reported
                // with changed false and no update.
                bool changed = thisWorkingQty > 0 && !IsFinished;
                if (changed)
                {
                    canceledQty_ += thisWorkingQty;
                    OrderStatus = APOrderStatus.Canceled;
                }
                Owner.TradingCenter.OnOrderTDayChanged(Owner, changed, this, border, thisWorkingQty);
            });
        }
    }
}
