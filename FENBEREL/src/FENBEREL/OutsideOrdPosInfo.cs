/*
 * Keeps positions in a dictionary keyed by "accountKey,symbolKey", with side indexes. One index
 * maps each position object back to its key, and another maps symbol keys to broker symbol names.
 * Positions are also grouped by broker name, with a separate bucket for positions whose symbol key
 * has no broker name yet. AddPosition creates a position the first time a key is seen and files it
 * under its broker name or as unmapped, then adds the quantity. SetBrokerSymbolName later assigns
 * or renames a broker name and moves waiting unmapped positions into the named bucket. Postions
 * enumerates only positions that have a broker name.
 */
using System;
using System.Collections.Generic;

namespace FENBEREL
{
    using Fenvivia;
    using ATPluginInterface;

    public class OutsideOrdPosInfo : SortedDictionary<string, PositionInfo>
    {
        /// <summary>
        /// Keyed by symbol key; holds positions created before their symbol key had a broker name.
        /// </summary>
        private SortedList<string, List<PositionInfo>> UnmappedPositions = new SortedList<string, List<PositionInfo>>();
        /// <summary>
        /// Lets GetKey and GetAccKey find a position's key from the object itself; an entry is
        /// added only when a position is created.
        /// </summary>
        private Dictionary<PositionInfo, string> ReverseKeyMap = new Dictionary<PositionInfo, string>();

        /// <summary>
        /// ClearPosition does not clear this map, so positions added after clearing go straight
        /// into their broker-name bucket.
        /// </summary>
        private SortedList<string, string> symbolKey2BrokerSymbolNameMap = new SortedList<string, string>();
        private SortedList<string, List<PositionInfo>> PositionsMapByBrokerSymbol = new SortedList<string, List<PositionInfo>>();

        public PositionInfo AddPosition(AccRec accRec, string symbolKey, int quantity)
        {
            // For example, account key "A1" and symbol key "S" give "A1,S".
            string key = GetKey(accRec, symbolKey);
            string brokerSymbolName = null;
            symbolKey2BrokerSymbolNameMap.TryGetValue(symbolKey, out brokerSymbolName);

            PositionInfo info;
            // Only a new key is indexed. An existing position just gets the quantity added, and
            // its bucket is not revisited.
            if (!TryGetValue(key, out info))
            {
                info = new PositionInfo();
                Add(key, info);
                ReverseKeyMap.Add(info, key);

                if (brokerSymbolName == null)
                {
                    var list = this.FetchPositionList(ref UnmappedPositions, symbolKey);
                    list.Add(info);
                }
                else
                {
                    info.BrokerSymbolName = brokerSymbolName;
                    List<PositionInfo> list = this.FetchPositionList(ref PositionsMapByBrokerSymbol, brokerSymbolName);
                    list.Add(info);
                }

            }

            // Adds the signed quantity, so +3 then -1 leaves 2; totalAmount_ is not touched here.
            info.Position += quantity;
            return info;
        }

        public void ClearPosition()
        {
            this.Clear();
            this.UnmappedPositions.Clear();
            this.ReverseKeyMap.Clear();
            this.PositionsMapByBrokerSymbol.Clear();
        }

        /// <summary>
        /// A symbol key that already has a name is renamed, and a new symbol key is recorded. In
        /// both cases, any unmapped positions for that key then move into the named bucket.
        /// </summary>
        public void SetBrokerSymbolName(string symbolKey, string brokerSymbolName)
        {
            string oldBrokerSymbolName = null;
            if (this.symbolKey2BrokerSymbolNameMap.TryGetValue(symbolKey, out oldBrokerSymbolName))
            {
                this.symbolKey2BrokerSymbolNameMap[symbolKey] = brokerSymbolName;

                // Takes the whole bucket of the old name, including positions under that name that
                // came from other symbol keys; passing false avoids creating an empty bucket.
                List<PositionInfo> list = this.FetchPositionList(ref this.PositionsMapByBrokerSymbol, oldBrokerSymbolName, false);
                if(list!=null)
                {
                    foreach (var item in list)
                    {
                        item.BrokerSymbolName = brokerSymbolName;
                    }
                    // Removing before merging keeps each position once when the old and new names
                    // are equal; a bucket the new name already has takes these positions too.
                    this.PositionsMapByBrokerSymbol.Remove(oldBrokerSymbolName);
                    this.FetchPositionList(ref this.PositionsMapByBrokerSymbol, brokerSymbolName).AddRange(list);
                    
                }
            }
            else
            {
                this.symbolKey2BrokerSymbolNameMap.Add(symbolKey, brokerSymbolName);
            }
            List<PositionInfo> unmappedList;
            // Removing the unmapped bucket first means each waiting position is moved only once.
            if (this.UnmappedPositions.TryGetValue(symbolKey, out unmappedList))
            {
                this.UnmappedPositions.Remove(symbolKey);
                {
                    List<PositionInfo> mappedList = this.FetchPositionList(ref this.PositionsMapByBrokerSymbol, brokerSymbolName);
                    foreach (var item in unmappedList)
                    {
                        item.BrokerSymbolName = brokerSymbolName;
                        mappedList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes to it change the index; returns null when no
        /// position has that name.
        /// </summary>
        public List<PositionInfo> GetPositionByBrokerSymbolName(string brokerSymbolName)
        {
            List<PositionInfo> positions;
            if (this.PositionsMapByBrokerSymbol.TryGetValue(brokerSymbolName, out positions))
            {
                return positions;
            }
            return null;
        }

        public string GetKey(PositionInfo pos)
        {
            string result;
            if (this.ReverseKeyMap.TryGetValue(pos, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// The account part is the text before the first comma, so "A1,S" gives "A1". Returns null
        /// when the position is unknown or the key has no comma or starts with one.
        /// </summary>
        public string GetAccKey(PositionInfo pos)
        {
            string key = GetKey(pos);
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            int i = key.IndexOf(',');
            if (i < 1)
            {
                return null;
            }
            return key.Substring(0, i);
        }

        /// <summary>
        /// Shorthand that creates and stores an empty list when the key is missing.
        /// </summary>
        private List<PositionInfo> FetchPositionList(ref SortedList<string, List<PositionInfo>> map, string key)
        {
            return FetchPositionList(ref map, key, true);
        }
        /// <summary>
        /// With newWhenNotFound false, a missing key gives null and the map is unchanged.
        /// </summary>
        private List<PositionInfo> FetchPositionList(ref SortedList<string, List<PositionInfo>> map, string key, bool newWhenNotFound)
        {
            List<PositionInfo> list;
            if (!map.TryGetValue(key, out list))
            {
                if (newWhenNotFound)
                {
                    list = new List<PositionInfo>();
                    map.Add(key, list);
                }
                else
                {
                    list = null;
                }
            }
            return list;
        }

        private string GetKey(AccRec accRec, string symbolKey)
        {
            return string.Format("{0},{1}", accRec.AccKey, symbolKey);
        }

        /// <summary>
        /// Yields lazily, bucket by bucket in broker-name order; unmapped positions are never
        /// returned.
        /// </summary>
        public System.Collections.IEnumerable Postions
        {
            get
            {
                foreach (List<PositionInfo> posList in PositionsMapByBrokerSymbol.Values)
                {
                    foreach (PositionInfo position in posList)
                    {
                        yield return position;
                    }
                }
            }
        }
    }
}
