/*
 * Stands in for the broker's order control (the ActiveX control with CLSID
 * 123EF3EE-622E-426A-BE88-C1804D488613, interfaces QuadeRex._DYTMCOrd and _DYTMCOrdEvents) and for
 * the broker's trading server behind it, neither of which can be had here. Where ActiveX is not
 * available AxYFOrd makes this class by its CLSID and advises its event sink through
 * IConnectionPointContainer, as COM would.
 * The server's state is its own: the user ID, password, accounts and positions of earlier days from
 * the accounts file (env YFORD_ACCOUNTS, default accounts.txt beside this assembly), and the orders
 * and fills made since, shared by every control of this process on the same file. Prices come from
 * the quote source's ticks file (env QUOTE_TICKS, default ticks.txt beside this assembly; a
 * contract's last line there gives its last price): market orders fill at that price, limit orders
 * fill at it when marketable and otherwise work until cancelled (IOC/FOK ones are killed), stop
 * orders trigger when that price has reached their trigger and otherwise work. Events are queued to
 * the thread that made the control, as an ActiveX control posts them to its window, so they reach
 * the sinks after the call that caused them has returned. The 8-digit error codes and their texts
 * are the stand-in's own.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using QuadeRex;

namespace BrokerControl
{
    [Guid("123EF3EE-622E-426A-BE88-C1804D488613")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class YFOrdControl : _DYTMCOrd, IConnectionPointContainer, IConnectionPoint
    {
        // Link and query codes of the control (what the plug-in reads as ELinkStatus).
        private const int LogonOK = 2, PassError = 5, QuerySending = 100, LinkBroken = -1, InvalidAcc = -4, InvalidFunc = -5, InvalidAccMkt = -10;
        private const string OK = "00000000";

        private class Account
        {
            public string Branch, AccNo, SubNo;
            public int Flags;
        }

        private class Order
        {
            public bool Foreign, Limit, Stop, Ioc;
            public string Branch, AccNo, SubNo, Market, Side, Symbol, Side2, Symbol2, PriceType, Cond, OffSet, StrPrice, StrPrice2;
            public string Date, Time, SeqNo, OrderNo, Status, Exchange = string.Empty;
            public double Price, Trigger, AvgPrice;
            public int Qty, WorkQty, KillQty, DealQty;

            public Order Clone()
            {
                return (Order)MemberwiseClone();
            }
        }

        private class Server
        {
            public string User, Password;
            public int LastSeq;
            public readonly List<Account> Accounts = new List<Account>();
            public readonly List<Order> Orders = new List<Order>();
            // "F|branch|account|subaccount|contract" (R for foreign futures) -> net lots
            public readonly Dictionary<string, int> Positions = new Dictionary<string, int>();
        }

        private static readonly Dictionary<string, Server> Servers = new Dictionary<string, Server>();
        private static readonly string Dir = Path.GetDirectoryName(typeof(YFOrdControl).Assembly.Location);

        private readonly Server server_;
        private readonly Control window_ = new Control();
        private readonly Dictionary<int, _DYTMCOrdEvents> sinks_ = new Dictionary<int, _DYTMCOrdEvents>();
        private int lastCookie_, lastWorkID_;
        private bool logon_, waitOrdResult_;
        private string logPath_, source_ = string.Empty;

        public YFOrdControl()
        {
            string path = Setting("YFORD_ACCOUNTS", "accounts.txt");
            lock (Servers)
            {
                if (!Servers.TryGetValue(path, out server_))
                {
                    server_ = LoadServer(path);
                    Servers.Add(path, server_);
                }
            }
            window_.CreateControl();
        }

        private static string Setting(string env, string file)
        {
            string path = Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(path) ? Path.Combine(Dir, file) : path;
        }

        private static Server LoadServer(string path)
        {
            Server server = new Server();
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq < 0 || line.TrimStart().StartsWith("#"))
                    continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                string[] f = value.Split(',').Select(s => s.Trim()).ToArray();
                if (key == "user")
                    server.User = value;
                else if (key == "password")
                    server.Password = value;
                else if (key == "account" && f.Length == 4)
                    server.Accounts.Add(new Account { Branch = f[0], AccNo = f[1], SubNo = f[2], Flags = Convert.ToInt32(f[3], f[3].StartsWith("0x") ? 16 : 10) });
                else if (key == "position" && f.Length == 6)
                    server.Positions[PositionKey(f[0] == "R", f[1], f[2], f[3], f[4])] = int.Parse(f[5]);
            }
            return server;
        }

        private static string PositionKey(bool foreign, string branch, string accNo, string subNo, string symbol)
        {
            return string.Join("|", foreign ? "R" : "F", branch, accNo, subNo, symbol);
        }

        private static string Text(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private void Log(string format, params object[] args)
        {
            string path = logPath_;
            if (path == null)
                return;
            try
            {
                File.AppendAllText(Path.Combine(path, "YFOrd_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), DateTime.Now.ToString("HH:mm:ss.fff ") + string.Format(format, args) + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queues an event to the control's thread; it goes to the sinks advised when it runs.
        /// </summary>
        private void Raise(string text, Action<_DYTMCOrdEvents> call)
        {
            window_.BeginInvoke((MethodInvoker)delegate
            {
                Log("{0}", text);
                _DYTMCOrdEvents[] sinks;
                lock (sinks_)
                    sinks = sinks_.Values.ToArray();
                foreach (_DYTMCOrdEvents sink in sinks)
                {
                    try
                    {
                        call(sink);
                    }
                    catch (Exception ex)
                    {
                        Log("{0}: sink exception {1}", text, ex);
                        Console.Error.WriteLine("YFOrdControl {0}: sink exception {1}", text, ex);
                    }
                }
            });
        }

        #region _DYTMCOrd

        public int SetFutOrdConnection(string ID, string Pass, string IP, int Port)
        {
            Log("SetFutOrdConnection({0},{1}:{2})", ID, IP, Port);
            // The IP and Port arguments are only logged and no connection is made: the user ID and
            // password are checked against the accounts file. The broker's control instead logs on
            // to the trading server at that address.
            int status = ID != server_.User ? InvalidAcc : Pass != server_.Password ? PassError : LogonOK;
            logon_ = status == LogonOK;
            string accList = status == InvalidAcc ? "無此使用者" : status == PassError ? "密碼錯誤"
                : string.Join(";", server_.Accounts.Select(a => string.Join(",", a.Branch, a.AccNo, a.SubNo, a.Flags)));
            Raise(string.Format("OnLogonS({0},{1})", status, accList), sink => sink.OnLogonS(status, accList, string.Empty, string.Empty));
            return 0;
        }

        public void DoLogout()
        {
            Log("DoLogout");
            logon_ = false;
        }

        public void SetLog(int Enable, string LogPath)
        {
            logPath_ = Enable != 0 ? LogPath : null;
            Log("SetLog({0})", LogPath);
        }

        public void SetWaitOrdResult(int Wait)
        {
            waitOrdResult_ = Wait != 0;
        }

        public void SetSource(string ordSource, string flag)
        {
            Log("SetSource({0},{1})", ordSource, flag);
            source_ = ordSource ?? string.Empty;
        }

        public object getSelf()
        {
            return this;
        }

        public string SendOrderF(string FCode, string CommodityType, string BranchID, string AcNo, string SubAcNo, string OrdNo, string BSCode, string FutNo, string Pri1, string Qty1, string OffSet, string PriType, string OrdCond, string BSCode2, string FutNo2)
        {
            Log("SendOrderF({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14})", FCode, CommodityType, BranchID, AcNo, SubAcNo, OrdNo, BSCode, FutNo, Pri1, Qty1, OffSet, PriType, OrdCond, BSCode2, FutNo2);
            Order order = new Order
            {
                Market = CommodityType, Side = BSCode, Symbol = FutNo, Side2 = BSCode2, Symbol2 = FutNo2, PriceType = PriType, Cond = OrdCond,
                OffSet = OffSet, StrPrice = Pri1 ?? string.Empty, StrPrice2 = string.Empty, Limit = PriType == "L", Ioc = OrdCond == "I" || OrdCond == "F",
            };
            return Send(FCode, BranchID, AcNo, SubAcNo, OrdNo, Qty1, order, PriType == "L" || PriType == "M");
        }

        /// <summary>
        /// PriceType 1 limit (Pri1), 2 market, 4 stop (trigger Pri2), 8 stop limit (trigger Pri2, limit Pri1).
        /// </summary>
        public string RfSendOrder(string FCode, string OrderMarket, string BranchID, string AcNo, string SubAcNo, string OrdNo, string BSCode, string FutNo, string PriceType, string Pri1, string Pri2, string Qty, string OffSet)
        {
            Log("RfSendOrder({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12})", FCode, OrderMarket, BranchID, AcNo, SubAcNo, OrdNo, BSCode, FutNo, PriceType, Pri1, Pri2, Qty, OffSet);
            Order order = new Order
            {
                Foreign = true, Market = OrderMarket, Side = BSCode, Symbol = FutNo, PriceType = PriceType, OffSet = OffSet,
                StrPrice = Pri1 ?? string.Empty, StrPrice2 = Pri2 ?? string.Empty, Limit = PriceType == "1" || PriceType == "8", Stop = PriceType == "4" || PriceType == "8",
            };
            return Send(FCode, BranchID, AcNo, SubAcNo, OrdNo, Qty, order, PriceType == "1" || PriceType == "2" || order.Stop);
        }

        public int ReportQuery(string Func, string Bhno, string AcNo, string Suba, string Stus, string Kind, string Cflg)
        {
            Log("ReportQuery({0},{1},{2},{3},{4},{5},{6})", Func, Bhno, AcNo, Suba, Stus, Kind, Cflg);
            int ret = Func == "F" ? CheckQuery(Bhno, AcNo, Suba) : InvalidFunc;
            if (ret == QuerySending)
            {
                List<string> rows = OrderRows(false, Bhno, AcNo, Suba, "*");
                string results = string.Join("|", rows);
                Raise("OnReportQuery: " + results, sink => sink.OnReportQuery(rows.Count, results));
            }
            return ret;
        }

        public int RfReportQuery(string Bhno, string AcNo, string Suba, string Stus, string Cflg, string Exch)
        {
            Log("RfReportQuery({0},{1},{2},{3},{4},{5})", Bhno, AcNo, Suba, Stus, Cflg, Exch);
            int ret = CheckQuery(Bhno, AcNo, Suba);
            if (ret == QuerySending)
            {
                List<string> rows = OrderRows(true, Bhno, AcNo, Suba, Exch);
                string results = string.Join("|", rows);
                Raise("OnRfReportQuery: " + results, sink => sink.OnRfReportQuery(rows.Count, results));
            }
            return ret;
        }

        /// <summary>
        /// Params "Func=FA009|Bhno=..|Acno=..|Suba=.." (local futures positions) or Func=RA004
        /// (foreign futures positions); the answer comes back with WorkID.
        /// </summary>
        public int UserDefinsFunc(string Params, string WorkID)
        {
            Log("UserDefinsFunc({0},{1})", Params, WorkID);
            Dictionary<string, string> args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (Params ?? string.Empty).Split('|'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    args[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
            string Arg(string name) => args.TryGetValue(name, out string value) ? value : string.Empty;
            string func = Arg("Func"), branch = Arg("Bhno"), accNo = Arg("Acno"), subNo = Arg("Suba");
            bool foreign = func == "RA004";
            int ret = foreign || func == "FA009" ? CheckQuery(branch, accNo, subNo) : InvalidFunc;
            if (ret == QuerySending)
            {
                List<string> rows = new List<string>();
                string prefix = PositionKey(foreign, branch, accNo, subNo, string.Empty);
                lock (server_)
                {
                    foreach (KeyValuePair<string, int> pos in server_.Positions.Where(p => p.Key.StartsWith(prefix) && p.Value != 0))
                    {
                        string symbol = pos.Key.Substring(prefix.Length);
                        if (foreign)
                            rows.Add(string.Format("bhno={0}|acno={1}|suba={2}|comno={3}|exch={4}|ps={5}|qty={6}", branch, accNo, subNo, symbol, Exchange(symbol), pos.Value > 0 ? "B" : "S", Math.Abs(pos.Value)));
                        else
                            rows.Add(string.Format("BHNO={0}|ACNO={1}|SUBA={2}|SYMB={3}|NET_LOTS_BS={4}|NET_LOTS_B={5}|NET_LOTS_S={6}", branch, accNo, subNo, ToYYMM(symbol), pos.Value, Math.Max(pos.Value, 0), Math.Max(-pos.Value, 0)));
                    }
                }
                string results = string.Join("|", rows);
                Raise(WorkID + ": " + results, sink => sink.OnUserDefinsFuncResult(rows.Count, results, WorkID));
            }
            return ret;
        }

        /// <summary>
        /// The plug-in does not query deals; these are not served.
        /// </summary>
        public int DealQuery(string Func, string Bhno, string AcNo, string Suba, string Kind)
        {
            return InvalidFunc;
        }

        public int RfDealQuery(string Bhno, string AcNo, string Suba, string Exch)
        {
            return InvalidFunc;
        }

        #endregion

        #region trading server

        private Account FindAccount(string branch, string accNo, string subNo)
        {
            return logon_ ? server_.Accounts.Find(a => a.Branch == branch && a.AccNo == accNo && a.SubNo == (subNo ?? string.Empty).Trim()) : null;
        }

        private int CheckQuery(string branch, string accNo, string subNo)
        {
            Account acc = FindAccount(branch, accNo, subNo);
            if (!logon_)
                return LinkBroken;
            if (acc == null)
                return InvalidAcc;
            return (acc.Flags & 0x2) == 0 ? InvalidAccMkt : QuerySending;
        }

        /// <summary>
        /// Today's orders of an account, one record of KEY=value fields each; foreign records carry
        /// O_DATE where local ones carry T_DATE.
        /// </summary>
        private List<string> OrderRows(bool foreign, string branch, string accNo, string subNo, string exchange)
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            subNo = (subNo ?? string.Empty).Trim();
            lock (server_)
            {
                return server_.Orders.Where(o => o.Foreign == foreign && o.Date == today && o.Branch == branch && o.AccNo == accNo && o.SubNo == subNo && (exchange == "*" || exchange == o.Exchange))
                    .Select(o => string.Format("BHNO={0}|ACNO={1}|SUBA={2}|{3}={4}|O_TIME={5}|OSEQ_NO={6}|ORDER_NO={7}|SYMB={8}|BUYS={9}|O_PRC={10}|O_QTY={11}|WORK_QTY={12}|KILL_QTY={13}|DEAL_QTY={14}|A_PRC={15}",
                        o.Branch, o.AccNo, o.SubNo, foreign ? "O_DATE" : "T_DATE", o.Date, o.Time, o.SeqNo, o.OrderNo, o.Symbol, o.Side, o.StrPrice, o.Qty, o.WorkQty, o.KillQty, o.DealQty, Text(o.AvgPrice)))
                    .ToList();
            }
        }

        /// <summary>
        /// A local futures code with its month letter (A-L) and the year's last digit, TXFA7, as the
        /// position query names it: product and YYMM, TXF2701. Other codes stay as they are.
        /// </summary>
        private static string ToYYMM(string code)
        {
            int n = code.Length;
            if (n < 3 || !char.IsDigit(code[n - 1]) || code[n - 2] < 'A' || code[n - 2] > 'L' || char.IsDigit(code[n - 3]))
                return code;
            int year = DateTime.Today.Year - 1;
            year += (code[n - 1] - '0' - year % 10 + 10) % 10;
            return string.Format("{0}{1:D2}{2:D2}", code.Substring(0, n - 2), year % 100, code[n - 2] - 'A' + 1);
        }

        /// <summary>
        /// A foreign quote code (product, month letter F..Z, two-digit year, e.g. CLG27) as the
        /// order's product + YYMM code (CL2702); any other code unchanged.
        /// </summary>
        private static string ToYYMMForeign(string code)
        {
            Match m = Regex.Match(code, @"^([A-Z0-9]+?)([FGHJKMNQUVXZ])(\d{2})$");
            return m.Success ? string.Format("{0}{1}{2:D2}", m.Groups[1].Value, m.Groups[3].Value, "FGHJKMNQUVXZ".IndexOf(m.Groups[2].Value[0]) + 1) : code;
        }

        /// <summary>
        /// The last price and exchange of a contract: its last line in the quote ticks file
        /// (exchange,symbol,yyyy/MM/dd HH:mm:ss,last,bid,ask,volume).
        /// </summary>
        private static bool TryGetLast(string symbol, out double last, out string exchange)
        {
            last = 0;
            exchange = null;
            string path = Setting("QUOTE_TICKS", "ticks.txt");
            if (!File.Exists(path))
                return false;
            foreach (string line in File.ReadLines(path))
            {
                string[] f = line.Split(',');
                double price;
                if (f.Length >= 4 && (f[1].Trim() == symbol || ToYYMMForeign(f[1].Trim()) == symbol) && double.TryParse(f[3], NumberStyles.Float, CultureInfo.InvariantCulture, out price))
                {
                    last = price;
                    exchange = f[0].Trim();
                }
            }
            return exchange != null;
        }

        private static string Exchange(string symbol)
        {
            double last;
            string exchange;
            return TryGetLast(symbol, out last, out exchange) ? exchange : string.Empty;
        }

        /// <summary>
        /// The contracts of an order, each with +1 on the order's side or -1 on the other: a spread
        /// "near/far" (far may be only the trailing part of its code) sells the near month and buys
        /// the far one; an option order may carry a second leg with its own side.
        /// </summary>
        private static List<KeyValuePair<string, int>> Legs(Order o)
        {
            List<KeyValuePair<string, int>> legs = new List<KeyValuePair<string, int>>();
            string[] parts = (o.Symbol ?? string.Empty).Split('/');
            if (parts.Length == 2)
            {
                legs.Add(new KeyValuePair<string, int>(parts[0], -1));
                legs.Add(new KeyValuePair<string, int>(parts[0].Substring(0, Math.Max(0, parts[0].Length - parts[1].Length)) + parts[1], 1));
            }
            else
            {
                legs.Add(new KeyValuePair<string, int>(parts[0], 1));
                if (!string.IsNullOrEmpty(o.Symbol2))
                    legs.Add(new KeyValuePair<string, int>(o.Symbol2, o.Side2 == o.Side ? 1 : -1));
            }
            return legs;
        }

        /// <summary>
        /// The order's price at the market from its contracts' last prices (for a spread, far less near).
        /// </summary>
        private static bool TryGetMarket(Order o, out double market)
        {
            market = 0;
            foreach (KeyValuePair<string, int> leg in Legs(o))
            {
                double last;
                string exchange;
                if (!TryGetLast(leg.Key, out last, out exchange))
                    return false;
                market += leg.Value * last;
                if (o.Exchange.Length == 0)
                    o.Exchange = exchange;
            }
            return true;
        }

        private static bool TryPrice(string text, out double price)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out price);
        }

        /// <summary>
        /// New order (FCode 01) or cancel (03): checked and booked at once. The reply is
        /// "id=&lt;work ID&gt;|code|" and the result event "&lt;order number&gt;|code|&lt;sequence number&gt;"
        /// (with SetWaitOrdResult(1) the reply is that result); a refusal is "|code|message".
        /// </summary>
        private string Send(string fcode, string branch, string accNo, string subNo, string ordNo, string qty, Order order, bool validType)
        {
            Account acc = FindAccount(branch, accNo, subNo);
            Order target = order, accepted = null;
            string error = null;
            lock (server_)
            {
                if (!logon_)
                    error = "90000101|尚未登入";
                else if (acc == null)
                    error = "90000001|帳號錯誤";
                else if ((acc.Flags & 0x2) == 0)
                    error = "90000002|帳號未開立期貨";
                else if (fcode == "03")
                {
                    target = server_.Orders.Find(o => o.Foreign == order.Foreign && o.OrderNo == ordNo && o.Branch == acc.Branch && o.AccNo == acc.AccNo && o.SubNo == acc.SubNo);
                    if (target == null)
                        error = "90000010|查無此委託";
                    else if (target.WorkQty == 0)
                        error = "90000011|委託已無可刪數量";
                    else
                    {
                        target.KillQty += target.WorkQty;
                        target.WorkQty = 0;
                        target.Status = "刪單成功";
                    }
                }
                else if (fcode != "01")
                    error = "90000009|不支援的功能別";
                else
                    error = Enter(order, acc, qty, validType, out accepted);
                target = target == null ? null : target.Clone();
            }
            if (error != null)
            {
                Log("reply |{0}", error);
                return "|" + error;
            }

            int workID = ++lastWorkID_;
            string result = string.Join("|", target.OrderNo, OK, target.SeqNo);
            if (!waitOrdResult_)
            {
                if (target.Foreign)
                    Raise(string.Format("OnRfOrdResult({0},{1})", workID, result), sink => sink.OnRfOrdResult(workID, result));
                else
                    Raise(string.Format("OnOrdResult({0},{1})", workID, result), sink => sink.OnOrdResult(workID, result));
            }
            if (accepted != null)
                Report(accepted);
            if (accepted != null && target.DealQty > 0)
                Fill(target);
            else if (accepted == null || target.Status != accepted.Status)
                Report(target);
            return waitOrdResult_ ? result : string.Join("|", "id=" + workID, OK, string.Empty);
        }

        /// <summary>
        /// Checks a new order, gives it its order and sequence numbers and matches it against the
        /// market: filled whole at the market price when marketable, else killed (IOC/FOK) or working.
        /// </summary>
        private string Enter(Order o, Account acc, string qty, bool validType, out Order accepted)
        {
            accepted = null;
            double market;
            if (!int.TryParse(qty, out o.Qty) || o.Qty <= 0)
                return "90000003|委託數量錯誤";
            if (o.Side != "B" && o.Side != "S")
                return "90000004|買賣別錯誤";
            if (!validType || (o.Limit && !TryPrice(o.StrPrice, out o.Price)) || (o.Stop && !TryPrice(o.StrPrice2, out o.Trigger)))
                return "90000005|價格錯誤";
            if (!TryGetMarket(o, out market))
                return "90000006|商品代碼錯誤";

            DateTime now = DateTime.Now;
            int n = ++server_.LastSeq;
            o.Branch = acc.Branch;
            o.AccNo = acc.AccNo;
            o.SubNo = acc.SubNo;
            o.Date = now.ToString("yyyyMMdd");
            o.Time = now.ToString("HH:mm:ss");
            o.SeqNo = n.ToString("D6");
            o.OrderNo = (char)('A' + n / 10000 % 26) + (n % 10000).ToString("D4");
            o.WorkQty = o.Qty;
            o.Status = "委託成功";
            server_.Orders.Add(o);
            accepted = o.Clone();

            int side = o.Side == "B" ? 1 : -1;
            if (o.Stop && side * (market - o.Trigger) < 0)
                return null;
            if (o.Limit && side * (o.Price - market) < 0)
            {
                if (o.Ioc)
                {
                    o.KillQty = o.WorkQty;
                    o.WorkQty = 0;
                    o.Status = "未成交刪單";
                }
                return null;
            }
            o.DealQty = o.WorkQty;
            o.WorkQty = 0;
            o.AvgPrice = market;
            o.Status = "全部成交";
            foreach (KeyValuePair<string, int> leg in Legs(o))
            {
                string key = PositionKey(o.Foreign, o.Branch, o.AccNo, o.SubNo, leg.Key);
                int lots;
                server_.Positions.TryGetValue(key, out lots);
                server_.Positions[key] = lots + side * leg.Value * o.DealQty;
            }
            return null;
        }

        private void Report(Order o)
        {
            string time = DateTime.Now.ToString("HH:mm:ss"), text = string.Format("({0},{1},{2},{3},{4},{5})", o.Date, o.SeqNo, o.Status, o.WorkQty, o.KillQty, o.DealQty);
            if (o.Foreign)
                Raise("OnRfOrdRptRF" + text, sink => sink.OnRfOrdRptRF(o.Exchange, o.Market, o.Status, string.Empty, o.Status, o.Branch, o.AccNo, o.SubNo, o.Symbol, o.Symbol, string.Empty, o.Side, string.Empty, o.PriceType,
                    o.StrPrice, o.StrPrice2, o.Qty.ToString(), o.WorkQty.ToString(), o.KillQty.ToString(), o.DealQty.ToString(), o.OrderNo, o.Date, o.Time, source_, string.Empty, Text(o.AvgPrice), o.SeqNo, OK, string.Empty, time, string.Empty));
            else
                Raise("OnOrdRptF" + text, sink => sink.OnOrdRptF(o.Market, string.Empty, string.Empty, o.Status, string.Empty, o.Status, o.Branch, o.AccNo, o.SubNo, o.Symbol, o.Symbol, o.Cond, o.PriceType, o.Side, o.Side2,
                    o.StrPrice, o.Qty.ToString(), o.WorkQty.ToString(), o.KillQty.ToString(), o.DealQty.ToString(), o.OrderNo, o.Date, o.Date, o.Time, source_, string.Empty, Text(o.AvgPrice), o.SeqNo, OK, string.Empty, time, string.Empty));
        }

        private void Fill(Order o)
        {
            string time = DateTime.Now.ToString("HH:mm:ss"), text = string.Format("({0},{1},{2},{3})", o.Date, o.SeqNo, o.DealQty, Text(o.AvgPrice));
            if (o.Foreign)
                Raise("OnRfOrdMatRF" + text, sink => sink.OnRfOrdMatRF(o.Exchange, o.Market, o.Branch, o.AccNo, o.SubNo, o.Symbol, o.Symbol, string.Empty, o.Side, string.Empty, o.PriceType,
                    o.StrPrice, o.StrPrice2, Text(o.AvgPrice), o.Qty.ToString(), o.DealQty.ToString(), o.Date, time, o.OrderNo, source_, string.Empty, o.SeqNo));
            else
                Raise("OnOrdMatF" + text, sink => sink.OnOrdMatF(o.Market, o.Side, string.Empty, o.Branch, o.AccNo, o.SubNo, o.Symbol, o.Symbol, o.Cond, o.Side2,
                    o.StrPrice, Text(o.AvgPrice), o.Qty.ToString(), o.DealQty.ToString(), o.Date, time, o.OrderNo, source_, string.Empty, o.SeqNo));
        }

        #endregion

        #region IConnectionPointContainer, IConnectionPoint (the one source interface _DYTMCOrdEvents)

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_DYTMCOrdEvents).GUID)
                throw new COMException("No connection point for this interface", unchecked((int)0x80040200));
            ppCP = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(_DYTMCOrdEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            _DYTMCOrdEvents sink = pUnkSink as _DYTMCOrdEvents;
            if (sink == null)
                throw new COMException("The sink does not implement _DYTMCOrdEvents", unchecked((int)0x80040202));
            lock (sinks_)
            {
                pdwCookie = ++lastCookie_;
                sinks_.Add(pdwCookie, sink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks_)
            {
                if (!sinks_.Remove(dwCookie))
                    throw new COMException("No such connection", unchecked((int)0x80040200));
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }

        #endregion
    }
}
