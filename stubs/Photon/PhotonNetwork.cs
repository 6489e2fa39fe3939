// Stand-in for Photon PUN that plays a one-client, in-process game server. Connecting, joining or
// creating rooms and leaving answer through the PUN callbacks, sent by name to the scripts of the
// loaded scenes a frame later (the settings' auto-join-lobby is off: a connection answers
// OnConnectedToPhoton and OnConnectedToMaster). RaiseEvent reaches OnEventCall of the receivers
// (this client only for ReceiverGroup.All), room and player
// properties are kept, Instantiate clones a Resources prefab owned by this client, and the views of
// this client are serialized in writing mode 10 times a second. Leaving a room destroys the objects
// instantiated in it. No other clients exist unless a test adds one (the test entries at the end).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Receives the events of the room, as the scripts subscribe to it.</summary>
    public static EventCallback OnEventCall;

    enum State { Disconnected, Connecting, ConnectedToMaster, Joining, Joined, Leaving }
    const float SerializeInterval = 0.1f;
    static State state;
    static int operation;          // bumped by every request, so an answer to an older one is dropped
    static string gameVersion;     // set by the first connection; Reconnect needs it
    static bool leftRoomUnsent;    // a room was left and OnLeftRoom is still owed
    static float sinceSerialize;
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();   // the server's rooms
    static readonly List<(GameObject root, int ownerId)> spawned = new List<(GameObject, int)>();

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, "");
    public static string playerName => player.NickName;
    public static Room room { get; private set; }
    public static bool connected => state >= State.ConnectedToMaster;
    public static bool connectedAndReady => state == State.ConnectedToMaster || state == State.Joined;
    public static bool isMasterClient => room != null && room.MasterClientId == player.ID;
    public static PhotonPlayer[] otherPlayers
        => room == null ? new PhotonPlayer[0] : room.Players.Where(p => p != player).OrderBy(p => p.ID).ToArray();

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != State.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        PhotonNetwork.gameVersion = gameVersion;
        Connect();
        return true;
    }

    public static bool Reconnect()
    {
        if (gameVersion == null || state != State.Disconnected)
        {
            Debug.LogWarning("Reconnect() failed. It can only be used after a connection was made and lost. Current state: " + state);
            return false;
        }
        Connect();
        return true;
    }

    static void Connect()
    {
        UnityEngine.Engine.FrameEnd -= SerializeViews;
        UnityEngine.Engine.FrameEnd += SerializeViews;
        state = State.Connecting;
        Answer(() =>
        {
            state = State.ConnectedToMaster;
            Send("OnConnectedToPhoton");
            Send("OnConnectedToMaster");
        });
    }

    public static void Disconnect()
    {
        if (state == State.Disconnected) return;
        if (room != null) LeaveRoomNow();
        state = State.Disconnected;
        operation++;
        UnityEngine.Engine.NextFrame(() =>
        {
            SendLeftRoom();
            Send("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMaster("JoinOrCreateRoom")) return false;
        state = State.Joining;
        Answer(() =>
        {
            bool created = !rooms.TryGetValue(roomName, out var r);
            if (created) rooms[roomName] = r = new Room(roomName, roomOptions);
            if (r.Full)
            {
                state = State.ConnectedToMaster;
                Send("OnPhotonJoinRoomFailed", (object)new object[] { (short)32765, "Game full" });
                return;
            }
            Enter(r);
            if (created) Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Joins a visible room with space; none exists unless a test's player keeps one open.</summary>
    public static bool JoinRandomRoom()
    {
        if (!OnMaster("JoinRandomRoom")) return false;
        state = State.Joining;
        Answer(() =>
        {
            var r = rooms.Values.FirstOrDefault(x => x.Options.IsVisible && !x.Full);
            if (r == null)
            {
                state = State.ConnectedToMaster;
                Send("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
                return;
            }
            Enter(r);
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves the room (OnLeftRoom), then the client is back on the master server (OnConnectedToMaster).</summary>
    public static bool LeaveRoom()
    {
        if (state != State.Joined)
        {
            Debug.LogWarning("Not sending leave operation. State is not 'Joined': " + state);
            return false;
        }
        LeaveRoomNow();
        state = State.Leaving;
        Answer(() =>
        {
            SendLeftRoom();
            Answer(() =>
            {
                state = State.ConnectedToMaster;
                Send("OnConnectedToMaster");
            });
        });
        return true;
    }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (state != State.Joined || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        var receivers = options?.Receivers ?? ReceiverGroup.Others;
        SentToOthers.Add((eventCode, eventContent));
        if (receivers == ReceiverGroup.All)
            Deliver(player, eventCode, eventContent);
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (state != State.Joined)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        return Spawn(player, prefabName, position, rotation);
    }

    // ---- the server's side ----

    /// <summary>Runs the answer to the latest request a frame later, unless another request came first.</summary>
    static void Answer(Action answer)
    {
        int asked = ++operation;
        UnityEngine.Engine.NextFrame(() => { if (operation == asked) answer(); });
    }

    static void Send(string callback, params object[] args) => UnityEngine.Engine.SendToAll(callback, args);

    static bool OnMaster(string request)
    {
        if (state == State.ConnectedToMaster) return true;
        Debug.LogError(request + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    static void Enter(Room r)
    {
        player.ID = r.NextActor++;
        r.Players.Add(player);
        room = r;
        state = State.Joined;
        sinceSerialize = 0;
        leftRoomUnsent = false;
        PhotonVoiceNetwork.Follow(r);
    }

    static void LeaveRoomNow()
    {
        foreach (var (root, _) in spawned)
            if (root) UnityEngine.Object.Destroy(root);
        spawned.Clear();
        room.Players.Remove(player);
        if (room.Players.Count == 0) rooms.Remove(room.Name);
        room = null;
        player.ID = -1;
        leftRoomUnsent = true;
        PhotonVoiceNetwork.Follow(null);
    }

    static void SendLeftRoom()
    {
        if (!leftRoomUnsent) return;
        leftRoomUnsent = false;
        Send("OnLeftRoom");
    }

    static void Deliver(PhotonPlayer sender, byte eventCode, object content)
    {
        var inRoom = room;
        UnityEngine.Engine.NextFrame(() =>
        {
            if (room != inRoom || room == null) return;
            try { OnEventCall?.Invoke(eventCode, content, sender.ID); }
            catch (Exception ex) { Debug.LogException(ex); }
        });
    }

    static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        // The owner is set on the prefab's views while it is copied, so the copy's Awake sees it.
        var views = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (var v in views) v.ownerId = owner.ID;
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (var v in views) v.ownerId = 0;
        spawned.Add((go, owner.ID));
        return go;
    }

    static void SerializeViews()
    {
        if (state != State.Joined) return;
        sinceSerialize += Time.deltaTime;
        if (sinceSerialize < SerializeInterval) return;
        sinceSerialize = 0;
        spawned.RemoveAll(s => !s.root);
        foreach (var (root, ownerId) in spawned.ToArray())
            if (ownerId == player.ID && root.activeInHierarchy)
                foreach (var view in root.GetComponentsInChildren<PhotonView>())
                    view.Write();
    }

    // ---- test entries ----

    /// <summary>Test entry: the events this client raised for the other clients of its room.</summary>
    public static readonly List<(byte code, object content)> SentToOthers = new List<(byte, object)>();

    /// <summary>Test entry: another client joins this client's room with these properties (OnPhotonPlayerConnected a frame later).</summary>
    public static PhotonPlayer AddRemotePlayer(string nickName, Hashtable properties = null)
    {
        if (room == null) throw new InvalidOperationException("AddRemotePlayer: this client is not in a room.");
        var other = new PhotonPlayer(room.NextActor++, nickName);
        other.SetCustomProperties(properties);
        room.Players.Add(other);
        var inRoom = room;
        UnityEngine.Engine.NextFrame(() => { if (room == inRoom) Send("OnPhotonPlayerConnected", other); });
        return other;
    }

    /// <summary>Test entry: that client raises an event that reaches this client (OnEventCall a frame later).</summary>
    public static void RaiseEventAs(PhotonPlayer sender, byte eventCode, object content)
    {
        if (room == null) throw new InvalidOperationException("RaiseEventAs: this client is not in a room.");
        Deliver(sender, eventCode, content);
    }

    /// <summary>Test entry: that client instantiates a Resources prefab; this client gets its copy (not mine).</summary>
    public static GameObject InstantiateAs(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        if (room == null) throw new InvalidOperationException("InstantiateAs: this client is not in a room.");
        return Spawn(owner, prefabName, position, rotation);
    }

    /// <summary>Test entry: forgets every connection, room, player, object and subscriber (a fresh start).</summary>
    public static void ResetServer()
    {
        state = State.Disconnected;
        operation++;
        gameVersion = null;
        leftRoomUnsent = false;
        rooms.Clear();
        spawned.Clear();
        room = null;
        player = new PhotonPlayer(-1, "");
        OnEventCall = null;
        SentToOthers.Clear();
        PhotonVoiceNetwork.Reset();
    }
}
