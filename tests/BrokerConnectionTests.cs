/*
 * Tests of broker order and connection rules with no broker control attached. Each test builds an
 * AccRec with the creaters for its markets and creates orders at a fixed price of 18000 through
 * BrokerOrderCreaters.GetCreater. Replies are fed straight to ParseResult, and every owner
 * callback lands in RecordingOrderOwner.Events, so a test can compare the whole event list.
 * QueryConnection counts order queries and leaves each one outstanding, so the test decides when
 * the connection becomes connected. The owner_ and rows_ fields belong to the test instance, and
 * xUnit makes a new instance for each test, so events do not carry over between tests.
 */
using System.Collections.Generic;
using Fenvivia;
using FENBEREL.YF;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Records what a broker order tells its owner, one line per call.
    /// </summary>
    internal class RecordingOrderOwner : IBrokerOrderOwner
    {
        /// <summary>
        /// Callbacks are appended in call order, and tests compare the whole list, so both the
        /// order and the exact text of each entry matter.
        /// </summary>
        public readonly List<string> Events = new List<string>();
        public void OnBrokerOrderSubmitted(BrokerOrder border) { Events.Add("submitted"); }
        /// <summary>
        /// LastMessage is included so a test can see the server's error text for a rejected order.
        /// </summary>
        public void OnBrokerOrderRejected(BrokerOrder border) { Events.Add("rejected " + border.LastMessage); }
        /// <summary>
        /// Both values are for this fill alone, not running totals; ResultsAsTheConnectionReadsThem
        /// shows how they are derived from cumulative summaries.
        /// </summary>
        public void OnBrokerOrderFilled(BrokerOrder border, int thisFilled, double thisFilledAmount) { Events.Add(string.Format("filled {0} {1}", thisFilled, thisFilledAmount)); }
        public void OnBrokerOrderCanceled(BrokerOrder border, int thisCanceled) { Events.Add("canceled " + thisCanceled); }
        public void OnBrokerOrderTDayChanged(BrokerOrder border, int thisWorkingQty) { Events.Add("tday " + thisWorkingQty); }
    }

    /// <summary>
    /// Rules of the broker side that need no broker control: order persistence by restorer name, results as
    /// SOLRATIXOrder.ParseResult reads them, the markets the creaters refuse, and the connection's query count.
    /// </summary>
    public class BrokerConnectionTests
    {
        /// <summary>
        /// A connection whose order query is answered by the test.
        /// </summary>
        private class QueryConnection : BrokerConnection
        {
            /// <summary>
            /// The number of QueryOrders calls, one for each account query the base class starts.
            /// </summary>
            public int Queries;

            /// <summary>
            /// Fixed parameters and a null second argument; the tests drive state only through
            /// SetAccReady and AdjQueryingRequestsCount.
            /// </summary>
            public QueryConnection() : base(new BrokerConnectionParam(true, "test", "u", "p", "localhost:1", "", "", ""), null)
            {
            }

            /// <summary>
            /// No reply ever comes, so each query stays counted until the test calls
            /// AdjQueryingRequestsCount(-1) for it; with two accounts, two such calls are needed
            /// before IsConnected turns true.
            /// </summary>
            protected override void QueryOrders(AccRec accRec)
            {
                Queries++;
                AdjQueryingRequestsCount(1);
            }
        }

        /// <summary>
        /// Every order made by Create reports to this one owner, including orders in different
        /// accounts.
        /// </summary>
        private readonly RecordingOrderOwner owner_ = new RecordingOrderOwner();

        /// <summary>
        /// The branch is always F002000 and the sub-account is empty; the creaters are chosen from
        /// the market flags, so a market left out here has no creater.
        /// </summary>
        private static AccRec MakeAccRec(string accNo, AccMarket market)
        {
            AccRec accRec = new AccRec("F002000", accNo, "", market);
            accRec.OrderCreaters = SOLRATIXOrderCreaters.Creaters.CreateAccCreaters(market);
            return accRec;
        }

        /// <summary>
        /// Returns null with AccMarketNotSupport when the account has no creater for the symbol.
        /// Otherwise the creater sets result, which may still be a refusal with a null order.
        /// </summary>
        private BrokerOrder Create(AccRec accRec, string symbol, OrderPType ptype, int qty, out CreateBrokerOrderResult result)
        {
            BrokerSymbol bsymb = new BrokerSymbol(symbol);
            BrokerOrderCreater creater = BrokerOrderCreaters.GetCreater(accRec, bsymb);
            // Preset so the out value is defined when no creater exists; the creater overwrites it
            // otherwise.
            result = CreateBrokerOrderResult.AccMarketNotSupport;
            return (creater == null) ? null : creater.CreateBrokerOrder(owner_, accRec, bsymb, ptype, 18000, qty, OrderEType.New, out result);
        }

        [Fact]
        public void OrderRestoredByRestorerName()
        {
            AccRec accRec = MakeAccRec("1111111", AccMarket.TwFut);
            CreateBrokerOrderResult result;
            // A quantity of -2 is a sell of two: the restored order reports "S" and, after one lot
            // is filled, leaves 1.
            SOLRATIXOrder order = (SOLRATIXOrder)Create(accRec, "TXF.202701", OrderPType.Limit, -2, out result);
            // Restore looks up the name at the head of the persistent string among registered
            // restorers; an unregistered name yields null, as the last assertion shows.
            BrokerOrder.AddRestorer(SOLRATIXOrderFut.PersistentName, (o, a, b, ps) => new SOLRATIXOrderFut(o, a, b, ps));

            // A reply in the form key|code|sequence; the last field becomes the SeqNo used in the
            // order key below.
            Assert.True(order.ParseResult("A0001|00000000|000001", BrokerResultType.SendingNew));
            order.SetOrderMatchSummary("1", "18000");
            // The order key is the trading day plus the sequence number, and TryGetBrokerOrder
            // finds the restored order by that key.
            order.SetOrderKey(20270105, order.SeqNo);
            string persistent = order.GetPersistentString();

            // Restored with a null owner; the string alone must carry the side, quantity, fill and
            // key.
            BrokerOrder restored = BrokerOrder.Restore(null, accRec, persistent);
            Assert.IsType<SOLRATIXOrderFut>(restored);
            // Restoring and saving again must give back the same string.
            Assert.Equal(persistent, restored.GetPersistentString());
            Assert.Equal("S", restored.StrOrigBS);
            Assert.Equal(1, restored.LeavesQuantity);
            // Restoring also registers the order in the account under its trading day and sequence
            // number.
            Assert.Same(restored, accRec.TryGetBrokerOrder(20270105, "000001"));
            Assert.Null(BrokerOrder.Restore(null, accRec, "NoSuchRestorer;TXF.202701;B;1"));
        }

        [Fact]
        public void ResultsAsTheConnectionReadsThem()
        {
            AccRec accRec = MakeAccRec("2222222", AccMarket.TwFut);
            CreateBrokerOrderResult result;
            SOLRATIXOrder order = (SOLRATIXOrder)Create(accRec, "TXF.202701", OrderPType.Limit, 3, out result);

            // Unparsable replies: the connection refuses the send.
            Assert.False(order.ParseResult(null, BrokerResultType.SendingNew));
            // Neither a null reply nor one without the key|code|sequence fields is accepted.
            Assert.False(order.ParseResult("id=5|0", BrokerResultType.SendingNew));

            // The asynchronous result: accepted, names the sequence number; later fills are totals.
            Assert.True(order.ParseResult("A0002|00000000|000002", BrokerResultType.SendingNew));
            Assert.Equal(0, order.ResultCode);
            // The first reply field is taken as the original order key and the third as the
            // sequence number.
            Assert.Equal("A0002", order.OrigOrderKey);
            Assert.Equal("000002", order.SeqNo);
            order.SetSent();
            // Match summaries carry the cumulative filled quantity and price. The first one
            // reports a fill of 1 for 100.
            order.SetOrderMatchSummary("1", "100");
            // The same totals again report nothing, so the event list holds no second entry for
            // it.
            order.SetOrderMatchSummary("1", "100");
            Assert.True(order.IsWorkingOrder);
            // Totals move from 1 at 100 to 3 at 101, so this call reports 3-1=2 lots and
            // 3*101-100=203; all 3 lots are now filled, so the order stops working.
            order.SetOrderMatchSummary("3", "101");
            Assert.False(order.IsWorkingOrder);

            // A server error is mapped to its own result code and rejects a new order.
            SOLRATIXOrder other = (SOLRATIXOrder)Create(accRec, "TXF.202701", OrderPType.Limit, 1, out result);
            // An empty key and a nonzero code with a message: the reply still parses, but the
            // order is rejected and the owner gets the message.
            Assert.True(other.ParseResult("|90000101|尚未登入", BrokerResultType.SendingNew));
            Assert.NotEqual(0, other.ResultCode);

            // Both orders report to owner_, so their events appear in a single list in the order
            // they happened.
            Assert.Equal(new[] { "submitted", "filled 1 100", "filled 2 203", "rejected 尚未登入" }, owner_.Events);
        }

        /// <summary>
        /// One entry per parsed row: the row's account key, a space, then its OSEQ_NO.
        /// </summary>
        private readonly List<string> rows_ = new List<string>();

        /// <summary>
        /// Its signature must match the private delegate TRptParsedHandler, which is bound to it by
        /// reflection, so neither its name nor its parameter types can change on their own.
        /// </summary>
        private void OnRow(object values, AccRec accRec)
        {
            rows_.Add(accRec.AccKey + " " + ((IDictionary<string, string>)values)["OSEQ_NO"]);
        }

        /// <summary>
        /// An order query result as SOLRATIXConnection splits it into rows: a repeated key starts the next row,
        /// and the last row counts with or without a separator after it.
        /// </summary>
        [Fact]
        public void QueryResultRowsReachTheHandler()
        {
            // Registers account 7777777 under branch F002000, so the branch and account fields in
            // the rows name a known account; the AccRecs object itself is not kept.
            new AccRecs().SetPersistentString("F002000,7777777,,2", null);
            System.Type connType = typeof(AccRec).Assembly.GetType("FENBEREL.YF.SOLRATIXConnection", true);
            System.Type valuesType = connType.GetNestedType("TTagValue", System.Reflection.BindingFlags.NonPublic);
            // The handler delegate is bound to this test instance's OnRow, so rows land in rows_.
            System.Delegate handler = System.Delegate.CreateDelegate(connType.GetNestedType("TRptParsedHandler", System.Reflection.BindingFlags.NonPublic), this, GetType().GetMethod("OnRow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic));
            // Picks the Parse overload that takes a handler, an int and the raw reply text.
            System.Reflection.MethodInfo parse = valuesType.GetMethod("Parse", new[] { handler.GetType(), typeof(int), typeof(string) });
            // Two rows with no separator after the last one; the second BHNO starts the second
            // row.
            const string rows = "BHNO=F002000|ACNO=7777777|SUBA=|OSEQ_NO=000001|BHNO=F002000|ACNO=7777777|SUBA=|OSEQ_NO=000002";

            parse.Invoke(System.Activator.CreateInstance(valuesType, true), new object[] { handler, 2, rows });
            // The same rows with a trailing separator must yield the same two rows, not an extra
            // empty one.
            parse.Invoke(System.Activator.CreateInstance(valuesType, true), new object[] { handler, 2, rows + "|" });

            // The last six characters are the sequence number: each call gives 000001 and then
            // 000002.
            Assert.Equal(new[] { "000001", "000002", "000001", "000002" }, rows_.ConvertAll(r => r.Substring(r.Length - 6)));
            // AccKey joins branch, account and an empty sub-account with dashes, and OnRow adds
            // the space.
            Assert.All(rows_, r => Assert.StartsWith("F002000-7777777- ", r));
        }

        [Fact]
        public void CreatersRefuseStockDomesticStopAndForeignSpread()
        {
            CreateBrokerOrderResult result;
            // Flags for both stock and domestic futures on one account.
            AccRec stockAndFut = MakeAccRec("3333333", AccMarket.TwStk | AccMarket.TwFut);
            Assert.Null(Create(stockAndFut, "2330", OrderPType.Limit, 1, out result));
            // The result is not the preset AccMarketNotSupport, so a creater was found for the
            // stock symbol and refused it.
            Assert.Equal(CreateBrokerOrderResult.NoRollOverOrder, result);

            // A domestic stop order is made, but refused before it reaches the broker control.
            SOLRATIXOrder stop = (SOLRATIXOrder)Create(stockAndFut, "TXF.202701", OrderPType.Stop, 1, out result);
            Assert.Equal(CreateBrokerOrderResult.ResultOK, result);
            // SendNewOrder returns a reply string without a broker control; it parses, but its
            // nonzero code marks the stop order as refused.
            Assert.True(stop.ParseResult(stop.SendNewOrder(null), BrokerResultType.SendingNew));
            Assert.NotEqual(0, stop.ResultCode);

            // Foreign futures: an account without them has no creater; a spread is refused.
            Assert.Null(Create(stockAndFut, "CL.202702", OrderPType.Limit, 1, out result));
            // A symbol with two legs split by "/" is a spread: the creater exists but refuses it
            // with NoSpreadOrder.
            Assert.Null(Create(MakeAccRec("4444444", AccMarket.FrFut), "CL.202702/CL.202703", OrderPType.Limit, 1, out result));
            Assert.Equal(CreateBrokerOrderResult.NoSpreadOrder, result);
        }

        [Fact]
        public void ConnectedWhenQueriesAnsweredAndUnlistedOrdersChangeTDay()
        {
            QueryConnection conn = new QueryConnection();
            AccRecs accRecs = new AccRecs();
            accRecs.SetPersistentString("F002000,5555555,,2;F002000,6666666,,2", null);
            string msgReject;
            CreateBrokerOrderResult result;
            BrokerOrder order = Create(MakeAccRec("5555555", AccMarket.TwFut), "TXF.202701", OrderPType.Limit, 2, out result);
            // Sending before the connection is up fails with a reason and tells the owner nothing.
            Assert.False(conn.SendNewOrder(order, out msgReject));
            Assert.NotEmpty(msgReject);
            Assert.Empty(owner_.Events);

            // An order still working from an earlier session.
            BrokerOrder old = Create(order.AccRec, "TXF.202701", OrderPType.Limit, 2, out result);
            old.SetSent();
            // Keyed to an earlier trading day than any order the queries could list.
            old.SetOrderKey(20270104, "000009");
            // Placed in the working list directly, as if it had been restored from an earlier
            // session.
            conn.WorkingOrders_.AddBrokerOrder(old);

            // One order query per account, two here, and the state stays Inited while both are
            // outstanding.
            conn.SetAccReady(accRecs);
            Assert.Equal(2, conn.Queries);
            Assert.Equal(BrokerConnectionState.Inited, conn.State);
            conn.AdjQueryingRequestsCount(-1);
            Assert.False(conn.IsConnected);
            // The connection is connected only once the count of outstanding queries is back to
            // zero.
            conn.AdjQueryingRequestsCount(-1);
            Assert.True(conn.IsConnected);
            // The old order was not listed by any query, so on connect its owner hears a
            // trading-day change with its working quantity of 2, and nothing more.
            Assert.Equal(new[] { "tday 2" }, owner_.Events);
            // After that change the order no longer counts as working, so it cannot be canceled.
            Assert.Equal(BrokerCancelState.NotWorkingOrder, conn.CancelOrder(old));
        }
    }
}
