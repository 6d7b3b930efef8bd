/*
 * Tracks, for one MC trader id, a set of AP trader entries, each identified by account, strategy
 * name and symbol id and keyed by an integer id. It also maps MC order ids to the AP trader that
 * owns them. The instance tryGetAPTraderID finds or creates an entry. SaveAPOrder records an order
 * against it, and the two lookups go back from an order id to the AP trader id or its account. A
 * static counter shared by all instances supplies new ids when MCTraderID is -2.
 */
using System;
using System.Collections.Generic;

namespace FENBEREL
{
    using Fenvivia;
    using ATPluginInterface;
    using System.Windows.Forms;

    public class MCTrader
    {
        /// <summary>
        /// Increments the shared counter before returning, so the first call returns 1.
        /// </summary>
        public static int tryGetAPTraderID()
        {
            return ++APTraderID;
        }

        /// <summary>
        /// Shared by all MCTrader instances; this static method and the -2 branch of the instance
        /// overload both advance it.
        /// </summary>
        static int APTraderID = 0;
        private int MCTraderID_;
        public int MCTraderID
        {
            get
            {
                return MCTraderID_;
            }
        }

        public bool isWorking;

        //APTraderID
        public readonly SortedList<int, ApTraderInfo> APTraderInfos = new SortedList<int, ApTraderInfo>();

        /// <summary>
        /// Each MC order id maps to one AP trader id; SaveAPOrder keeps the first mapping recorded
        /// for an order.
        /// </summary>
        public SortedList<int, int> MCOrderID2APTrderIDs = new SortedList<int, int>();

        public MCTrader(int mcTraderID)
        {
            MCTraderID_ = mcTraderID;
        }

        /// <summary>
        /// Returns 0 for an order id that was never saved, the same value tryGetAPTraderID uses for
        /// no trader.
        /// </summary>
        public int GetAPTraderIDbyOrderID(int orderID)
        {
            try
            {
                int rt = 0;
                if (MCOrderID2APTrderIDs.TryGetValue(orderID, out rt))
                {
                    return rt;
                }
                return 0;
            }
            catch (Exception exi)
            {
                MessageBox.Show(exi.Message);
                return 0;
            }
        }

        /// <summary>
        /// Needs both the order mapping and the AP trader entry; returns null when either is
        /// missing.
        /// </summary>
        public string GetAccountbyOrderID(int orderID)
        {
            ApTraderInfo aPTraderInfo = null;
            int aPTraderID = 0;
            if (MCOrderID2APTrderIDs.TryGetValue(orderID, out aPTraderID)
                &&
                this.APTraderInfos.TryGetValue(aPTraderID, out aPTraderInfo))
            {
                return aPTraderInfo.Account;
            }
            return null;
        }

        public int tryGetAPTraderID(int mcTraderID, string account, string strategyName,string symboID)
        {
            // A null or empty account, strategy or symbol id gives 0 and creates nothing.
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(strategyName) || string.IsNullOrEmpty(symboID))
            {
                return 0;
            }
            // Linear scan: if an entry already has this account, strategy and symbol, its id is
            // returned. Repeated calls with the same triple therefore give the same id.
            foreach (var item in APTraderInfos.Values)
            {
                if (item.Account == account && item.StrategyName == strategyName && item.ApSymboID == symboID)
                {
                    return item.APTrderID;
                }
            }
            int apTraderID;
            // For any MCTraderID other than -2, the new id is the mcTraderID argument. For -2, the
            // shared counter advances, for example from 4 to 5, giving 5.
            if (this.MCTraderID != -2)
            {
                apTraderID = mcTraderID;
            }
            else
            {
                apTraderID = MCTrader.APTraderID = MCTrader.APTraderID + 1;
            }
            // An entry already under that id, such as the same mcTraderID with another account, is
            // replaced. Only the newest triple stays under that id.
            if (this.APTraderInfos.ContainsKey(apTraderID))
            {
                this.APTraderInfos.Remove(apTraderID);
            }
            this.APTraderInfos.Add(apTraderID, new ApTraderInfo(account, MCTraderID_, apTraderID, strategyName) { ApSymboID = symboID });
            return apTraderID;
        }

        /// <summary>
        /// An unknown APTraderID updates no trader info, but the order id is still mapped to it.
        /// </summary>
        public void SaveAPOrder(int APTraderID, int newMCOrderId, string brokerSymbol, string apSymboID, string apSymbolKey)
        {
            ApTraderInfo ApTraderInfo_ = null;
            if (this.APTraderInfos.TryGetValue(APTraderID, out ApTraderInfo_))
            {
                // A repeated order id keeps its first broker symbol, while the symbol id and key
                // are overwritten on every call.
                if (!ApTraderInfo_.MCOrderIDstoSymbol.ContainsKey(newMCOrderId))
                {
                    ApTraderInfo_.MCOrderIDstoSymbol.Add(newMCOrderId, brokerSymbol);
                }
                ApTraderInfo_.ApSymboID = apSymboID;
                ApTraderInfo_.ApSymbolKey = apSymbolKey;
            }
            if (!this.MCOrderID2APTrderIDs.ContainsKey(newMCOrderId))
            {
                this.MCOrderID2APTrderIDs.Add(newMCOrderId, APTraderID);
            }
        }

        /// <summary>
        /// Calls TC.DeleteTrader for each AP trader id; this object's own collections are left
        /// unchanged.
        /// </summary>
        public void DeleteTrader(BaseTradingCenter TC)
        {
            foreach (var item in this.APTraderInfos.Values)
            {
                TC.DeleteTrader(item.APTrderID);
            }
        }
    }

    /// <summary>
    /// Per-AP-trader state: identity, MC order ids with their broker symbols, open P/L, and
    /// positions keyed by string.
    /// </summary>
    public class ApTraderInfo
    {
        private string StrategyName_;
        public SortedList<int, string> MCOrderIDstoSymbol = new SortedList<int, string>();//int mcOrderID,string BrokerSymbol

        public string Account;
        public int MCTraderID;
        public int APTrderID;
        public bool isOCOGruper = false;

        public bool isChgOrders = false;


        public double AccountOpenPL;

        public SortedList<string, PositionInfo> PositionInfos = new SortedList<string, PositionInfo>();

        public string ApSymboID;
        public string ApSymbolKey;
        public string StrategyName
        {
            get
            {
                return StrategyName_;
            }
            set
            {
                StrategyName_ = value;
            }
        }

        public ApTraderInfo(string account, int mcTraderID, int apTraderID, string strategAName)
        {
            this.Account = account;
            this.MCTraderID = mcTraderID;
            this.APTrderID = apTraderID;
            this.StrategyName_ = strategAName;
        }

    }
}
