// Example host: stands in for the desktop trading platform that loads the plug-in through COM (the platform
// cannot be had here). It does the host's part and no more: it makes the plug-in by its ProgId, its property
// window by the CLSID the plug-in names and the login object by its ProgId, hands Initialize an events object
// that prints every callback on one line, and reads one command a line from standard input, each calling one
// host entry (commands: see Run below and sample.txt).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ATPluginInterface;
using Microsoft.VisualBasic;

namespace Host
{
    /// <summary>
    /// The events object handed to Initialize: prints each callback on one line.
    /// </summary>
    public class HostEvents : MTPA_HOST_ITradingPluginEvents, MTPA_HOST_ITradingPluginEvents3
    {
        private static void Print(string name, params object[] args)
        {
            string[] s = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                s[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
            }
            Console.WriteLine(name + " " + string.Join(", ", s));
        }

        public void OnRealTime(string BrokerSymbolName, MTPA_RTPriceType PriceType, double Value)
        {
            Print("OnRealTime", BrokerSymbolName, PriceType, Value);
        }

        public void OnMessage(MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text)
        {
            Print("OnMessage", MessageType, ErrorCode, Text);
        }

        public void OnAccountUpdates(string Account, MTPA_AccountAttribites Attribute, double Value)
        {
            Print("OnAccountUpdates", Account, Attribute, Value);
        }

        public void OnMarketPosition(string BrokerSymbolName, string Account, int Position, double AvgPrice)
        {
            Print("OnMarketPosition", BrokerSymbolName, Account, Position, AvgPrice);
        }

        public void OnPositionUpdates(string BrokerSymbolName, string Account, MTPA_PositionAttribites Attribute, double Value)
        {
            Print("OnPositionUpdates", BrokerSymbolName, Account, Attribute, Value);
        }

        public void OnConnectionState(MTPA_ConnectionState State, string Message)
        {
            Print("OnConnectionState", State, Message);
        }

        public void OnAccountListChanged(string[] Accounts)
        {
            Print("OnAccountListChanged", string.Join(" ", Accounts ?? new string[0]));
        }

        public void OnOrderState(string BrokerSymbolName, string Account, int OrderID, MTPA_SOrder3 Order, MTPA_OrdrsStatus Status, int FilledContracts, double AvgFillPrice, double LastFillPrice, string BrokerSpecificOrderID, string ErrorMsg)
        {
            Print("OnOrderState", BrokerSymbolName, Account, OrderID, Status, FilledContracts, AvgFillPrice, LastFillPrice, BrokerSpecificOrderID, ErrorMsg,
                string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} limit={3} stop={4}]", Order.Action, Order.Quantity, Order.Category, Order.LimitPrice, Order.StopPrice));
        }

