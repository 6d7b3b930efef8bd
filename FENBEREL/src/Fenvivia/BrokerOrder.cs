// Broker results and reports as BrokerOrder reads them (what a broker API stand-in must give):
//   result (reply of a send or cancel, and the asynchronous result that follows it): "key|code|message"
//     key     = "id=<request id>" or the original order key (SOLRATIXOrder.ParseResult)
//     code    = 0 (any number of zeros, or empty) accepted; any other number, or text, refused: message says why
//     message = for an accepted new order: its sequence number, the one its reports carry (ASCII letters and
//               digits only); may be empty in the immediate reply and given in the asynchronous result.
//               Example: "id=57|0|000123".
//   report  = trading day yyyyMMdd, sequence number, order number, error code (empty or 0 = OK) and message,
//             total cancelled quantity, total filled quantity and average fill price (totals so far).
//   fill    = trading day, sequence number, order number, total filled quantity and average price so far
//             (MatchRptType.Summary).
//   Results, reports and fills come after the call that caused them has returned.
// Persistent string (GetPersistentString / Restore): PersistentBuilder fields
//   RestorerName;SymbolKey;<BrokerOrder fields>;<fields the order class appends in BuildPersistentString>
using System;
using System.Collections.Generic;
using System.Globalization;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    /// <summary>
    /// One order sent to a broker: what was asked (side, quantity, price, open/close kind), what the broker
    /// answered (result code and message, order number, trading day and sequence number) and what happened
    /// (fills, cancels, reject, trading-day change). Each change the broker reports goes to the owner once.
    /// </summary>
    public class BrokerOrder
    {
        private static readonly Dictionary<string, BrokerOrderRestoreHandler> restorers_ = new Dictionary<string, BrokerOrderRestoreHandler>();

        private bool sent_;
        private bool submitted_;
        private bool rejected_;
        private bool tdayChanged_;
        private bool cancelPending_;
        /// <summary>
        /// Set by BrokerConnection.SendNewOrder while the send runs: a refusal then is its return value, not a report.
        /// </summary>
        internal bool syncSending_;

        private void Init(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int qty, OrderEType etype)
        {
            BrokerOrderOwner = owner;
            AccRec = accRec;
            BrokerSymbol = bsymb;
            BrokerSymbolKey = bsymb.SymbolKey;
            BrokerConnection = (accRec == null) ? null : accRec.BrokerConnection;
            OrigQuantity = Math.Abs(qty);
            StrOrigBS = (qty < 0) ? "S" : "B";
            StrBSCode1 = StrOrigBS;
            // The second leg of a spread goes the other way.
            StrBSCode2_ = bsymb.HasLeg2 ? ((qty < 0) ? "B" : "S") : string.Empty;
            OrigEType = etype;
        }

        /// <summary>
        /// Restores an order from the fields BuildPersistentString wrote (after the restorer name and symbol key).
        /// </summary>
        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, PersistentSplitter ps)
        {
            Init(owner, accRec, bsymb, 0, OrderEType.None);
            StrOrigBS = ps.FetchStr();
            OrigQuantity = FetchInt(ps);
            OrigPrice = FetchDouble(ps);
            StpLmtPrice = FetchDouble(ps);
            OrigEType = (OrderEType)FetchInt(ps);
            ChgNewPtype = (OrderPType)FetchInt(ps);
            StrBSCode1 = ps.FetchStr();
            StrBSCode2_ = ps.FetchStr();
            OrderNo = ps.FetchStr();
            int tday = FetchInt(ps);
            string seqNo = ps.FetchStr();
            int flags = FetchInt(ps);
            sent_ = (flags & 1) != 0;
            submitted_ = (flags & 2) != 0;
            rejected_ = (flags & 4) != 0;
            tdayChanged_ = (flags & 8) != 0;
            FilledQuantity = FetchInt(ps);
            FilledAmount = FetchDouble(ps);
            CanceledQuantity = FetchInt(ps);
            ResultCode = FetchInt(ps);
            LastMessage = ps.FetchStr();
            OrigOrderKey = ps.FetchStr();
            AmendOrderKey = ps.FetchStr();
            FDayYYYYMMDD = FetchInt(ps);
            StrLastTime = ps.FetchStr();
            SetOrderKey(tday, seqNo);
        }

        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, double pri, int qty, OrderEType etype)
        {
            Init(owner, accRec, bsymb, qty, etype);
            OrigPrice = pri;
            // The callers give one price; a stop-limit order's limit is its stop price.
            StpLmtPrice = pri;
        }

        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int qty)
        {
            Init(owner, accRec, bsymb, qty, OrderEType.None);
        }

        public BrokerOrder(IBrokerOrderOwner owner, AccRec accRec, BrokerSymbol bsymb, int qty, OrderEType etype)
        {
            Init(owner, accRec, bsymb, qty, etype);
        }

        #region persistence
        private static int FetchInt(PersistentSplitter ps)
        {
            int i;
            int.TryParse(ps.FetchStr(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
            return i;
        }

        private static double FetchDouble(PersistentSplitter ps)
        {
            double d;
            double.TryParse(ps.FetchStr(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            return d;
        }

        private static string Str(IConvertible v)
        {
            return v.ToString(CultureInfo.InvariantCulture);
        }

        public static void AddRestorer(string persistentName, BrokerOrderRestoreHandler handler)
        {
            lock (restorers_)
                restorers_[persistentName] = handler;
        }

        /// <summary>
        /// Rebuilds an order from GetPersistentString through the restorer registered under its name; null when
        /// no restorer has that name. A restored order with a trading day and sequence number is known to its
        /// account again (AccRec.TryGetBrokerOrder), so the next order query updates it.
        /// </summary>
        public static BrokerOrder Restore(IBrokerOrderOwner owner, AccRec accRec, string persistent)
        {
            PersistentSplitter ps = new PersistentSplitter(persistent);
            string name = ps.FetchStr();
            string symbolKey = ps.FetchStr();
            BrokerOrderRestoreHandler handler = null;
            lock (restorers_)
            {
                if (name == null || !restorers_.TryGetValue(name, out handler))
                    return null;
            }
            if (string.IsNullOrEmpty(symbolKey))
                return null;
            return handler(owner, accRec, new BrokerSymbol(symbolKey), ps);
        }

        public string GetPersistentString()
        {
            PersistentBuilder sb = new PersistentBuilder();
            sb.Append(RestorerName);
            sb.Append(BrokerSymbolKey);
            BuildPersistentString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Writes the fields the restore constructor reads, in the same order; subclasses append theirs after.
        /// </summary>
        protected virtual void BuildPersistentString(PersistentBuilder sb)
        {
            sb.Append(StrOrigBS);
            sb.Append(Str(OrigQuantity));
            sb.Append(OrigPrice.ToString("R", CultureInfo.InvariantCulture));
            sb.Append(StpLmtPrice.ToString("R", CultureInfo.InvariantCulture));
            sb.Append(Str((int)OrigEType));
            sb.Append(Str((int)ChgNewPtype));
            sb.Append(StrBSCode1);
            sb.Append(StrBSCode2_);
            sb.Append(OrderNo);
            sb.Append(Str(TDay));
            sb.Append(SeqNo);
            sb.Append(Str((sent_ ? 1 : 0) | (submitted_ ? 2 : 0) | (rejected_ ? 4 : 0) | (tdayChanged_ ? 8 : 0)));
            sb.Append(Str(FilledQuantity));
            sb.Append(FilledAmount.ToString("R", CultureInfo.InvariantCulture));
            sb.Append(Str(CanceledQuantity));
            sb.Append(Str(ResultCode));
            sb.Append(LastMessage);
            sb.Append(OrigOrderKey);
            sb.Append(AmendOrderKey);
            sb.Append(Str(FDayYYYYMMDD));
            sb.Append(StrLastTime);
        }

        /// <summary>
        /// The name its restorer is registered under (BrokerOrder.AddRestorer).
        /// </summary>
        public virtual string RestorerName
        {
            get { return GetType().Name; }
        }
        #endregion

        /// <summary>
        /// A new order for the same account, symbol, side and kind at another price type and price; the broker's
        /// order classes make it.
        /// </summary>
        public virtual BrokerOrder CreateChgPriOrder(uint qty, OrderPType ptype, double newPri)
        {
            return null;
        }

        public IBrokerOrderOwner BrokerOrderOwner { get; private set; }
        public AccRec AccRec { get; private set; }
        public BrokerSymbol BrokerSymbol { get; private set; }
        public string BrokerSymbolKey { get; private set; }
        public BrokerConnection BrokerConnection { get; internal set; }

        /// <summary>
        /// Unsigned; the side is StrOrigBS ("B" or "S"), given by the sign of the quantity the order was made with.
        /// </summary>
        public int OrigQuantity { get; private set; }
        public double OrigPrice { get; private set; }
        public double StpLmtPrice { get; private set; }
        public OrderPType ChgNewPtype { get; set; }
        public OrderEType OrigEType { get; private set; }
        public string StrOrigBS { get; private set; }
        public OrderSide Side
        {
            get { return (StrOrigBS == "S") ? OrderSide.Sell : OrderSide.Buy; }
        }
        public string StrBSCode1 { get; private set; }
        public string StrBSCode2
        {
            get { return StrBSCode2_; }
        }
        public string StrBSCode2_;

        public string OrderNo { get; set; }
        public string OrigOrderKey { get; set; }
        public string AmendOrderKey { get; set; }
        public string StrLastTime { get; set; }
        public int FDayYYYYMMDD { get; set; }
        /// <summary>
        /// Trading day (yyyyMMdd) and sequence number the broker reports the order under; 0 / null until known.
        /// </summary>
        public int TDay { get; private set; }
        public string SeqNo { get; private set; }

        public int ResultCode { get; private set; }
        public string LastMessage { get; private set; }
        public int FilledQuantity { get; private set; }
        public double FilledAmount { get; private set; }
        public int CanceledQuantity { get; private set; }
        public int LeavesQuantity
        {
            get { return Math.Max(0, OrigQuantity - FilledQuantity - CanceledQuantity); }
        }
        public bool IsCancelPending
        {
            get { return cancelPending_; }
        }

        /// <summary>
        /// Sent, not refused, not past its trading day, and with quantity left.
        /// </summary>
        public bool IsWorkingOrder
        {
            get { return sent_ && !rejected_ && !tdayChanged_ && LeavesQuantity > 0; }
        }

        /// <summary>
        /// Records the key the broker reports the order under; once both parts are known the account finds it.
        /// </summary>
        internal void SetOrderKey(int tday, string seqNo)
        {
            if (string.IsNullOrEmpty(seqNo))
                return;
            SeqNo = seqNo;
            if (tday > 0)
                TDay = tday;
            if (TDay > 0 && AccRec != null)
                AccRec.AddBrokerOrder(TDay, SeqNo, this);
        }

        internal void SetSent()
        {
            sent_ = true;
        }

        internal bool SetCancelPending(bool pending)
        {
            bool old = cancelPending_;
            cancelPending_ = pending;
            return old;
        }

        /// <summary>
        /// Empty or all zeros is 0; any other text that is not a number is -1.
        /// </summary>
        private static int ParseCode(string code)
        {
            code = (code ?? string.Empty).Trim();
            if (code.Length == 0)
                return 0;
            int i;
            return int.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : -1;
        }

        private static bool IsSeqNo(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            foreach (char c in s)
            {
                if (c > 127 || !char.IsLetterOrDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A broker result for this order. Accepted: the order is submitted (a new order's result also names its
        /// sequence number). Refused: a new order is rejected; a cancel just failed (the order keeps working);
        /// a report refuses a pending cancel, or else rejects an order with no fills.
        /// </summary>
        public void SetResult(string code, string message, BrokerResultType resultType)
        {
            ResultCode = ParseCode(code);
            LastMessage = (message ?? string.Empty).Trim();
            if (ResultCode == 0)
            {
                if (resultType == BrokerResultType.SendingNew && string.IsNullOrEmpty(SeqNo) && IsSeqNo(LastMessage))
                    SetOrderKey(TDay, LastMessage);
                if (!syncSending_)
                    SetSubmitted();
                return;
            }
            switch (resultType)
            {
                case BrokerResultType.SendingCancel:
                    cancelPending_ = false;
                    break;
                case BrokerResultType.SendingNew:
                    // A cancel's result read as a new order's (its reply carried a request ID) only fails the cancel.
                    if (cancelPending_)
                        cancelPending_ = false;
                    else
                        SetRejected();
                    break;
                default:
                    if (cancelPending_)
                        cancelPending_ = false;
                    else if (FilledQuantity == 0)
                        SetRejected();
                    break;
            }
        }

        /// <summary>
        /// What a result or report with this order number answers now: a pending cancel, the new order's sending
        /// (not yet submitted), or the order's status.
        /// </summary>
        public BrokerResultType GuessCurrentResultType(string orderNo)
        {
            if (cancelPending_)
                return BrokerResultType.SendingCancel;
            if (!submitted_)
                return BrokerResultType.SendingNew;
            return BrokerResultType.OnOrderStatus;
        }

        private void SetSubmitted()
        {
            if (submitted_ || rejected_)
                return;
            submitted_ = true;
            if (BrokerOrderOwner != null)
                BrokerOrderOwner.OnBrokerOrderSubmitted(this);
        }

        private void SetRejected()
        {
            if (rejected_ || tdayChanged_)
                return;
            rejected_ = true;
            cancelPending_ = false;
            if (!syncSending_ && BrokerOrderOwner != null)
                BrokerOrderOwner.OnBrokerOrderRejected(this);
        }

        /// <summary>
        /// Refuses an order that is not of this broker's classes; returns the message for the caller.
        /// </summary>
        public string SetUnknowBrokerOrder(string brokerName)
        {
            ResultCode = -1;
            LastMessage = string.Format("委託單不是{0}的委託", brokerName);
            SetRejected();
            return LastMessage;
        }

        /// <summary>
        /// Refusal of a send that BrokerConnection.SendNewOrder returns to its caller (the owner is not called).
        /// </summary>
        internal void SetSendRefused(string message)
        {
            if (ResultCode == 0)
                ResultCode = -1;
            LastMessage = message;
            rejected_ = true;
        }

        /// <summary>
        /// The broker no longer lists this working order for the trading day: its working quantity goes to the owner.
        /// </summary>
        internal void SetTDayChanged()
        {
            if (tdayChanged_)
                return;
            int workingQty = LeavesQuantity;
            tdayChanged_ = true;
            cancelPending_ = false;
            if (BrokerOrderOwner != null)
                BrokerOrderOwner.OnBrokerOrderTDayChanged(this, workingQty);
        }

        /// <summary>
        /// The broker's total cancelled quantity; only an increase is reported (as the increase).
        /// </summary>
        public void SetTotalCanceledQuantity(int qty)
        {
            if (qty <= CanceledQuantity)
                return;
            int thisCanceled = qty - CanceledQuantity;
            SetSubmitted();
            CanceledQuantity = qty;
            cancelPending_ = false;
            if (BrokerOrderOwner != null)
                BrokerOrderOwner.OnBrokerOrderCanceled(this, thisCanceled);
        }

        public void SetTotalCanceledQuantity(string qty)
        {
            int n;
            if (int.TryParse((qty ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) && n > 0)
                SetTotalCanceledQuantity(n);
        }

        /// <summary>
        /// Quantity, and quantity times average price, of a fill report; 0 for what does not parse.
        /// </summary>
        public static void CalcMatchAmount(string dealQty, string avgPrice, out int qty, out double amount)
        {
            double price;
            if (!int.TryParse((dealQty ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out qty))
                qty = 0;
            if (!double.TryParse((avgPrice ?? string.Empty).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out price))
                price = 0;
            amount = qty * price;
        }

        /// <summary>
        /// A fill: Summary gives the totals so far, so only the part beyond what was known is reported.
        /// </summary>
        public void SetOrderMatch(int qty, double amount, MatchRptType type)
        {
            int thisFilled = qty;
            double thisAmount = amount;
            if (type == MatchRptType.Summary)
            {
                thisFilled = qty - FilledQuantity;
                thisAmount = amount - FilledAmount;
            }
            if (thisFilled <= 0)
                return;
            SetSubmitted();
            FilledQuantity += thisFilled;
            FilledAmount += thisAmount;
            if (BrokerOrderOwner != null)
                BrokerOrderOwner.OnBrokerOrderFilled(this, thisFilled, thisAmount);
        }

        public void SetOrderMatchSummary(string dealQty, string avgPrice)
        {
            int qty;
            double amount;
            CalcMatchAmount(dealQty, avgPrice, out qty, out amount);
            SetOrderMatch(qty, amount, MatchRptType.Summary);
        }
    }
}
