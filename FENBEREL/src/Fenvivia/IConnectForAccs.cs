namespace Fenvivia
{
    /// <summary>
    /// What the trader property window needs of the plug-in to offer the accounts: connect to list them.
    /// </summary>
    public interface IConnectForAccs
    {
        bool IsConnected { get; }
        void Connect();
        void Disconnect();
    }
}
