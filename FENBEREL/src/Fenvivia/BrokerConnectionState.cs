namespace Fenvivia
{
    /// <summary>
    /// Disconnected -> Connecting -> (logon OK) Inited -> (order and inventory queries answered) Connected.
    /// A broken link after the accounts were ready gives Offline and a reconnect (Reconnecting, Connecting).
    /// Disconnecting/WaitToDisconnecting (sends still waiting for their results) -> Disconnected.
    /// BrokerDisconnected is what a connection reports for a lost link; it is passed on as Offline or Disconnected.
    /// </summary>
    public enum BrokerConnectionState
    {
        Inited,
        Connecting,
        Connected,
        Offline,
        Reconnecting,
        Disconnecting,
        Disconnected,
        BrokerDisconnected,
        WaitToDisconnected,
        WaitToDisconnecting
    }
}
