/*
 * Lists the stages a quotation connection can report: connecting, logon, logout, disconnection,
 * pipe connection and being kicked out. None is the default value of a field of this type.
 */
namespace FENBEREL
{
    public enum GuideState
    {
        None,
        Connecting,        // 等待連線
        ConnectSuccess,    // 連線行情成功
        Connected,
        ConnectFail,       // 連線行情失敗
        Logoning,          // 等待帳號驗證
        LogonSuccess,      // Logon成功
        LogonFail,         // Logon失敗
        Logouting,
        LogoutSuccess,
        LogoutFail,
        ConnectComplete,    // LOGON 成功
        Disconnecting,
        Disconnected,
        ServerCutline,
        ConnectBroken,     // Guide 被關閉的中斷連線
        QuotationCreate, //行情報給交易台
        QutationaReady,  // RealChatFire前啟發
        BeginPipeConnect,
        PipeConnectFail,
        PipeConnectOK,
        PipeDisconnect,
        KickOut,
    }
}
