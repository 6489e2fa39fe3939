// Stand-in for Photon Voice (beside the one-client, in-process PUN stand-in): plain. The recorder
// holds what is set; the voice client follows PUN's room (Joined a frame after PUN joins,
// Disconnected a frame after it leaves, each reported to OnStateChangeAction) and keeps the
// audio groups it listens to. No sound is recorded or played.
using System;
using System.Collections.Generic;
using System.Linq;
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
    readonly HashSet<byte> groups = new HashSet<byte>();

    /// <summary>The audio groups this client listens to (for tests).</summary>
    public byte[] AudioGroups => groups.OrderBy(g => g).ToArray();

    /// <summary>Null changes nothing; an empty list to remove removes every group.</summary>
    public bool ChangeAudioGroups(byte[] groupsToRemove, byte[] groupsToAdd)
    {
        if (State != ClientState.Joined) return false;
        if (groupsToRemove != null && groupsToRemove.Length == 0) groups.Clear();
        else if (groupsToRemove != null) groups.ExceptWith(groupsToRemove);
        if (groupsToAdd != null) groups.UnionWith(groupsToAdd);
        return true;
    }

    internal void SetState(ClientState value)
    {
        if (State == value) return;
        State = value;
        if (value != ClientState.Joined) groups.Clear();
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
