/*
 * Exercises the framework assembly's account, symbol, persistence, price-format and settings code
 * directly, without a host. Several tests reach private members of the connection type by
 * reflection and build it with FormatterServices.GetUninitializedObject, so its constructor never
 * runs and only the fields a test sets are usable. AccRecs fills a lookup that the static
 * AccRec.TryGetAccRec reads afterwards, so accounts added in one test can still be found in later
 * ones. The settings test works under a registry key unique to the run and deletes it in finally.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using Almedor.PELRATOR.TW;
using Fenvivia;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class FrameworkAccountsTests
    {
        [Fact]
        public void AccountList_TurnsIntoAccountsWithMarkets()
        {
            AccRecs accRecs = new AccRecs();
            // Records are separated by ';' and their fields by ','. The blank record and the
            // repeated first record must not add accounts, so exactly two come back, in the order
            // first seen.
            accRecs.SetPersistentString("F001,1234567,,2; ;F002,7654321,01,3;F001,1234567,,2", null);

            ArrayList list = new ArrayList();
            foreach (AccRec a in accRecs)
                list.Add(a);
            Assert.Equal(2, list.Count);
            AccRec fut = (AccRec)list[0];
            AccRec both = (AccRec)list[1];
            // The key joins the first three fields with '-'; an empty third field still leaves the
            // trailing dash.
            Assert.Equal("F001-1234567-", fut.AccKey);
            Assert.Equal("F002-7654321-01", both.AccKey);
            // The last field becomes AccMarket as it stands: 2 for the first account, 3 for the
            // second.
            Assert.Equal(2, (int)fut.AccMarket);
            Assert.Equal(3, (int)both.AccMarket);
            // A lookup by the three parts returns the very instance that AccRecs holds, not an
            // equal copy.
            Assert.Same(both, AccRec.TryGetAccRec("F002", "7654321", "01"));

            // The inventory query's WorkID carries the account's string form; it resolves to the same account.
            AccRec fetched = AccRec.FetchAccRec(both.ToString());
            // FetchAccRec builds a new object from the string; GetAccRec then replaces the ref
            // argument with the held instance for the same key.
            Assert.NotSame(both, fetched);
            accRecs.GetAccRec(ref fetched);
            Assert.Same(both, fetched);

            // Flags 0x2 give both futures markets (as OnLogonS maps them); stock is not loaded.
            Assert.Null(MarketLoader.TwStkAccMarket);
            // The futures markets' flags are combined with '|', as the logon mapping does for
            // flags 2.
            AccMarket market = MarketLoader.TwFutAccMarket.AccMarket | MarketLoader.FrFutAccMarket.AccMarket;
            Assert.True(MarketLoader.GetSymbolMarket(new BrokerSymbol("TXF.202612")).HasAccMarket(market));
            Assert.True(MarketLoader.GetSymbolMarket(new BrokerSymbol("CL.2612")).HasAccMarket(market));
            // A code without a dot and expiry does not belong to either futures market.
            Assert.False(MarketLoader.GetSymbolMarket(new BrokerSymbol("2330")).HasAccMarket(market));
            // A foreign futures symbol fails against the local futures flag alone, so HasAccMarket
            // checks the symbol's own market and not just any futures flag.
            Assert.False(MarketLoader.GetSymbolMarket(new BrokerSymbol("CL.2612")).HasAccMarket(MarketLoader.TwFutAccMarket.AccMarket));
        }

        [Fact]
        public void Logon_AccountListMapsControlFlagsToMarkets()
        {
            // Through SOLRATIXConnection.OnLogonS: flags 0x2 give local and foreign futures; 0x1 (local stock)
            // gives nothing because no stock market is loaded.
            Type connType = typeof(AccRec).Assembly.GetType("FENBEREL.YF.SOLRATIXConnection", true);
            // Only invokerControl is set below; anything OnLogonS needs beyond the account mapping
            // throws, which the catch absorbs.
            object conn = FormatterServices.GetUninitializedObject(connType);
            System.Windows.Forms.Control invoker = new System.Windows.Forms.Control();
            // CreateControl gives the control a window handle on this thread, so work handed to it
            // can run when messages are pumped.
            invoker.CreateControl();
            connType.GetField("invokerControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(conn, invoker);
            try
            {
                ((QuadeRex._DYTMCOrdEvents)conn).OnLogonS(2, "L01,900001,,2;L01,900002,,1", "", "");
                // Pumps messages, up to 100 rounds of 10 ms, until the second record's account
                // exists; the first assertion below only holds once the mapping has run.
                for (int i = 0; i < 100 && AccRec.TryGetAccRec("L01", "900002", "") == null; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
                // What follows the account mapping (creaters, SetAccReady) needs a built connection.
            }
            // Record flags 2 become both futures flags; record flags 1 (stock) becomes None
            // because no stock market is loaded.
            Assert.Equal(AccMarket.TwFut | AccMarket.FrFut, AccRec.TryGetAccRec("L01", "900001", "").AccMarket);
            Assert.Equal(AccMarket.None, AccRec.TryGetAccRec("L01", "900002", "").AccMarket);
        }

        [Theory]
        [InlineData("TXF.202612", "TXF.202612", "TXFL6")]
        [InlineData("TXO.202603.P17500", "TXO.202603.P17500", "TXO17500O6")]
        [InlineData("TXF.2612/TXF.2701", "TXF.202612/TXF.202701", "TXFL6/A7")]
        [InlineData("CL.2612", "CL.202612", null)]
        [InlineData("ES.202609.C5412.5", "ES.202609.C5412.5", null)]
        public void SymbolKey_RoundTrips(string input, string key, string twFutCode)
        {
            BrokerSymbol bs = new BrokerSymbol(input);
            // The key always carries a four-digit year: "CL.2612" becomes "CL.202612", and a
            // spread's legs are joined by '/' with each leg expanded.
            Assert.Equal(key, bs.SymbolKey);
            // Parsing the key again must give the same key and the same kind, delivery month and
            // strike, so a stored key rebuilds the symbol.
            BrokerSymbol again = new BrokerSymbol(bs.SymbolKey);
            Assert.Equal(key, again.SymbolKey);
            Assert.Equal(bs.Kind1, again.Kind1);
            Assert.Equal(bs.DeliveryYYYYMM1, again.DeliveryYYYYMM1);
            Assert.Equal(bs.StrikePrice1, again.StrikePrice1);
            if (twFutCode != null)
            {
                // Example from the data: TXF delivered 202612 gives "TXFL6", and the spread gives
                // "TXFL6/A7" with the second leg written only as its month and year. Foreign
                // symbols pass null and skip this check.
                Assert.Equal(twFutCode, MarketLoader.GetTwFutSymbolIDFull(bs));
                // The order side's code agrees with the wash side's first-commit code.
                if (!bs.HasLeg2)
                    Assert.Equal(FENBEREL.FENBERELTools.GetTwFutSymbolID(bs.SymbolID, bs.Kind1, bs.DeliveryYYYYMM1, (int)bs.StrikePrice1), twFutCode);
            }
        }

        [Fact]
        public void WashSymbol_ForeignCodeHasItsMonthLetterOrNone()
        {
            // A dated foreign symbol becomes root, month letter and two-digit year; a bare root
            // comes back unchanged.
            Assert.Equal("CLG27", FENBEREL.FENBERELTools.ParseWashSymbol("CL.202702", "NYMEX"));
            Assert.Equal("CL", FENBEREL.FENBERELTools.ParseWashSymbol("CL", "NYMEX"));
        }

        [Fact]
        public void PersistedOrderString_ReadsBackFieldByField()
        {
            // The fields cover an empty string, a null, both separator characters and an
            // escape-like text, so the builder must keep them apart and keep null distinct from
            // empty.
            string[] fields = { "SOLRATIXRf", "F001,1234567,,2", "", null, "a;b\\c", "\\0", "8" };
            PersistentBuilder sb = new PersistentBuilder();
            foreach (string f in fields)
                sb.Append(f);
            PersistentSplitter ps = new PersistentSplitter(sb.ToString());
            foreach (string f in fields)
                Assert.Equal(f, ps.FetchStr());
            // After the last field FetchStr returns null, the same value a stored null field
            // gives.
            Assert.Null(ps.FetchStr());
        }

        [Theory]
        [InlineData(32, 0.5, 110.515625, "110.165")]
        [InlineData(32, 0.5, 110.5, "110.16")]
        [InlineData(4, 1, 5.75, "5.3")]
        [InlineData(1, 0.01, 72.35, "72.35")]
        public void GetRFPrice_ConvertsFractionalPrice(int den, double jump, double price, string expected)
        {
            Type connType = typeof(AccRec).Assembly.GetType("FENBEREL.YF.SOLRATIXConnection", true);
            Type denType = connType.GetNestedType("RfPriceDen");
            // Only RfProdList is set on the uninitialised connection; GetRFPrice must need no
            // other field for these cases.
            object conn = FormatterServices.GetUninitializedObject(connType);
            object row = Activator.CreateInstance(denType);
            denType.GetField("SymbolID").SetValue(row, "ZB");
            denType.GetField("Denominator").SetValue(row, den);
            denType.GetField("Jump").SetValue(row, jump);
            // The table is a SortedList keyed by symbol with the nested row type as value, built
            // by reflection because that type is not public.
            IDictionary table = (IDictionary)Activator.CreateInstance(typeof(System.Collections.Generic.SortedList<,>).MakeGenericType(typeof(string), denType));
            table.Add("ZB", row);
            connType.GetField("RfProdList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(conn, table);

            // args[3] is the method's out parameter; Invoke writes its value back into the array.
            object[] args = { "ZB", price.ToString(), price, null };
            connType.GetMethod("GetRFPrice").Invoke(conn, args);
            // The expected strings put the fraction in denominator units after the point: 0.515625
            // × 32 = 16.5 gives "110.165", 0.5 × 32 = 16 gives "110.16", and 0.75 × 4 = 3 gives
            // "5.3".
            Assert.Equal(expected, (string)args[3]);
        }

        [Fact]
        public void Settings_SavedAreReadBack()
        {
            // A new GUID per run keeps the test off any existing settings and off other runs.
            string regKey = @"Software\FrameworkAccountsTests" + Guid.NewGuid().ToString("N");
            try
            {
                // Nothing is saved under the new key yet, so Load falls back to the log path it is
                // given.
                CommonSettings cs = CommonSettings.Load(regKey, "/tmp/log/");
                Assert.Equal("/tmp/log/", cs.LogPath);
                cs.LogPath = "/var/log/";
                cs.LogDetailFlag = LogDetailLevel.Debug;
                cs.WashPriceRange = 0.25;
                cs.Save(regKey);
                CommonSettings back = CommonSettings.Load(regKey, "/tmp/log/");
                Assert.Equal("/var/log/", back.LogPath);
                // LogDetailLevel.Debug is stored and read back as 4.
                Assert.Equal(4, (int)back.LogDetailFlag);
                Assert.Equal(0.25, back.WashPriceRange);

                BrokerConnectionParams ps = BrokerConnectionParams.Load(regKey);
                ps.Add(new BrokerConnectionParam(true, "broker", "user", "pw", "127.0.0.1:7000", "p1", "", "job"));
                ps.Save(regKey);
                ps.RemoveRange(0, ps.Count);
                // Saving the emptied list must remove the entry saved before, or Load would return
                // two entries below.
                ps.Save(regKey);
                ps.Add(new BrokerConnectionParam(false, "b2", "u2", "w2", "localhost:7001", "", "", ""));
                ps.Save(regKey);
                BrokerConnectionParams loaded = BrokerConnectionParams.Load(regKey);
                Assert.Single(loaded);
                Assert.Equal("u2", loaded[0].UserID);
                Assert.Equal("localhost:7001", loaded[0].HostParam);
                Assert.False(loaded[0].Enabled);

                // A serialise and deserialise round trip keeps the password field.
                BrokerConnectionParam copy = Tools.DeSerializeImpl<BrokerConnectionParam>(Tools.SerializeImpl(loaded[0]));
                Assert.Equal("w2", copy.PassWD);
            }
            finally
            {
                // The false argument stops DeleteSubKeyTree from throwing when the key was never
                // created.
                Registry.CurrentUser.DeleteSubKeyTree(regKey, false);
            }
        }
    }
}