        public void OnMessage(int TraderID, MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text)
        {
            Print("OnMessage", TraderID, MessageType, ErrorCode, Text);
        }
    }

    /// <summary>
    /// What the host keeps for one trader and hands the property window: the plug-in and the trader's parameters.
    /// </summary>
    public class HostTrader : MTPA_HOST_ITradingPlugin
    {
        public HostTrader(object plugin)
        {
            Plugin = plugin;
        }

        public object Plugin { get; private set; }
        public object TraderAdditionalParams { get; set; }
    }

    public static class Program
    {
        private static object plugin_;
        private static object propertyWindow_;
        private static readonly Dictionary<int, HostTrader> traders_ = new Dictionary<int, HostTrader>();

        [STAThread]
        public static int Main()
        {
            // As COM would from its registry: CreateObject makes the class that carries the ProgId (under Mono, found
            // in the assemblies beside the host).
            try
            {
                plugin_ = Interaction.CreateObject("FENBEREL.YF.1");
            }
            catch (Exception ex)
            {
                Console.WriteLine("cannot create FENBEREL.YF.1: " + ex.Message);
                return 1;
            }
            Console.WriteLine("created " + plugin_.GetType().FullName);

            // Standard input is read on its own thread so that the plug-in's Invoke/BeginInvoke calls keep being pumped here.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(delegate ()
            {
                string l;
                while ((l = Console.ReadLine()) != null)
                {
                    lines.Add(l);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            while (!lines.IsCompleted)
            {
                Application.DoEvents();
                string line;
                if (!lines.TryTake(out line, 20))
                {
                    continue;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Run(line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error " + ex.GetType().Name + ": " + ex.Message);
                }
            }
            // The plug-in's own threads do not end the process; the host does.
            Environment.Exit(0);
            return 0;
        }

        private static void Run(string[] a)
        {
            MTPA_ITradingPlugin plugin = (MTPA_ITradingPlugin)plugin_;
            switch (a[0])
            {
                case "init":
                    plugin.Initialize(new HostEvents());
                    break;
                case "connect":
                    plugin.Connect(null);
                    break;
                case "isconnected":
                    Console.WriteLine("IsConnected " + plugin.IsConnected);
                    break;
                case "createtrader":      // createtrader <traderID> <brokerSymbolName>
                    Trader(int.Parse(a[1]), a[2]);
                    plugin.CreateTrader(a[2], int.Parse(a[1]));
                    break;
                case "deletetrader":      // deletetrader <traderID>
                    plugin.DeleteTrader(int.Parse(a[1]));
                    traders_.Remove(int.Parse(a[1]));
                    break;
                case "place":             // place <traderID> <brokerSymbolName> <account|-> <order>
                    int orderID = ((MTPA_ITradingPlugin3)plugin_).PlaceOrder(int.Parse(a[1]), a[2], Account(a[3]),
                        Trader(int.Parse(a[1]), a[2]).TraderAdditionalParams, Order(a, 4));
                    Console.WriteLine("OrderID " + orderID);
                    break;
                case "cancel":            // cancel <traderID> <orderID>
                    plugin.CancelOrder(int.Parse(a[1]), int.Parse(a[2]));
                    break;
                case "modify":            // modify <traderID> <orderID> <brokerSymbolName> <account|-> <order>
                    ((MTPA_ITradingPluginOrders3Modify)plugin_).ModifyOrder(int.Parse(a[1]), int.Parse(a[2]), a[3], Account(a[4]),
                        Trader(int.Parse(a[1]), a[3]).TraderAdditionalParams, Order(a, 5), MTPA_ModifiableOrderFields._ordModFieldSizeAndPricesOnly);
                    break;
                case "update":            // update all|positions
                    ((MTPA_ITradingPlugin3)plugin_).RequestUpdates(a[1] == "positions" ? MTPA_UpdatableItems._updCat_Positions : MTPA_UpdatableItems._updCat_All);
                    break;
                case "subscribe":         // subscribe <brokerSymbolName>
                    ((MTPA_ITradingPluginSymbology)plugin_).SubscribeToRT(a[1]);
                    break;
                case "unsubscribe":
                    ((MTPA_ITradingPluginSymbology)plugin_).UnsubscribeFromRT(a[1]);
                    break;
                case "brokersymbol":      // brokersymbol <Stock|Futures|Options> <exchange> <symbol> <yyyy/MM/dd> <big point value> <root>
                    MTPA_MCSymbolInfo2 info = new MTPA_MCSymbolInfo2();
                    info.SymbolCategory = (MTPA_MCSymbolCategories)Enum.Parse(typeof(MTPA_MCSymbolCategories), "MTPA_MC_" + a[1]);
                    info.SymbolExchange = a[2];
                    info.SymbolName = a[3];
                    info.SymbolExpiry = DateTime.ParseExact(a[4], "yyyy/MM/dd", CultureInfo.InvariantCulture);
                    info.BigPointValue = double.Parse(a[5], CultureInfo.InvariantCulture);
                    info.SymbolRoot = a[6];
                    Console.WriteLine("BrokerSymbolName " + ((MTPA_ITradingPluginSymbology3)plugin_).get_BrokerSymbolName(info));
                    break;
                case "symbolinfo":        // symbolinfo <brokerSymbolName>
                    MTPA_MCSymbolInfo2 s = ((MTPA_ITradingPluginSymbology3)plugin_).get_MCSymbolInfo(a[1]);
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "SymbolInfo {0}, {1}, {2}, {3:yyyy/MM/dd}, {4}, {5}; category {6}",
                        s.SymbolName, s.SymbolExchange, s.SymbolCategory, s.SymbolExpiry, s.BigPointValue, s.SymbolRoot,
                        ((MTPA_ITradingPluginSymbology2)plugin_).get_SymbolCategory(a[1])));
                    break;
                case "accounts":
                    Console.WriteLine("AccountNames " + string.Join(" ", ((MTPA_ITradingPluginInfo2)plugin_).AccountNames));
                    Console.WriteLine("Accounts " + string.Join(" ", ((MTPA_ITradingPluginInfo2)plugin_).Accounts));
                    break;
                case "traderprop":        // traderprop <traderID>
                    Console.WriteLine("AccountID " + ((MTPA_ITraderPropertiesInfo)plugin_).get_Property(int.Parse(a[1]),
                        traders_[int.Parse(a[1])].TraderAdditionalParams, MTPA_TraderProperties._traderPropertyAccountID));
                    break;
                case "serialize":         // serialize <traderID>
                    byte[] bytes = ((MTPA_ITPSerializable)plugin_).SerializeTraderAdditionalParams(traders_[int.Parse(a[1])].TraderAdditionalParams);
                    Console.WriteLine("TraderAdditionalParams " + Convert.ToBase64String(bytes));
                    break;
                case "deserialize":       // deserialize <traderID> <base64 from serialize>
                    traders_[int.Parse(a[1])].TraderAdditionalParams =
                        ((MTPA_ITPSerializable)plugin_).DeSerializeTraderAdditionalParams(Convert.FromBase64String(a[2]));
                    break;
                case "props":             // props <traderID> <brokerSymbolName>: the property window, modal
                    Console.WriteLine("ShowProperties " + ((MTPA_ITradingPluginPropertiesWindow2)Window()).ShowProperties(0,
                        Trader(int.Parse(a[1]), a[2]), ((MTPA_ITradingPluginSymbology3)plugin_).get_MCSymbolInfo(a[2])));
                    break;
                case "login":             // the login dialog, modal; called late-bound as through its dispinterface
                    object login = Interaction.CreateObject("BelnoNo.YF.3");
                    object[] args = new object[2];
                    object ok = login.GetType().InvokeMember("ShowLoginDialog", BindingFlags.InvokeMethod, null, login, args);
                    Console.WriteLine("ShowLoginDialog " + ok + ", user " + args[0]);
                    break;
                case "disconnect":
                    plugin.Disconnect();
                    break;
                case "uninit":
                    plugin.Uninitialize();
                    break;
                case "wait":              // wait <milliseconds>, pumping messages so reports arrive
                    DateTime until = DateTime.Now.AddMilliseconds(int.Parse(a[1]));
                    while (DateTime.Now < until)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    break;
                default:
                    Console.WriteLine("unknown command " + a[0]);
                    break;
            }
        }

        /// <summary>
        /// The property window: the class whose CLSID the plug-in names, made once, as COM would from its registry.
        /// </summary>
        private static object Window()
        {
            if (propertyWindow_ == null)
            {
                Guid clsid = new Guid(((MTPA_ITradingPluginInfo)plugin_).PropertyWindowCLSID);
                // Unlike COM, which finds a CLSID through the registry in whichever server
                // registers it, this looks only among the classes of the plug-in's own assembly,
                // so a window class kept in another assembly is not found here and the method
                // throws.
                foreach (Type t in plugin_.GetType().Assembly.GetTypes())
                {
                    if (t.IsClass && t.GUID == clsid)
                    {
                        propertyWindow_ = Activator.CreateInstance(t);
                    }
                }
                if (propertyWindow_ == null)
                {
                    // The exception built from a message alone carries the generic failure code,
                    // not the class-not-registered code that COM itself returns for an unknown
                    // CLSID, so only the message text marks the case.
                    throw new COMException("Class not registered: " + clsid);
                }
            }
            return propertyWindow_;
        }

        /// <summary>
        /// The host's trader: new ones get the parameters the property window's SetDefaultProperties gives.
        /// </summary>
        private static HostTrader Trader(int traderID, string brokerSymbolName)
        {
            HostTrader trader;
            if (!traders_.TryGetValue(traderID, out trader))
            {
                trader = new HostTrader(plugin_);
                ((MTPA_ITradingPluginPropertiesWindow2)Window()).SetDefaultProperties(trader,
                    ((MTPA_ITradingPluginSymbology3)plugin_).get_MCSymbolInfo(brokerSymbolName));
                traders_.Add(traderID, trader);
            }
            return trader;
        }

        private static string Account(string s)
        {
            return s == "-" ? string.Empty : s;
        }

        /// <summary>
        /// An entry order from &lt;buy|sell&gt; &lt;quantity&gt; &lt;market|limit|stop|stoplimit&gt; [limit price] [stop price].
        /// </summary>
        private static MTPA_SOrder3 Order(string[] a, int i)
        {
            MTPA_SOrder3 order = new MTPA_SOrder3();
            order.Type = MTPA_OrdrType._ordTypeEntry;
            order.Action = a[i] == "sell" ? MTPA_OrdrActn._ordActnSell : MTPA_OrdrActn._ordActnBuy;
            order.Quantity = int.Parse(a[i + 1]);
            switch (a[i + 2])
            {
                case "market": order.Category = MTPA_OrdrCtgry._ordCatMarket; break;
                case "stop": order.Category = MTPA_OrdrCtgry._ordCatStop; break;
                case "stoplimit": order.Category = MTPA_OrdrCtgry._ordCatStopLimit; break;
                default: order.Category = MTPA_OrdrCtgry._ordCatRegular; break;
            }
            if (a.Length > i + 3)
            {
                order.LimitPrice = double.Parse(a[i + 3], CultureInfo.InvariantCulture);
            }
            if (a.Length > i + 4)
            {
                order.StopPrice = double.Parse(a[i + 4], CultureInfo.InvariantCulture);
            }
            return order;
        }
    }
}
