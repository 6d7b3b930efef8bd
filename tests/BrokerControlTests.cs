/*
 * Tests that run SOLRATIXConnection end to end against the broker control, using an accounts file
 * and a ticks file written to a fresh temporary directory. The constructor writes both files,
 * names them in the YFORD_ACCOUNTS and QUOTE_TICKS environment variables, loads the market config
 * and makes a TestTradingCenter that records connection states and inventory reports. Connect
 * pumps messages until the connection settles as Connected or Disconnected. Tests then send orders
 * through account 1234567 and pump until the expected owner events arrive. Dispose disposes every
 * connection made, clears both variables and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fenvivia;
using FENBEREL.YF;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The broker connection (SOLRATIXConnection) driving the order control stand-in
    /// (stubs/BrokerControl): logon, orders, fills, cancels and the queries made on connect.
    /// Each test gets its own accounts file, hence its own trading-server state.
    /// </summary>
    public class BrokerControlTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance, so no two tests share files.
        /// </summary>
        private readonly string dir_ = Path.Combine(Path.GetTempPath(), "brokerctl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every connection made by Connect, kept so Dispose can close each one even when a test
        /// fails.
        /// </summary>
        private readonly List<SOLRATIXConnection> conns_ = new List<SOLRATIXConnection>();
        private readonly TestTradingCenter center_;

        private class TestTradingCenter : BaseTradingCenter
        {
            public readonly List<string> Inventory = new List<string>();
            public readonly List<string> States = new List<string>();

            public TestTradingCenter(string dir) : base(@"Software\FENBEREL-tests\BrokerControl", dir, "brokerctl")
            {
            }

            public override void OnBrokerConnectionState(BrokerConnection conn, BrokerConnectionState state, string message)
            {
                // Each entry is the state followed by its message; Logon_WrongPasswordRefused
                // looks for the server's error text here.
                States.Add(state + " " + message);
            }

            public override void OnAccReady(BrokerConnection conn, AccRecs accRecs)
            {
            }

            /// <summary>
            /// Records account number, symbol key and quantity only; the amount and the reset flag
            /// are not kept.
            /// </summary>
            public override void AddInventoryOutsideOrd(AccRec accRec, BrokerSymbol bsymb, InventoryKind invKind, int quantity, double amount, bool isResetQty)
            {
                Inventory.Add(string.Format("{0} {1} {2}", accRec.AccNo, bsymb.SymbolKey, quantity));
            }
        }

        public BrokerControlTests()
        {
            Directory.CreateDirectory(dir_);
            // Two accounts with flags 0x2 and 0x3, the second under sub-account 01, plus
            // earlier-day positions: two TXFA7 long and one CL2702 short.
            File.WriteAllLines(Path.Combine(dir_, "accounts.txt"), new[]
            {
                "user=A123456789", "password=demo1234",
                "account=F002000,1234567,,0x2", "account=F002000,7654321,01,0x3",
                "position=F,F002000,1234567,,TXFA7,2", "position=R,F002000,1234567,,CL2702,-1",
            });
            // Each line holds exchange, symbol, time, last, bid, ask and volume. TXFA7 ends at a
            // last price of 18004, and CL2702's ask is 71.31.
            File.WriteAllLines(Path.Combine(dir_, "ticks.txt"), new[]
            {
                "TAIFEX,TXFA7,2027/01/05 08:45:00,18000,17999,18001,120",
                "TAIFEX,TXFA7,2027/01/05 08:45:04,18004,18003,18005,158",
                "NYMEX,CL2702,2027/01/05 08:45:05,71.30,71.29,71.31,5030",
            });
            // Both variables are process-wide; Dispose sets them back to null.
            Environment.SetEnvironmentVariable("YFORD_ACCOUNTS", Path.Combine(dir_, "accounts.txt"));
            Environment.SetEnvironmentVariable("QUOTE_TICKS", Path.Combine(dir_, "ticks.txt"));
            // Market config is loaded before any connection is made.
            new Obbera.BrokerCreater().LoadMarketConfig();
            center_ = new TestTradingCenter(dir_);
        }

        public void Dispose()
        {
            foreach (SOLRATIXConnection conn in conns_)
                conn.Dispose();
            Environment.SetEnvironmentVariable("YFORD_ACCOUNTS", null);
            Environment.SetEnvironmentVariable("QUOTE_TICKS", null);
            try
            {
                Directory.Delete(dir_, true);
            }
            catch (IOException)
            {
            }
        }

        private SOLRATIXConnection Connect(string password)
        {
            // Only the password varies between tests; the user and password in the accounts file
            // are what the logon is checked against.
            var param = new BrokerConnectionParam(true, "元大期貨", "A123456789", password, "127.0.0.1:7000", string.Empty, string.Empty, string.Empty);
            var conn = new SOLRATIXConnection(param, center_);
            conns_.Add(conn);
            conn.Connect();
            // Pumps until either final state; the caller checks which one was reached.
            TradingCenterTests.Pump(() => conn.State == BrokerConnectionState.Connected || conn.State == BrokerConnectionState.Disconnected);
            return conn;
        }

        private static AccRec Account(SOLRATIXConnection conn, string accNo)
        {
            // Single throws if the account is missing or listed twice.
            return conn.AccRecs.Cast<AccRec>().Single(a => a.AccNo == accNo);
        }

        private static BrokerOrder Send(SOLRATIXConnection conn, RecordingOrderOwner owner, string symbolKey, OrderPType ptype, double price, int qty)
        {
            AccRec accRec = Account(conn, "1234567");
            BrokerSymbol bsymb = new BrokerSymbol(symbolKey);
            CreateBrokerOrderResult result;
            // Orders always go through account 1234567.
            BrokerOrder order = BrokerOrderCreaters.GetCreater(accRec, bsymb).CreateBrokerOrder(owner, accRec, bsymb, ptype, price, qty, OrderEType.New, out result);
            string reject;
            // The reject text becomes the failure message if the send is refused.
            Assert.True(conn.SendNewOrder(order, out reject), reject);
            return order;
        }

        [Fact]
        public void Logon_ListsAccountsWithFuturesMarkets()
        {
            SOLRATIXConnection conn = Connect("demo1234");

            Assert.Equal(BrokerConnectionState.Connected, conn.State);
            // Accounts come back in the order of the accounts file.
            Assert.Equal(new[] { "1234567", "7654321" }, conn.AccRecs.Cast<AccRec>().Select(a => a.AccNo));
            Assert.Equal("01", Account(conn, "7654321").SubNo);
            // Flags 3 give both futures markets; no stock market is loaded for this broker.
            Assert.Equal(AccMarket.TwFut | AccMarket.FrFut, Account(conn, "7654321").AccMarket);
        }

        [Fact]
        public void Logon_WrongPasswordRefused()
        {
            SOLRATIXConnection conn = Connect("wrong");

            Assert.Equal(BrokerConnectionState.Disconnected, conn.State);
            Assert.Contains(center_.States, s => s.Contains("lsPassError"));
            // A refused logon loads no accounts.
            Assert.Empty(conn.AccRecs.Cast<AccRec>());
        }

        [Fact]
        public void MarketOrder_FilledAtLastPrice()
        {
            SOLRATIXConnection conn = Connect("demo1234");
            RecordingOrderOwner owner = new RecordingOrderOwner();

            Send(conn, owner, "TXF.202701", OrderPType.MarketPrice, 0, 2);

            // Events are joined into the failure message so a timeout shows what did arrive.
            Assert.True(TradingCenterTests.Pump(() => owner.Events.Any(e => e.StartsWith("filled"))), string.Join("; ", owner.Events));
            // Filled at the last tick price: 2 * 18004 = 36008.
            Assert.Equal(new[] { "submitted", "filled 2 36008" }, owner.Events);
        }

        [Fact]
        public void WorkingLimitOrder_Canceled()
        {
            SOLRATIXConnection conn = Connect("demo1234");
            RecordingOrderOwner owner = new RecordingOrderOwner();

            // A buy limit at 70.5 sits below CL2702's ask of 71.31, so it does not fill and stays
            // working.
            BrokerOrder order = Send(conn, owner, "CL.202702", OrderPType.LimitPrice, 70.5, 1);
            Assert.True(TradingCenterTests.Pump(() => owner.Events.Contains("submitted")), string.Join("; ", owner.Events));
            Assert.True(order.IsWorkingOrder);

            conn.CancelOrder(order);

            // The cancel reports the whole unfilled quantity of 1.
            Assert.True(TradingCenterTests.Pump(() => owner.Events.Contains("canceled 1")), string.Join("; ", owner.Events));
            Assert.False(order.IsWorkingOrder);
        }

        [Fact]
        public void Queries_OnConnect_GivePositionsAndTodaysOrders()
        {
            SOLRATIXConnection first = Connect("demo1234");
            RecordingOrderOwner owner = new RecordingOrderOwner();
            // The market order fills; the limit at 17000 stays below the market and keeps working.
            Send(first, owner, "TXF.202701", OrderPType.MarketPrice, 0, 1);
            Send(first, owner, "TXF.202701", OrderPType.LimitPrice, 17000, 1);
            TradingCenterTests.Pump(() => owner.Events.Count(e => e == "submitted") == 2);

            // A second logon on the same server state runs the connect-time position and order
            // queries.
            SOLRATIXConnection second = Connect("demo1234");

            Assert.Equal(BrokerConnectionState.Connected, second.State);
            // Earlier days' positions from the server plus today's fill; foreign short stays short.
            Assert.Contains("1234567 TXF.202701 3", center_.Inventory);
            Assert.Contains("1234567 CL.202702 -1", center_.Inventory);
            // Both orders of today come back from the order query under their trading day and sequence number.
            string today = DateTime.Now.ToString("yyyyMMdd");
            // The working limit order was the second one sent today, so its sequence number is
            // 000002.
            Assert.True(second.AccTDayOrderKeys_.Contains(Account(second, "1234567"), int.Parse(today), "000002"));
        }
    }
}
