// Stand-in for Photon PUN (which plays a one-client, in-process game server here): networked
// objects. A view observes every component of its object with an OnPhotonSerializeView, in
// component order; the views of this client are serialized in writing mode (PhotonNetwork does
// it, 10 times a second), and a test can hand a view the data that its remote owner would send.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
    /// <summary>Actor number of the owner; 0 for an object of a scene (owned by the master client).</summary>
    public int ownerId;

    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    /// <summary>Test entry: what this client's view last wrote (null until it was serialized).</summary>
    public object[] LastWritten { get; private set; }

    /// <summary>Test entry: this view reads an update that its owner sent (the values in writing order).</summary>
    public void ReceiveUpdate(params object[] values)
    {
        var stream = new PhotonStream(false, values);
        var info = new PhotonMessageInfo();
        foreach (var c in Observed())
        {
            try { SerializeMethod(c.GetType()).Invoke(c, new object[] { stream, info }); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        }
    }

    internal void Write()
    {
        var stream = new PhotonStream(true, null);
        var info = new PhotonMessageInfo();
        foreach (var c in Observed())
        {
            try { SerializeMethod(c.GetType()).Invoke(c, new object[] { stream, info }); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
        LastWritten = stream.ToArray();
    }

    IEnumerable<Component> Observed()
    {
        return GetComponents<Component>().Where(c => c != null && c != this && SerializeMethod(c.GetType()) != null).ToArray();
    }

    static readonly Dictionary<Type, MethodInfo> Methods = new Dictionary<Type, MethodInfo>();

    /// <summary>IPunObservable (declared in the game's own scripts) by its name, else the method by name.</summary>
    static MethodInfo SerializeMethod(Type type)
    {
        if (Methods.TryGetValue(type, out var m)) return m;
        m = type.GetInterface("IPunObservable")?.GetMethod("OnPhotonSerializeView");
        for (var t = type; m == null && t != null; t = t.BaseType)
            m = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
        return Methods[type] = m;
    }
}

public class PhotonStream
{
    readonly List<object> data;
    int next;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get; }

    public void SendNext(object obj)
    {
        if (!isWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode"); return; }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return data[next++];
    }

    public object[] ToArray() => data.ToArray();
}

public struct PhotonMessageInfo
{
}
