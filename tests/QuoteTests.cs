/*
 * Drives ImplFENBEREL through the host's plug-in interfaces with a Recorder in place of the host,
 * feeding quotes from a temporary ticks file whose path goes into the QUOTE_TICKS environment
 * variable. Start writes the file and sets the variable before Initialize, so the quote source
 * opens the right file; tests then subscribe and wait with TradingCenterTests.Pump until the
 * Recorder holds the expected calls. Tests append lines to the file to feed later ticks. Dispose
 * uninitialises the plug-in and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ATPluginInterface;
using FENBEREL;
using FENBEREL.YF;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The real-time path through the plug-in as the host drives it, with the quote service stand-in reading a
    /// ticks file of the test's own.
    /// </summary>
    public class QuoteTests : IDisposable
    {
        /// <summary>
        /// Host symbol names are '|'-separated; the second and third fields are the exchange and
        /// code that getSymbolMarketPrice takes.
        /// </summary>
        private const string Txf = "1|TAIFEX|TXFA7|2027/01/20|200|TXF";
        private const string Cl = "1|NYMEX|CLG27|2027/02/19|1000|CL";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file.
        /// </summary>
        private readonly string ticks_ = Path.GetTempFileName();
        private readonly Recorder host_ = new Recorder();
        private ImplFENBEREL plugin_;

        /// <summary>
        /// Both lists are read from the test thread under the same locks the callbacks take.
        /// </summary>
        private class Recorder : MTPA_HOST_ITradingPluginEvents, MTPA_HOST_ITradingPluginEvents3
        {
            public readonly List<string> RealTime = new List<string>();
            public readonly List<string> OrderStates = new List<string>();

            public void OnRealTime(string BrokerSymbolName, MTPA_RTPriceType PriceType, double Value)
            {
                // Has and Last rebuild this exact "symbol type value" form, so a value must print
                // the same way on both sides, such as 71.1.
                lock (RealTime) RealTime.Add(string.Format("{0} {1} {2}", BrokerSymbolName, PriceType, Value));
            }

            public void OnOrderState(string BrokerSymbolName, string Account, int OrderID, MTPA_SOrder3 Order, MTPA_OrdrsStatus Status, int FilledContracts, double AvgFillPrice, double LastFillPrice, string BrokerSpecificOrderID, string ErrorMsg)
            {
                lock (OrderStates) OrderStates.Add(string.Format("{0} {1} {2}", OrderID, Status, ErrorMsg));
            }

            public bool Has(string symbol, MTPA_RTPriceType type, double value)
            {
                lock (RealTime) return RealTime.Contains(string.Format("{0} {1} {2}", symbol, type, value));
            }

            public double Last(string symbol, MTPA_RTPriceType type)
            {
                // Takes the newest entry for the symbol and type and parses the text after its
                // last space.
                lock (RealTime) return double.Parse(RealTime.Last(s => s.StartsWith(symbol + " " + type + " ")).Split(' ').Last());
            }

            public void OnMessage(MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text) { }
            public void OnAccountUpdates(string Account, MTPA_AccountAttribites Attribute, double Value) { }
            public void OnMarketPosition(string BrokerSymbolName, string Account, int Position, double AvgPrice) { }
            public void OnPositionUpdates(string BrokerSymbolName, string Account, MTPA_PositionAttribites Attribute, double Value) { }
            public void OnConnectionState(MTPA_ConnectionState State, string Message) { }
            public void OnAccountListChanged(string[] Accounts) { }
            public void OnMessage(int TraderID, MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text) { }
        }

        /// <summary>
        /// Makes the plug-in as the host does and initialises it on a quote source holding the given ticks.
        /// </summary>
        private ImplFENBEREL Start(string logonID, params string[] ticks)
        {
            // Each line is exchange, code, time, then trade, bid and ask prices, as the first
            // test's assertions show; the last field is not checked here.
            File.WriteAllLines(ticks_, ticks);
            Environment.SetEnvironmentVariable("QUOTE_TICKS", ticks_);
            plugin_ = new ImplFENBEREL();
            // null keeps the plug-in's own logon ID; the logon failure test passes an empty one.
            if (logonID != null)
                plugin_.ArkLogonID_ = logonID;
            ((MTPA_ITradingPlugin)plugin_).Initialize(host_);
            return plugin_;
        }

        private static GuideState GuideStateOf(ImplFENBEREL plugin)
        {
            // mcdfGuide is private on the base class, so its state is read by reflection.
            FieldInfo guide = typeof(BaseImplFENBEREL).GetField("mcdfGuide", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((MCDfGuide)guide.GetValue(plugin)).GuideState;
        }

        public void Dispose()
        {
            if (plugin_ != null)
                ((MTPA_ITradingPlugin)plugin_).Uninitialize();
            File.Delete(ticks_);
        }

        [Fact]
        public void SubscribedTicksReachHostAndWashMachine()
        {
            ImplFENBEREL plugin = Start(null,
                "TAIFEX,TXFA7,2027/01/05 08:45:00,18000,17999,18001,120",
                "NYMEX,CLG27,2027/01/05 08:45:00,71.25,71.24,71.26,5000",
                "TAIFEX,TXFA7,2027/01/05 08:45:01,18002,18001,18003,135",
                "TAIFEX,TXFA7,2027/01/05 08:45:03,18005,18004,18006,150");
            ((MTPA_ITradingPluginSymbology)plugin).SubscribeToRT(Txf);

            // Waiting for the last tick's prices means all three TXF lines were read; on failure
            // the message lists every recorded call.
            Assert.True(TradingCenterTests.Pump(() => host_.Has(Txf, MTPA_RTPriceType._rtpType_TradePrice, 18005)
                && host_.Has(Txf, MTPA_RTPriceType._rtpType_BidPrice, 18004)
                && host_.Has(Txf, MTPA_RTPriceType._rtpType_AskPrice, 18006)), string.Join("\n", host_.RealTime));
            Assert.True(plugin.IsProfessional);
            // The market price is the last trade of the newest tick.
            Assert.Equal(18005, plugin.getSymbolMarketPrice("TAIFEX", "TXFA7"));
            // CL was never subscribed, so its tick in the file never reaches the host.
            Assert.DoesNotContain(host_.RealTime, s => s.StartsWith(Cl));
        }

        [Fact]
        public void TickMoreThanThreeSecondsOlderThanTheLastIsDropped()
        {
            // The TXF tick at 09:00:10 sets the newest time for TXF; CL's own times run
            // separately, starting at 09:00:00.
            ImplFENBEREL plugin = Start(null,
                "TAIFEX,TXFA7,2027/01/05 09:00:10,18000,17999,18001,100",
                "NYMEX,CLG27,2027/01/05 09:00:00,71.00,70.99,71.01,10");
            ((MTPA_ITradingPluginSymbology)plugin).SubscribeToRT(Txf);
            ((MTPA_ITradingPluginSymbology)plugin).SubscribeToRT(Cl);
            // Both symbols must be reported before appending, so the later lines are read after
            // these.
            Assert.True(TradingCenterTests.Pump(() => host_.Has(Txf, MTPA_RTPriceType._rtpType_TradePrice, 18000) && host_.Has(Cl, MTPA_RTPriceType._rtpType_TradePrice, 71)));

            // Each later CL tick marks that the TXF tick appended before it has been through the tick queue.
            File.AppendAllText(ticks_, "TAIFEX,TXFA7,2027/01/05 09:00:06,17900,17899,17901,110\n");
            Thread.Sleep(200);
            File.AppendAllText(ticks_, "NYMEX,CLG27,2027/01/05 09:00:01,71.10,71.09,71.11,20\n");
            Assert.True(TradingCenterTests.Pump(() => host_.Has(Cl, MTPA_RTPriceType._rtpType_TradePrice, 71.1)));
            // The CL tick after it has arrived, so the TXF tick was already handled and its
            // absence is not just a delay.
            Assert.False(host_.Has(Txf, MTPA_RTPriceType._rtpType_TradePrice, 17900));
            Assert.Equal(18000, plugin.getSymbolMarketPrice("TAIFEX", "TXFA7"));

            // 09:00:07 is 3 s older than 09:00:10, not more than three, so this one is kept and
            // becomes the market price.
            File.AppendAllText(ticks_, "TAIFEX,TXFA7,2027/01/05 09:00:07,17950,17949,17951,120\n");
            Thread.Sleep(200);
            File.AppendAllText(ticks_, "NYMEX,CLG27,2027/01/05 09:00:02,71.20,71.19,71.21,30\n");
            Assert.True(TradingCenterTests.Pump(() => host_.Has(Cl, MTPA_RTPriceType._rtpType_TradePrice, 71.2)));
            Assert.Equal(17950, host_.Last(Txf, MTPA_RTPriceType._rtpType_TradePrice));
            Assert.Equal(17950, plugin.getSymbolMarketPrice("TAIFEX", "TXFA7"));
        }

        [Fact]
        public void LogonFailureLeavesOrdersRejected()
        {
            // An empty logon ID makes the quote logon fail.
            ImplFENBEREL plugin = Start(string.Empty, "TAIFEX,TXFA7,2027/01/05 08:45:00,18000,17999,18001,120");
            // A failed logon stops the guide, which reports the pipe as disconnected.
            Assert.True(TradingCenterTests.Pump(() => GuideStateOf(plugin) == GuideState.PipeDisconnect));
            Assert.False(plugin.IsProfessional);

            MTPA_SOrder3 order = new MTPA_SOrder3();
            order.Type = MTPA_OrdrType._ordTypeEntry;
            order.Category = MTPA_OrdrCtgry._ordCatMarket;
            order.Action = MTPA_OrdrActn._ordActnBuy;
            order.Quantity = 1;
            // The order is placed after the failure, so it must be refused without reaching a
            // broker.
            int id = ((MTPA_ITradingPlugin3)plugin).PlaceOrder(1, Txf, "F000001-1234567", null, order);

            // Single also proves exactly one order state was reported, carrying the returned ID
            // and the rejected status.
            Assert.Contains(string.Format("{0} {1} ", id, MTPA_OrdrsStatus._ordStatusRejected), host_.OrderStates.Single());
            Assert.Contains("非專業版用戶", host_.OrderStates.Single());
        }
    }
}
