/*
 * Splits a pipe-separated result of KEY=value pairs into records and hands each record, with its
 * account, to a handler. Keys are trimmed and upper-cased, and a repeated key starts the next
 * record. Records whose BHNO, ACNO and SUBA match no account are skipped.
 */
using System.Collections.Generic;
using Fenvivia;

namespace FENBEREL.YF
{
    using TTagValues = SortedList<string, string>;

    partial class SOLRATIXConnection : BrokerConnection
    {
        private delegate void TRptParsedHandler(TTagValue values, AccRec accRec);

        private class TTagValue : TTagValues
        {
            /// <summary>
            /// Nothing is parsed when rowCount is zero or less; one instance is cleared and
            /// refilled for every record, so the handler must copy any value it keeps.
            /// </summary>
            public void Parse(TRptParsedHandler rptParsedHandler, int rowCount, string results)
            {
                if (rowCount <= 0)
                    return;

                string[] strs = results.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                int index = 0;

                // Stops when a record comes back empty at the end of input, or at a piece without
                // '='.
                while (this.Parse(ref strs, ref index))
                {
                    if (this.Count <= 0)
                        return;
                    AccRec accRec = AccRec.TryGetAccRec(GetValueOrEmpty("BHNO"), GetValueOrEmpty("ACNO"), GetValueOrEmpty("SUBA"));
                    if (accRec != null)
                        rptParsedHandler(this, accRec);
                }
            }

            /// <summary>
            /// Fills this instance from strs starting at index and leaves index on the first piece
            /// of the next record.
            /// </summary>
            public bool Parse(ref string[] strs, ref int index)
            {
                string aKey, aValue;
                int equalPos;

                Clear();
                int len = strs.Length;
                while (index < len)
                {
                    string s = strs[index];
                    equalPos = s.IndexOf('=');
                    if (equalPos < 0)
                        return false;

                    aKey = s.Substring(0, equalPos).Trim().ToUpper();
                    if (ContainsKey(aKey))  // New record?
                        return true;

                    aValue = s.Substring(equalPos + 1).Trim();
                    this.Add(aKey, aValue);
                    ++index;
                }
                return true;
            }

            public string GetValueOrEmpty(string key)
            {
                string value;
                if (TryGetValue(key, out value))
                    return value;
                return string.Empty;
            }
        }
    }
}
