/*
 * Runs the plug-in's trading path end to end with a Recorder in place of the host. The constructor
 * writes a ticks file, points QUOTE_TICKS and NOTIFY_OUTBOX at temporary files and saves one
 * broker connection entry under ImplFENBEREL.CommonRegKey; Start initialises, waits for the quote
 * logon and optionally connects; tests then place, cancel or modify orders and wait with Pump for
 * the expected host calls. Later tests drive WashMachine, MCTrader, OutsideOrdPosInfo and
 * BrokerConnectionsTradingCenter directly. Dispose uninitialises the plug-in, deletes both files
 * and removes the close-check value and the Strategies key tests write, so the next test starts
 * from the saved connection entry alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ATPluginInterface;
using FENBEREL.YF;
using Fenvivia;
using Xunit;

// The stand-ins take their files from process-wide environment variables: test classes must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The trading jobs through the plug-in as the host calls it, with the broker control stand-in (its default
    /// accounts file) and the quote stand-in on a ticks file of the test's own. The broker connection parameters
    /// that a login would store are seeded here.
    /// </summary>
    public class TradingCenterTests : IDisposable
    {
        private const string Txf = "1|TAIFEX|TXFA7|2027/01/20|200|TXF";
        /// <summary>
        /// Same branch, account and sub-account as Params(), joined with '-' like an AccRec key.
        /// </summary>
        private const string Account = "F002000-7654321-01";

        /// <summary>
        /// New temporary files for each test, since xUnit builds an instance per test.
        /// </summary>
        private readonly string ticks_ = Path.GetTempFileName();
        private readonly string outbox_ = Path.GetTempFileName();
        private readonly Recorder host_ = new Recorder();
        private ImplFENBEREL plugin_;

        private class Recorder : MTPA_HOST_ITradingPluginEvents, MTPA_HOST_ITradingPluginEvents3
        {
            /// <summary>
            /// Each callback adds one line starting with "order", "position", "state" or
            /// "accounts"; tests match by prefix so they can leave out trailing fields.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            private void Add(string s)
            {
                lock (Calls) Calls.Add(s);
            }

            public bool Has(string prefix)
            {
                lock (Calls) return Calls.Any(s => s.StartsWith(prefix));
            }

            public int Count(string prefix)
            {
                lock (Calls) return Calls.Count(s => s.StartsWith(prefix));
            }

            /// <summary>
            /// Used as the assertion message, so a failed wait shows every call received.
            /// </summary>
            public override string ToString()
            {
                lock (Calls) return string.Join("\n", Calls);
            }

            public void OnRealTime(string BrokerSymbolName, MTPA_RTPriceType PriceType, double Value) { }
            public void OnMessage(MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text) { }
            public void OnAccountUpdates(string Account, MTPA_AccountAttribites Attribute, double Value) { }
            public void OnPositionUpdates(string BrokerSymbolName, string Account, MTPA_PositionAttribites Attribute, double Value) { }
            public void OnMessage(int TraderID, MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text) { }

            public void OnMarketPosition(string BrokerSymbolName, string Account, int Position, double AvgPrice)
            {
                Add(string.Format("position {0} {1} {2} {3}", Account, BrokerSymbolName, Position, AvgPrice));
            }

            public void OnConnectionState(MTPA_ConnectionState State, string Message)
            {
                Add(string.Format("state {0} {1}", State, Message));
            }

            public void OnAccountListChanged(string[] Accounts)
            {
                Add("accounts " + string.Join(",", Accounts));
            }

            public void OnOrderState(string BrokerSymbolName, string Account, int OrderID, MTPA_SOrder3 Order, MTPA_OrdrsStatus Status, int FilledContracts, double AvgFillPrice, double LastFillPrice, string BrokerSpecificOrderID, string ErrorMsg)
            {
                // Order lines read ID, status, filled count, average fill price and error text,
                // for example "order 3 _ordStatusFilled 1 18004 ".
                Add(string.Format("order {0} {1} {2} {3} {4}", OrderID, Status, FilledContracts, AvgFillPrice, ErrorMsg));
            }
        }

        public TradingCenterTests()
        {
            // The second tick's trade, 18004, is the price a market order fills at and the price
            // the stop tests wait for before placing.
            File.WriteAllLines(ticks_, new[] { "TAIFEX,TXFA7,2027/01/05 08:45:00,18000,17999,18001,120", "TAIFEX,TXFA7,2027/01/05 08:45:01,18004,18003,18005,130" });
            Environment.SetEnvironmentVariable("QUOTE_TICKS", ticks_);
            Environment.SetEnvironmentVariable("NOTIFY_OUTBOX", outbox_);
            // Saved as a login would store it; RefusedLogonReportsTheFailure saves over it with a
            // wrong password.
            new BrokerConnectionParams { new BrokerConnectionParam(true, "元大期貨", "A123456789", "demo1234", "localhost:1", "", "", "") }.Save(ImplFENBEREL.CommonRegKey);
        }

        public void Dispose()
        {
            if (plugin_ != null)
                ((MTPA_ITradingPlugin)plugin_).Uninitialize();
            File.Delete(ticks_);
            File.Delete(outbox_);
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ImplFENBEREL.CommonRegKey + "\\CommonSettings"))
            {
                // The false argument lets the delete pass when the value was never set.
                k.DeleteValue("IsCheckCloseOrder", false);
            }
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(ImplFENBEREL.CommonRegKey + "\\Strategies", false);
        }

        /// <summary>
        /// Polls done every 10 ms for up to 15 s, pumping Windows messages between polls so plug-in
        /// work waiting on this thread's message queue can run. Returns false on timeout so the
        /// calling Assert.True fails with its message instead of hanging.
        /// </summary>
        internal static bool Pump(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(15);
            while (!done())
            {
                if (DateTime.Now > until)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Initialises the plug-in, waits for the quote logon (the professional state) and, when asked, connects.
        /// </summary>
        private ImplFENBEREL Start(bool connect)
        {
            plugin_ = new ImplFENBEREL();
            ((MTPA_ITradingPlugin)plugin_).Initialize(host_);
            // Orders are refused until IsProfessional, so every test waits for it before going on.
            Assert.True(Pump(() => plugin_.IsProfessional), "quote logon");
            if (connect)
            {
                ((MTPA_ITradingPlugin)plugin_).Connect(null);
                // Connect may finish later, so IsConnected is polled.
                Assert.True(Pump(() => ((MTPA_ITradingPlugin)plugin_).IsConnected), host_.ToString());
            }
            return plugin_;
        }

        /// <summary>
        /// Builds an entry order of one contract; tests change the quantity where they need more.
        /// </summary>
        private static MTPA_SOrder3 Order(MTPA_OrdrCtgry category, MTPA_OrdrActn action, double limit, double stop)
        {
            MTPA_SOrder3 order = new MTPA_SOrder3();
            order.Category = category;
            order.Action = action;
            order.Type = MTPA_OrdrType._ordTypeEntry;
            order.Quantity = 1;
            order.LimitPrice = limit;
            order.StopPrice = stop;
            return order;
        }

        private static TraderAdditionalParams Params()
        {
            return new TraderAdditionalParams { BranchID = "F002000", AcNo = "7654321", SubAcNo = "01" };
        }

        private int Place(int traderID, MTPA_OrdrCtgry category, MTPA_OrdrActn action, double limit, double stop)
        {
            // Every order goes to the same host symbol and account, under the trader ID given.
            return ((MTPA_ITradingPlugin3)plugin_).PlaceOrder(traderID, Txf, Account, Params(), Order(category, action, limit, stop));
        }

        [Fact]
        public void ConnectReportsReadyAndTheAccounts()
        {
            Start(true);
            Assert.True(Pump(() => host_.Has("state _cnsReady")), host_.ToString());
            // The accounts call lists "F002000-1234567" and, after a comma, the test account, so
            // the test account is never first.
            Assert.True(host_.Has("accounts F002000-1234567"), host_.ToString());
            Assert.Contains("," + Account, host_.Calls.First(s => s.StartsWith("accounts ")));
        }

        /// <summary>
        /// With the strategy's SMS notices on, the order sent and its fill also go to the SMS outbox.
        /// </summary>
        /// <summary>
        /// The broker's refusal reaches the host as a failed connection with the broker's reason.
        /// </summary>
        [Fact]
        public void RefusedLogonReportsTheFailure()
        {
            // Overwrites the constructor's entry with the same one but a wrong password.
            new BrokerConnectionParams { new BrokerConnectionParam(true, "元大期貨", "A123456789", "wrong", "localhost:1", "", "", "") }.Save(ImplFENBEREL.CommonRegKey);
            Start(false);
            ((MTPA_ITradingPlugin)plugin_).Connect(null);

            // The host sees a failed connection carrying the refusal reason text.
            Assert.True(Pump(() => host_.Has("state _cnsFailed 登入失敗(lsPassError)")), host_.ToString());
            Assert.False(((MTPA_ITradingPlugin)plugin_).IsConnected);
        }

        [Fact]
        public void MarketOrderIsSubmittedFilledAndBecomesAPosition()
        {
            // Params() sets no strategy name, and the notices still go out, so this key's settings
            // apply to orders without one.
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ImplFENBEREL.CommonRegKey + "\\Strategies\\專業版預設交易模組"))
            {
                k.SetValue("IsSMSOrderSend", "True");
                k.SetValue("IsSMSOrderRpt", "True");
                k.SetValue("SMSPhone", "0912000111");
            }
            Start(true);
            int id = Place(1, MTPA_OrdrCtgry._ordCatMarket, MTPA_OrdrActn._ordActnBuy, 0, 0);

            // The market order fills at 18004, the last trade in the ticks file.
            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusFilled 1 18004", id))), host_.ToString());
            Assert.True(host_.Has(string.Format("order {0} _ordStatusSubmitted", id)), host_.ToString());
            Assert.True(Pump(() => host_.Has(string.Format("position {0} {1} 1 18004", Account, Txf))), host_.ToString());
            string[] sms = File.ReadAllLines(outbox_);
            // Exactly two notices: the order sent, then its fill.
            Assert.Equal(2, sms.Length);
            // Each line is tab-separated with "SMS", the phone number and a "[trader:" tag.
            Assert.All(sms, line => Assert.Contains("\tSMS\t0912000111\t[1:", line));
            Assert.EndsWith("送出", sms[0].TrimEnd());
            Assert.Contains("成交 TXFA7 x1 $18004", sms[1]);
        }

        /// <summary>
        /// Registry key names are case-insensitive: a strategy stored as TrendA is found for a trader naming it so.
        /// </summary>
        [Fact]
        public void StrategyStoredWithCapitalsSendsItsNotices()
        {
            // Created with capitals; the lookup for the name "TrendA" finds it because registry
            // names ignore case.
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ImplFENBEREL.CommonRegKey + "\\Strategies\\TrendA"))
            {
                k.SetValue("IsSMSOrderSend", "True");
                k.SetValue("SMSPhone", "0912345678");
            }
            Start(true);
            TraderAdditionalParams par = Params();
            par.StrategyName = "TrendA";
            ((MTPA_ITradingPlugin3)plugin_).PlaceOrder(1, Txf, Account, par, Order(MTPA_OrdrCtgry._ordCatMarket, MTPA_OrdrActn._ordActnBuy, 0, 0));

            // Read straight after PlaceOrder without Pump, so the sent notice must be written
            // before PlaceOrder returns.
            Assert.Contains("\tSMS\t0912345678\t[1:", File.ReadAllText(outbox_));
        }

        [Fact]
        public void WorkingLimitOrderIsCanceled()
        {
            Start(true);
            // A buy limit at 17000 is below the market of 18004, so it stays working and can be
            // canceled.
            int id = Place(1, MTPA_OrdrCtgry._ordCatRegular, MTPA_OrdrActn._ordActnBuy, 17000, 0);
            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusSubmitted", id))), host_.ToString());

            ((MTPA_ITradingPlugin)plugin_).CancelOrder(1, id);

            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusCanceled", id))), host_.ToString());
        }

        [Fact]
        public void OrderWithoutTheQuoteLogonIsRejected()
        {
            Start(false);
            // Clears the professional state that Start waited for.
            plugin_.UnSetProfessional();

            int id = Place(1, MTPA_OrdrCtgry._ordCatMarket, MTPA_OrdrActn._ordActnBuy, 0, 0);

            // Checked without Pump, so the rejection is reported before PlaceOrder returns; the
            // text is tagged "[trader:order]".
            Assert.True(host_.Has(string.Format("order {0} _ordStatusRejected 0 0 [1:{0}]委託拒絕，非專業版用戶", id)), host_.ToString());
        }

        /// <summary>
        /// With the close check on, a market order of the host's own trader that would reverse its position asks
        /// first; answered No, it is refused.
        /// </summary>
        [Fact]
        public void ReversingMarketOrderIsAskedAndRefusedOnNo()
        {
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ImplFENBEREL.CommonRegKey + "\\CommonSettings"))
            {
                // Turns on the close check that asks before reversing orders.
                k.SetValue("IsCheckCloseOrder", "True");
            }
            Start(true);
            // Buying one contract first gives trader -2 a long position of 1 to reverse.
            int buy = Place(-2, MTPA_OrdrCtgry._ordCatMarket, MTPA_OrdrActn._ordActnBuy, 0, 0);
            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusFilled", buy))), host_.ToString());
            string asked = null;
            // PlaceOrder below shows the dialog modally and blocks in it; Idle fires from that
            // dialog's message loop, so this handler can read the visible dialog's texts and
            // answer it.
            EventHandler answer = (sender, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is CheckOrdersDlg && f.Visible).ToList())
                {
                    asked = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text));
                    // Setting DialogResult on a modal form closes it and makes ShowDialog return
                    // that result.
                    f.DialogResult = DialogResult.No;
                }
            };
            Application.Idle += answer;
            MTPA_SOrder3 sell = Order(MTPA_OrdrCtgry._ordCatMarket, MTPA_OrdrActn._ordActnSell, 0, 0);
            // Selling 2 against a long of 1 would leave a short of 1, which is what the check asks
            // about.
            sell.Quantity = 2;
            int id = ((MTPA_ITradingPlugin3)plugin_).PlaceOrder(-2, Txf, Account, Params(), sell);
            // Detached so no later dialog is answered No by this handler.
            Application.Idle -= answer;

            Assert.Contains("反轉單", asked);
            Assert.True(host_.Has(string.Format("order {0} _ordStatusRejected 0 0 [-2:{0}]使用者取消委託", id)), host_.ToString());
        }

        /// <summary>
        /// Stop orders are held by the wash machine: a buy stop is sent (as a market order) when a tick reaches its
        /// price, a sell stop below the market stays held.
        /// </summary>
        [Fact]
        public void HeldStopOrderIsSentWhenATickReachesItsPrice()
        {
            Start(true);
            ((MTPA_ITradingPluginSymbology)plugin_).SubscribeToRT(Txf);
            // The stop prices below are set against 18004, so the market price must be known
            // first.
            Assert.True(Pump(() => plugin_.getSymbolMarketPrice("TAIFEX", "TXFA7") == 18004));
            // 18010 is above the market, so this buy stop is held; the sell stop at 17900 is below
            // it.
            int buy = Place(1, MTPA_OrdrCtgry._ordCatStopLimit, MTPA_OrdrActn._ordActnBuy, 0, 18010);
            int sell = Place(1, MTPA_OrdrCtgry._ordCatStopLimit, MTPA_OrdrActn._ordActnSell, 0, 17900);
            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusSubmitted", sell))), host_.ToString());
            // Gives a wrong trigger time to show before asserting the buy stop has not filled.
            Thread.Sleep(300);
            Assert.False(host_.Has(string.Format("order {0} _ordStatusFilled", buy)), host_.ToString());

            // A trade of 18012 reaches the buy stop at 18010 but not the sell stop at 17900.
            File.AppendAllText(ticks_, "TAIFEX,TXFA7,2027/01/05 08:45:02,18012,18011,18013,140\n");

            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusFilled 1 18012", buy))), host_.ToString());
            // One more message pump so a wrong fill of the sell stop would already be recorded.
            Application.DoEvents();
            Assert.False(host_.Has(string.Format("order {0} _ordStatusFilled", sell)), host_.ToString());
        }

        /// <summary>
        /// A stop-limit order the wash machine sent as a limit order (not marketable) gets a new limit price from
        /// the host's modify: the working broker order is replaced and fills.
        /// </summary>
        [Fact]
        public void ModifyOfATriggeredStopLimitOrderChangesItsPrice()
        {
            Start(true);
            ((MTPA_ITradingPluginSymbology)plugin_).SubscribeToRT(Txf);
            Assert.True(Pump(() => plugin_.getSymbolMarketPrice("TAIFEX", "TXFA7") == 18004));
            // The limit 18000 is below the triggering tick's 18012, so once triggered the order is
            // sent as a limit that does not fill.
            int id = Place(1, MTPA_OrdrCtgry._ordCatStop, MTPA_OrdrActn._ordActnBuy, 18000, 18010);
            File.AppendAllText(ticks_, "TAIFEX,TXFA7,2027/01/05 08:45:02,18012,18011,18013,140\n");
            string submitted = string.Format("order {0} _ordStatusSubmitted", id);
            // Two submitted states: one when held, one when sent after the tick at 18012.
            Assert.True(Pump(() => host_.Count(submitted) >= 2), host_.ToString());
            Assert.False(host_.Has(string.Format("order {0} _ordStatusFilled", id)), host_.ToString());

            ((MTPA_ITradingPluginOrders3Modify)plugin_).ModifyOrder(1, id, Txf, Account, Params(),
                Order(MTPA_OrdrCtgry._ordCatStop, MTPA_OrdrActn._ordActnBuy, 18015, 18010), MTPA_ModifiableOrderFields._ordModFieldSizeAndPricesOnly);

            Assert.True(Pump(() => host_.Has(string.Format("order {0} _ordStatusFilled 1 18012", id))), host_.ToString());
        }

        /// <summary>
        /// A held stop the wash machine places again on its own thread, refused (no connection): the host hears
        /// of the refusal under its order ID.
        /// </summary>
        [Fact]
        public void RefusedWashOrderOnTheMachinesThreadIsReported()
        {
            // Not connected, so placing the triggered order must be refused.
            Start(false);
            // Makes the account known, so the order is held and not rejected for an unknown
            // account.
            new AccRecs().SetPersistentString("F002000,7654321,01,2", null);
            int id = Place(1, MTPA_OrdrCtgry._ordCatStopLimit, MTPA_OrdrActn._ordActnBuy, 0, 18010);
            // WM is private on the base class, so it is read by reflection.
            WashMachine wm = (WashMachine)typeof(FENBEREL.BaseImplFENBEREL).GetField("WM", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(plugin_);
            Assert.True(Pump(() => wm.WashOrderList.ContainsKey(id)), host_.ToString());

            // 18012 reaches the stop at 18010; the refusal is checked right after without Pump, so
            // it is reported during this call.
            wm.setCorrentPrice(Txf, 18012, DateTime.Now);

            Assert.True(host_.Has(string.Format("order {0} Error_ 0 0 帳號{1}尚未連線", id, Account)), host_.ToString());
        }

        /// <summary>
        /// A triggered order that ends rejected leaves the wash machine.
        /// </summary>
        [Fact]
        public void RejectedWashOrderIsRemoved()
        {
            // A bare trading center under a test registry path; no plug-in or host is involved.
            WashMachine wm = new WashMachine(new BrokerConnectionsTradingCenter(@"Software\FW3Tests", null, "T", null, "T", false));
            // Stored in WashOrderList under key 5, which the next lines use.
            wm.AddOrders(new WashOrder(1, 1, 5, 5, new SNewOrder { PType_ = OrderPType.Stop, Price_ = 18010, Quantity_ = 1 }, Txf, Account));
            wm.ChkAddCancelList();
            // Marks the order as being canceled before its rejection arrives.
            wm.WashOrderList[5].StateChange(WashOrderStatus.CancelSending);

            // A rejected state followed by the next ChkAddCancelList pass removes the order.
            wm.setDisableOrderState(5, WashOrderStatus.Rejected);
            wm.ChkAddCancelList();

            Assert.Empty(wm.WashOrderList);
        }

        /// <summary>
        /// The host trader's lookup finds the entry it made for the same account, strategy and symbol before any
        /// order is saved to it.
        /// </summary>
        [Fact]
        public void TraderLookupFindsItsEntryBeforeAnyOrder()
        {
            FENBEREL.MCTrader mc = new FENBEREL.MCTrader(-2);
            // The second call for the same trader, account, strategy and symbol returns the first
            // ID and adds no entry.
            int first = mc.tryGetAPTraderID(-2, Account, "S1", "TXFA7");
            Assert.Equal(first, mc.tryGetAPTraderID(-2, Account, "S1", "TXFA7"));
            Assert.Single(mc.APTraderInfos);
        }

        /// <summary>
        /// Positions of two symbol keys mapped to one broker name stay listed under it.
        /// </summary>
        [Fact]
        public void PositionsMappedToABrokerNameInUseJoinIt()
        {
            FENBEREL.OutsideOrdPosInfo positions = new FENBEREL.OutsideOrdPosInfo();
            AccRec acc = new AccRec("F002000", "7654321", "01", AccMarket.TwFut);
            // Two symbol keys of one account: 202701 first named "A", 202702 named by the host
            // symbol.
            positions.AddPosition(acc, "TXF.202701", 1);
            positions.SetBrokerSymbolName("TXF.202701", "A");
            positions.AddPosition(acc, "TXF.202702", 2);
            positions.SetBrokerSymbolName("TXF.202702", Txf);

            // Renaming 202701 to the name 202702 already uses moves its position under that name.
            positions.SetBrokerSymbolName("TXF.202701", Txf);

            // The position already listed comes first, then the one that joined; "A" is left with
            // no positions and gives null.
            Assert.Equal(new[] { 2, 1 }, positions.GetPositionByBrokerSymbolName(Txf).Select(p => p.Position));
            Assert.Null(positions.GetPositionByBrokerSymbolName("A"));
        }

        /// <summary>
        /// The trading center alone: host symbol names to broker symbols, the account from the parameters, and
        /// which orders it holds for the wash machine.
        /// </summary>
        [Fact]
        public void TraderMapsTheHostSymbolAndHoldsOnlyWashOrders()
        {
            // Registers the account with flags 2 and an empty sub-account, so the trader below can
            // find it.
            new AccRecs().SetPersistentString("F009000,1111111,,2", null);
            BrokerConnectionsTradingCenter tc = new BrokerConnectionsTradingCenter(@"Software\FW3Tests", null, "T", null, "T", false);
            TraderAdditionalParams par = new TraderAdditionalParams { BranchID = "F009000", AcNo = "1111111", SubAcNo = "" };
            string reject;
            // The expected keys show the host codes' conversion: "TXO18000M7" becomes
            // "TXO.202701.P18000" and "CLG27" becomes "CL.202702".
            Assert.Equal("TXO.202701.P18000", tc.CreateTrader(7, par, "TXO18000M7", out reject).SymbolKey_);
            Assert.Equal("CL.202702", tc.CreateTrader(8, par, "CLG27", out reject).SymbolKey_);
            // An unknown account yields no trader, and the reason names its key "F009000-2-".
            Assert.Null(tc.CreateTrader(9, new TraderAdditionalParams { BranchID = "F009000", AcNo = "2" }, "TXFA7", out reject));
            Assert.Contains("F009000-2-", reject);
            APTrader trader = tc.CreateTrader(10, par, "TXFA7", out reject);

            SNewOrder limit = new SNewOrder { PType_ = OrderPType.Limit, Price_ = 18000, Quantity_ = 1 };
            SNewOrder washLimit = limit;
            washLimit.WashOrderFlag = true;
            SNewOrder stop = new SNewOrder { PType_ = OrderPType.Stop, Price_ = 18100, Quantity_ = 1 };
            APOrder a;
            // Not connected: a plain limit order is sent as Normal and refused.
            tc.PlaceOrder(trader, ref limit, out a, out reject);
            Assert.Equal(APOrderType.Normal, a.APOrderType);
            Assert.Contains("尚未連線", reject);
            // Without IsMCSet2MktOrder a stop order is also sent as Normal, not held.
            tc.PlaceOrder(trader, ref stop, out a, out reject);
            Assert.Equal(APOrderType.Normal, a.APOrderType);

            // With the flag set, the stop is held as WashOut with an empty reason.
            trader.IsMCSet2MktOrder = true;
            tc.PlaceOrder(trader, ref stop, out a, out reject);
            Assert.Equal(APOrderType.WashOut, a.APOrderType);
            Assert.Equal("", reject);
            int held = tc.PlaceOrder(trader, ref washLimit, out a, out reject);
            Assert.Equal(APOrderType.WashOut, a.APOrderType);
            // Canceling a held order reports CancelSent and marks it as reported submitted.
            Assert.Equal(BrokerCancelState.CancelSent, tc.CancelOrder(trader, held));
            Assert.True(a.isRptSubmitted);
            // The wash machine places its copy again once the price is touched: that one is sent.
            washLimit.PType_ = OrderPType.Market;
            // Placed as a market order with the wash flag, it becomes WashOutPending and is sent,
            // so it meets the missing connection.
            tc.PlaceOrder(trader, ref washLimit, out a, out reject);
            Assert.Equal(APOrderType.WashOutPending, a.APOrderType);
            Assert.Contains("尚未連線", reject);
        }
    }
}
