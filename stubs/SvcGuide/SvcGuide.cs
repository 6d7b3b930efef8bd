// Stand-in for the quote service's client library (namespace SvcGuide). The quote source it connects to is a
// ticks file: path from the QUOTE_TICKS environment variable, default ticks.txt beside this assembly, one tick a
// line `exchange,symbol,yyyy/MM/dd HH:mm:ss,last,bid,ask,volume`, each line ending with a newline. Start opens
// the file (pipe connect OK, or failed when it cannot be opened) and keeps following it as lines are appended;
// DoLogin logs a session on; Subscribe delivers a known symbol's ticks, in file order, on the reader thread.
using MdcCSApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace SvcGuide
{
    /// <summary>
    /// Simulates the quote connection with one background reader thread and one lock that guards
    /// the tick table, the subscriber list and the session. The reader first loads the whole file
    /// and marks the connection up. Then, every 50 ms, it hands each subscriber its unseen ticks
    /// through that proxy's Next cursor, calling handlers outside the lock, and reads any newly
    /// appended lines. The object stored in source_ serves as the reader's run token, so Stop, even
    /// when followed by a new Start, makes the old reader exit on its next loop check. Calls must
    /// go Start, then DoLogin once the first read is done, then Subscribe. DoLogin fails until
    /// connected_ is set, and Subscribe returns null without a session or for a symbol the file has
    /// not yet shown. A symbol's first tick is compared with a default QuotationDeal, so it flags
    /// each field that differs from zero or DateTime.MinValue.
    /// </summary>
    public class ConnectGuide
    {
        public enum EPriceScaleGroup { R1, R2, R3, R4, R5, R6, R7 }

        public delegate void OnLogEvent(string log);

        public event OnLogEvent OnLog;

        private readonly object lock_ = new object();
        private readonly Dictionary<string, List<Mdcs_Quotation>> ticks_ = new Dictionary<string, List<Mdcs_Quotation>>();
        private readonly List<SubscribeProxy> proxies_ = new List<SubscribeProxy>();
        private readonly ConnectParams params_ = new ConnectParams();
        private volatile object source_;
        private bool connected_;
        private ConnectSession session_;

        public ConnectGuide(EnBrokerage brok, string serverName, string arg)
        {
        }

        public ConnectParams Params { get { return params_; } }

        public bool SessionReadyAnyOne { get { lock (lock_) { return session_ != null; } } }

        public static string TicksPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("QUOTE_TICKS");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Path.GetDirectoryName(typeof(ConnectGuide).Assembly.Location), "ticks.txt") : path;
            }
        }

        public void Start(bool a, bool b)
        {
            lock (lock_)
            {
                if (source_ != null)
                    return;
                source_ = new object();
                Thread reader = new Thread(Run);
                reader.IsBackground = true;
                reader.Start(source_);
            }
        }

        public void Stop()
        {
            bool wasRunning;
            lock (lock_)
            {
                wasRunning = source_ != null;
                source_ = null;
                connected_ = false;
                session_ = null;
                foreach (SubscribeProxy proxy in proxies_)
                    proxy.IsDisposed = true;
                proxies_.Clear();
            }
            if (wasRunning)
                onPipeDisconnect();
        }

        public void DoLogin(string logonID)
        {
            ConnectSession session = new ConnectSession(logonID);
            params_.Account = logonID;
            onBeginLogon(session);
            bool connected;
            lock (lock_)
            {
                connected = connected_;
                if (connected && !string.IsNullOrWhiteSpace(logonID))
                    session_ = session;
            }
            if (!connected)
                onLogonFail("not connected to the quote source", session);
            else if (string.IsNullOrWhiteSpace(logonID))
                onLogonFail("empty logon ID", session);
            else
                onLogonOK(session);
        }

        public SubscribeProxy Subscribe(string exchange, string symbol, QuotationType type, SubscribeProxy.ChangeEvent handler)
        {
            string key = exchange + "," + symbol;
            lock (lock_)
            {
                if (session_ != null && ticks_.ContainsKey(key))
                {
                    SubscribeProxy proxy = new SubscribeProxy(this, key, symbol);
                    proxy.Change += handler;
                    proxies_.Add(proxy);
                    return proxy;
                }
            }
            Log(string.Format("Subscribe {0} failed: {1}", key, SessionReadyAnyOne ? "unknown symbol" : "not logged on"));
            return null;
        }

        public void UnSubscribe(SubscribeProxy proxy)
        {
            lock (lock_)
            {
                proxies_.Remove(proxy);
            }
        }

        /// <summary>
        /// Stock price scale: ETFs (codes beginning 00) R2, other codes longer than four characters R3, stocks R1.
        /// </summary>
        public ConnectGuide.EPriceScaleGroup GetPriceScaleGroup(string symbol)
        {
            if (symbol.StartsWith("00"))
                return EPriceScaleGroup.R2;
            return symbol.Length > 4 ? EPriceScaleGroup.R3 : EPriceScaleGroup.R1;
        }

        private void Run(object source)
        {
            string path = TicksPath;
            bool connected = false;
            onBeginPipeConnect(path);
            try
            {
                using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                {
                    string pending = Read(reader, string.Empty, true);
                    lock (lock_)
                    {
                        connected = connected_ = source_ == source;
                    }
                    if (connected)
                        onPipeConnectOK();
                    while (source_ == source)
                    {
                        Deliver();
                        Thread.Sleep(50);
                        pending = Read(reader, pending, false);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                lock (lock_)
                {
                    if (source_ != source)
                        return;
                    source_ = null;
                    connected_ = false;
                    session_ = null;
                }
                if (connected)
                    onPipeDisconnect(e.Message);
                else
                    onPipeConnectFail(e.Message);
            }
        }

        /// <summary>
        /// Reads what was appended since the last read; a last line without its newline waits for the rest,
        /// except in the first read of the file.
        /// </summary>
        private string Read(StreamReader reader, string pending, bool all)
        {
            string[] lines = (pending + reader.ReadToEnd()).Split('\n');
            int complete = all ? lines.Length : lines.Length - 1;
            lock (lock_)
            {
                for (int i = 0; i < complete; i++)
                {
                    if (lines[i].Trim().Length > 0)
                        AddTick(lines[i].Trim());
                }
            }
            return all ? string.Empty : lines[lines.Length - 1];
        }

        private void AddTick(string line)
        {
            string[] f = line.Split(',');
            DateTime time;
            double last, bid, ask, volume;
            if (f.Length != 7
                || !DateTime.TryParseExact(f[2].Trim(), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                || !double.TryParse(f[3], NumberStyles.Float, CultureInfo.InvariantCulture, out last)
                || !double.TryParse(f[4], NumberStyles.Float, CultureInfo.InvariantCulture, out bid)
                || !double.TryParse(f[5], NumberStyles.Float, CultureInfo.InvariantCulture, out ask)
                || !double.TryParse(f[6], NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
            {
                Log("bad tick line: " + line);
                return;
            }
            string key = f[0].Trim() + "," + f[1].Trim();
            List<Mdcs_Quotation> list;
            if (!ticks_.TryGetValue(key, out list))
            {
                list = new List<Mdcs_Quotation>();
                ticks_.Add(key, list);
            }
            QuotationDeal prev = list.Count > 0 ? list[list.Count - 1].Deal : new QuotationDeal();
            QuotationDeal deal = new QuotationDeal();
            deal.DateTime = time;
            deal.LastPrice = last;
            deal.BidPrice = bid;
            deal.AskPrice = ask;
            deal.TotalVolume = volume;
            deal._flag.Update = (time != prev.DateTime ? DealUpdateFlags.DateTime : DealUpdateFlags.None)
                | (last != prev.LastPrice ? DealUpdateFlags.LastPrice : DealUpdateFlags.None)
                | (bid != prev.BidPrice ? DealUpdateFlags.BidPrice : DealUpdateFlags.None)
                | (ask != prev.AskPrice ? DealUpdateFlags.AskPrice : DealUpdateFlags.None)
                | (volume != prev.TotalVolume ? DealUpdateFlags.TotalVolume : DealUpdateFlags.None);
            Mdcs_Quotation quotation = new Mdcs_Quotation();
            quotation.Exchange = f[0].Trim();
            quotation.Commodity = f[1].Trim();
            quotation.Deal = deal;
            quotation.Basic = new QuotationBasic();
            quotation.Basic.TsState = TradeSessionState.Open;
            list.Add(quotation);
        }

        /// <summary>
        /// Hands each subscriber the ticks of its symbol that it has not had yet.
        /// </summary>
        private void Deliver()
        {
            List<SubscribeProxy> proxies;
            lock (lock_)
            {
                proxies = new List<SubscribeProxy>(proxies_);
            }
            foreach (SubscribeProxy proxy in proxies)
            {
                while (true)
                {
                    Mdcs_Quotation quotation;
                    lock (lock_)
                    {
                        List<Mdcs_Quotation> list = ticks_[proxy.Key];
                        if (proxy.IsDisposed || !proxies_.Contains(proxy) || proxy.Next >= list.Count)
                            break;
                        quotation = list[proxy.Next++];
                    }
                    try
                    {
                        proxy.Raise(quotation, QuotationState.Update);
                        onQuotationChange(quotation, QuotationState.Update);
                    }
                    catch (Exception e)
                    {
                        Log("quotation handler failed: " + e.Message);
                    }
                }
            }
        }

        private void Log(string log)
        {
            OnLogEvent handler = OnLog;
            if (handler != null)
                handler(log);
        }

        protected virtual void onBeginLogon(ConnectSession session) { }
        protected virtual void onLogonOK(ConnectSession session) { }
        protected virtual void onLogonFail(string message, ConnectSession session) { }
        protected virtual void onConnectionState(ConnectSession session, ConnectionState state, string description) { }
        protected virtual void onConnectionFail(ConnectionState state, string description, ConnectSession session) { }
        protected virtual void onHistoryResponse(RequestArgument Argument, HistoryResponse Response) { }
        protected virtual void onQuotationChange(Mdcs_Quotation Quotation, QuotationState State) { }
        protected virtual void onBeginPipeConnect(string PipeName) { }
        protected virtual void onPipeConnectFail(string message) { }
        protected virtual void onPipeConnectOK() { }
        protected virtual void onPipeDisconnect() { }
        protected virtual void onPipeDisconnect(string msg) { }
    }

    public class ConnectParams
    {
        public string Account { get; internal set; }
    }

    public class ConnectSession
    {
        internal ConnectSession(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }
    }

    public enum EnBrokerage
    {
        AutoOrReadyConnection,
        YTA
    }

    public class SubscribeProxy : IDisposable
    {
        public delegate void ChangeEvent(object sender, Mdcs_Quotation Quotation, QuotationState State);

        public event ChangeEvent Change;

        internal readonly string Key;
        internal int Next;

        internal SubscribeProxy(ConnectGuide guide, string key, string symbol)
        {
            Guide = guide;
            Key = key;
            Symbol = new SubscribeSymbol(symbol);
        }

        public bool IsDisposed { get; internal set; }
        public ConnectGuide Guide { get; private set; }
        public SubscribeSymbol Symbol { get; private set; }

        internal void Raise(Mdcs_Quotation quotation, QuotationState state)
        {
            ChangeEvent handler = Change;
            if (handler != null)
                handler(this, quotation, state);
        }

        public void Dispose()
        {
            IsDisposed = true;
            Guide.UnSubscribe(this);
        }
    }

    public class SubscribeSymbol
    {
        internal SubscribeSymbol(string mcName)
        {
            McName = mcName;
        }

        public string McName { get; private set; }
    }
}
