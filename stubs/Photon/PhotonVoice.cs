// Stand-in for Photon Voice (beside the one-client, in-process PUN stand-in): plain. The recorder
// holds what is set; the voice client follows PUN's room (Joined a frame after PUN joins,
// Disconnected a frame after it leaves, each reported to OnStateChangeAction). No sound is
// recorded or played.
using System;
using ExitGames.Client.Photon.LoadBalancing;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState { Disconnected, Joined }
}

public class PhotonVoiceRecorder : Photon.MonoBehaviour
{
    public bool Transmit { get; set; }
    public byte AudioGroup { get; set; }
}

public class UnityVoiceFrontend
{
    public Action<ClientState> OnStateChangeAction;
    public ClientState State { get; private set; } = ClientState.Disconnected;

    public bool ChangeAudioGroups(byte[] groupsToRemove, byte[] groupsToAdd) => State == ClientState.Joined;

    internal void SetState(ClientState value)
    {
        if (State == value) return;
        State = value;
        try { OnStateChangeAction?.Invoke(value); }
        catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
    }
}

public static class PhotonVoiceNetwork
{
    public static UnityVoiceFrontend Client { get; private set; } = new UnityVoiceFrontend();

    /// <summary>The voice client joins PUN's room, or leaves, a frame after PUN does.</summary>
    internal static void Follow(Room room)
    {
        var client = Client;
        UnityEngine.Engine.NextFrame(() =>
        {
            if (client == Client && PhotonNetwork.room == room)
                client.SetState(room != null ? ClientState.Joined : ClientState.Disconnected);
        });
    }

    internal static void Reset() => Client = new UnityVoiceFrontend();
}
