// Stand-in for the host platform's plug-in interfaces (namespace ATPluginInterface): the host cannot be had here.
// It declares only the interfaces, structs and enums that the plug-in's files and the example host (stubs/Host)
// use or implement. Where the files use two naming styles for one enum, the enum holds both names.
using System;

namespace ATPluginInterface
{
    // ---- interfaces the host implements ----

    public interface MTPA_HOST_ITradingPlugin
    {
        object Plugin { get; }
        object TraderAdditionalParams { get; set; }
    }

    public interface MTPA_HOST_ITradingPluginEvents
    {
        void OnRealTime(string BrokerSymbolName, MTPA_RTPriceType PriceType, double Value);
        void OnMessage(MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text);
    }

    public interface MTPA_HOST_ITradingPluginEvents3
    {
        void OnAccountUpdates(string Account, MTPA_AccountAttribites Attribute, double Value);
        void OnMarketPosition(string BrokerSymbolName, string Account, int Position, double AvgPrice);
        void OnPositionUpdates(string BrokerSymbolName, string Account, MTPA_PositionAttribites Attribute, double Value);
        void OnConnectionState(MTPA_ConnectionState State, string Message);
        void OnAccountListChanged(string[] Accounts);
        void OnOrderState(string BrokerSymbolName, string Account, int OrderID, MTPA_SOrder3 Order, MTPA_OrdrsStatus Status, int FilledContracts, double AvgFillPrice, double LastFillPrice, string BrokerSpecificOrderID, string ErrorMsg);
        void OnMessage(int TraderID, MTPA_MessageType MessageType, MTPA_ErrorCodes ErrorCode, string Text);
    }

    // ---- interfaces the plug-in implements ----

    public interface MTPA_ITradingPlugin
    {
        void Initialize(MTPA_HOST_ITradingPluginEvents Host);
        void Uninitialize();
        void CreateTrader(string BrokerSymbolName, int TraderID);
        void DeleteTrader(int TraderID);
        int PlaceOrder(int TraderID, string BrokerSymbolName, object AdditionalParams, MTPA_SOrder Order);
        void CancelOrder(int TraderID, int OrderID);
        void Connect(object ConnectionParams);
        void Disconnect();
        bool IsConnected { get; }
    }

    public interface MTPA_ITradingPlugin3
    {
        int PlaceOrder(int TraderId, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder3 Order);
        void RequestUpdates(MTPA_UpdatableItems _update_cat);
    }

    public interface MTPA_ITradingPluginInfo
    {
        MTPA_OrdrsProcessingBasis OrdresProcessingBasis { get; }
        string PropertyWindowCLSID { get; }
    }

    public interface MTPA_ITradingPluginInfo2
    {
        string[] AccountNames { get; }
        string[] Accounts { get; }
    }

    public interface MTPA_ITPSerializable
    {
        byte[] SerializeConnectionParams(object Val);
        object DeSerializeConnectionParams(byte[] Stream);
        byte[] SerializeTraderAdditionalParams(object Val);
        object DeSerializeTraderAdditionalParams(byte[] Stream);
    }

    public interface MTPA_ITraderPropertiesInfo
    {
        object get_Property(int TraderId, object _additional_params, MTPA_TraderProperties _property);
    }

    public interface MTPA_ITradingPluginOrdersModify
    {
        MTPA_ModifiableOrderFields ModifiableFields { get; }
        void ModifyOrder(int TraderId, int OrderID, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder Order, MTPA_ModifiableOrderFields fFields);
    }

    public interface MTPA_ITradingPluginOrders3Modify
    {
        void ModifyOrder(int TraderId, int OrderID, string BrokerSymbolName, string Account, object AdditionalParams, MTPA_SOrder3 Order, MTPA_ModifiableOrderFields fFields);
    }

    public interface MTPA_ITradingPluginSymbology
    {
        string get_BrokerSymbolName(MTPA_MCSymbolInfo MCSymbolInfo);
        void RequestMarketPosition(string BrokerSymbolName);
        void SubscribeToRT(string BrokerSymbolName);
        void UnsubscribeFromRT(string BrokerSymbolName);
    }

