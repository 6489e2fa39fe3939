/// <summary>Available clientstates that determine what the peer is doing at the moment, think of it as state of it's statemachine.</summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    /// <summary>
    /// Declared last, so its underlying value is 4, after Disconnecting's 3.
    /// </summary>
    InitializingApplication
}
