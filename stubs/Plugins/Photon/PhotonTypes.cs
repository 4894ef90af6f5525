// Photon PUN stand-in: PhotonPlayer, PhotonTargets, PunRPC, PhotonStream and PhotonMessageInfo (not Photon's code).
using System;
using System.Collections.Generic;

public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    public int ID { get; internal set; }
    public string name { get; set; }
    public bool isLocal { get; private set; }
}

public enum PhotonTargets
{
    All,
    Others
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonStream
{
    readonly List<object> data;
    int next;

    public PhotonStream(bool write, object[] incoming)
    {
        isWriting = write;
        data = new List<object>(incoming ?? new object[0]);
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return data[next++];
    }

    public int Count { get { return data.Count; } }

    internal object[] ToArray()
    {
        return data.ToArray();
    }
}

/// <summary>
/// PhotonMessageInfo carries nothing in this stub, unlike PUN's, which gives the sender and
/// timestamp.
/// </summary>
public struct PhotonMessageInfo
{
}
