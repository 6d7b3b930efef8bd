/*
 * Checks that ImplFENBEREL.GetGroupOPPrice reads a strategy's values from global variables named
 * by a common prefix and reports what it read in its log. LoggedImpl overrides WriteLogMsg to keep
 * each logged text while still calling the base, so tests can assert on the exact messages. One
 * test stores all values through SetStrategyPosition and expects success; the other leaves the
 * price unset and expects failure with every output zeroed.
 */
using System.Collections.Generic;
using FENBEREL;
using FENBEREL.YF;
using Fenvivia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A strategy's values in the host's global variables (stubs/GlobalVariable) read by the plug-in's
    /// GetGroupOPPrice.
    /// </summary>
    public class GlobalVariableTests
    {
        /// <summary>The plug-in, keeping the log lines it writes.</summary>
        private class LoggedImpl : ImplFENBEREL
        {
            /// <summary>
            /// Filled in call order; the tests search it with Assert.Contains.
            /// </summary>
            public readonly List<string> Log = new List<string>();

            public override void WriteLogMsg(MessageLevel messageLevel, string Text)
            {
                Log.Add(Text);
                base.WriteLogMsg(messageLevel, Text);
            }
        }

        [Fact]
        public void StrategyPositionSetIsReadBackByGetGroupOPPrice()
        {
            // Stores strategy name, exit price, entry and exit step adjustments and position under
            // the "GVT_MXF" prefix in one call.
            UseGvData.SetStrategyPosition("GVT_MXF", "MTXTS_03,反轉", 82.5, 31, 41, -1);
            LoggedImpl impl = new LoggedImpl();
            double exitPrice = 0;
            int entryStep = 0, exitStep = 0, exitPosition = 0;

            Assert.True(impl.GetGroupOPPrice("GVT_MXF", ref exitPrice, ref entryStep, ref exitStep, ref exitPosition));

            Assert.Equal(82.5, exitPrice);
            Assert.Equal(31, entryStep);
            Assert.Equal(41, exitStep);
            Assert.Equal(-1, exitPosition);
            Assert.Contains("從MC策略【MTXTS_03,反轉】取得資料：出場價位【82.5】 進場檔次調整【31】 出場檔次調整【41】出場部位【-1】", impl.Log);
        }

        [Fact]
        public void MissingValueFailsGetGroupOPPriceWithTheValuesRead()
        {
            // The names set one by one show the layout read back: prefix plus "_Strategy",
            // "_Entry", "_Exit", "_Position" and "_Price".
            UseGvData.GvSetStringByName("GVT_TXF_Strategy", "TXTS_01");
            UseGvData.GvSetIntByName("GVT_TXF_Entry", 3);
            UseGvData.GvSetIntByName("GVT_TXF_Exit", 4);
            UseGvData.GvSetIntByName("GVT_TXF_Position", 1);
            LoggedImpl impl = new LoggedImpl();
            double exitPrice = 9;
            int entryStep = 9, exitStep = 9, exitPosition = 9;

            // GVT_TXF_Price was never set.
            Assert.False(impl.GetGroupOPPrice("GVT_TXF", ref exitPrice, ref entryStep, ref exitStep, ref exitPosition));

            // On failure every ref output is reset to 0, even though each started at 9.
            Assert.Equal(0, exitPrice);
            Assert.Equal(0, entryStep);
            Assert.Equal(0, exitStep);
            Assert.Equal(0, exitPosition);
            // The unset price shows in the log as -9999 next to the values that were found.
            Assert.Contains("GV查無資料：GV資料 strStrategy【TXTS_01】, dStrikePrice【-9999】, iEntryOffset【3】, iExitOffset【4】, iPosition【1】", impl.Log);
        }
    }
}
