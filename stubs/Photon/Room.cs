// Stand-in for Photon PUN (which plays a one-client, in-process game server here): players, rooms
// and the options the scripts pass. Room and player properties are kept as they are set.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }

    /// <summary>The actor number in the room; -1 for this client outside a room.</summary>
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string name => NickName;
    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
        => CustomProperties.Merge(propertiesToSet);

    /// <summary>A player of the room this client is in, by actor number; null outside a room.</summary>
    public static PhotonPlayer Find(int ID) => PhotonNetwork.room?.Players.Find(p => p.ID == ID);
}

public class Room
{
    internal Room(string name, RoomOptions options)
    {
        Name = name;
        Options = options ?? new RoomOptions();
    }

    public string Name { get; }
    public Hashtable CustomProperties { get; } = new Hashtable();
    internal RoomOptions Options;
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal int NextActor = 1;
    internal int MasterClientId => Players.Count == 0 ? 0 : Players.Min(p => p.ID);
    internal bool Full => Options.MaxPlayers != 0 && Players.Count >= Options.MaxPlayers;

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
        => CustomProperties.Merge(propertiesToSet);
}

public class RoomOptions
{
    /// <summary>0: no limit.</summary>
    public byte MaxPlayers;
    public bool IsVisible = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public enum ReceiverGroup { Others = 0, All = 1 }

public class RaiseEventOptions
{
    public ReceiverGroup Receivers;
}