    public interface MTPA_ITradingPluginSymbology2
    {
        MTPA_MCSymbolCategories get_SymbolCategory(string BrokerSymbolName);
    }

    public interface MTPA_ITradingPluginSymbology3
    {
        string get_BrokerSymbolName(MTPA_MCSymbolInfo2 MCSymbolInfo);
        MTPA_MCSymbolInfo2 get_MCSymbolInfo(string BrokerSymbolName);
    }

    public interface MTPA_ITradingPluginPropertiesWindow
    {
        bool SetDefaultProperties(MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo MCSymbolInfo);
        bool ShowProperties(ulong ParentHWND, MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo MCSymbolInfo);
    }

    public interface MTPA_ITradingPluginPropertiesWindow2
    {
        bool SetDefaultProperties(MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo2 _SymbolInfo);
        bool ShowProperties(ulong ParentHWND, MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo2 _SymbolInfo);
    }

    // ---- structs ----

    public struct MTPA_MCSymbolInfo
    {
        public string SymbolName;
        public string SymbolRoot;
        public MTPA_MCSymbolCategories SymbolCategory;
        public string SymbolExchange;
        public DateTime SymbolExpiry;
        public string SymbolDescription;
    }

    public struct MTPA_MCSymbolInfo2
    {
        public string SymbolName;
        public string SymbolRoot;
        public MTPA_MCSymbolCategories SymbolCategory;
        public string SymbolExchange;
        public DateTime SymbolExpiry;
        public string SymbolDescription;
        public double BigPointValue;
        public double MinMove;
        public double PriceScale;
        public int PutOrCall;
        public double StrikePrice;
    }

    /// <summary>
    /// The old order form: the plug-in takes it in the obsolete PlaceOrder/ModifyOrder and reads none of its fields.
    /// </summary>
    public struct MTPA_SOrder
    {
    }

    public struct MTPA_SOrder3
    {
        public MTPA_OrdrType Type;
        public MTPA_OrdrCtgry Category;
        public MTPA_OrdrActn Action;
        public int Quantity;
        public double LimitPrice;
        public double StopPrice;
        public int FromEntryID;
        public int tag;
    }

    // ---- enums ----

    public enum MTPA_AccountAttribites { _actAttrRealTimePL, _actAttrIntradayOrderPerExch, _actAttrIntradayOrderPerSymb }
    public enum MTPA_ConnectionState { _cnsFailed, _cnsLogining, _cnsReady }
    public enum MTPA_ErrorCodes { _mtpErr_Generic, _mtpErr_AccessDenied, _mtpErr_NoElement }
    public enum MTPA_MessageType { _mtpMsg_Information, _mtpMsg_Warning, _mtpMsg_Error }
    public enum MTPA_MCSymbolCategories { MTPA_MC_Stock, MTPA_MC_Futures, MTPA_MC_Options }
    public enum MTPA_ModifiableOrderFields { _ordModFieldSizeAndPricesOnly }
    // The plug-in tests only for buy (anything else is a sell); the host sends sells with _ordActnSell.
    public enum MTPA_OrdrActn { _ordActnBuy, _ordActnSell }
    public enum MTPA_OrdrCtgry { _ordCatRegular, _ordCatMarket, _ordCatStop, _ordCatStopLimit, _ordCatOCO }
    public enum MTPA_OrdrType { _ordTypeEntry }
    public enum MTPA_OrdrsProcessingBasis { _ordProcBasisUserCanSelect, ROP_PER_ACCOUNT_PER_STRATEGY_PER_SYMBOL }
    public enum MTPA_OrdrsStatus { Error_, _ordStatusSubmitted, _ordStatusCanceled, _ordStatusRejected, _ordStatusFilled, _ordStatusPartiallyFilled }
    public enum MTPA_PositionAttribites { _poaRealTimePL }
    public enum MTPA_RTPriceType { _rtpType_TradePrice, _rtpType_BidPrice, _rtpType_AskPrice }
    public enum MTPA_TraderProperties { _traderPropertyAccountID }
    public enum MTPA_UpdatableItems { _updCat_All, _updCat_Positions }
}
