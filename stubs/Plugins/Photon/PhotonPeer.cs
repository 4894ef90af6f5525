// Photon PUN stand-in: PhotonPeer is the stand-in's own hook (not a PUN API) letting the host and tests play the other player.
using System.Collections.Generic;
using UnityEngine;

public static class PhotonPeer
{
    public class Message
    {
        public Message(int viewID, string method, params object[] args)
        {
            ViewID = viewID;
            Method = method;
            Args = args;
        }

        public int ViewID;
        public string Method;
        public object[] Args;

        public override string ToString()
        {
            return ViewID + " " + Method + "(" + string.Join(", ", Args) + ")";
        }
    }

    // What the local side sent the other player: RPCs to Others or All, "Instantiate" (prefab, position) and
    // "OnPhotonSerializeView" (the state of its own views).
    public static readonly List<Message> Sent = new List<Message>();

    public static void Reset()
    {
        PhotonNetwork.Reset();
        PhotonView.Views.Clear();
        PhotonView.LastSceneViewID = 0;
        Sent.Clear();
    }

    // Joins the local room; before the local side has a room, the other player creates one and is its master.
    public static void Join(string name)
    {
        if (PhotonNetwork.Other != null)
        {
            Debug.LogWarning("PhotonPeer: " + PhotonNetwork.Other.name + " already joined.");
            return;
        }
        bool inRoom = PhotonNetwork.inRoom;
        PhotonNetwork.Other = new PhotonPlayer(false, inRoom ? PhotonNetwork.player.ID + 1 : 1, name);
        if (!inRoom)
        {
            PhotonNetwork.Master = PhotonNetwork.Other;
            PhotonNetwork.OtherRoomOpen = true;
        }
    }

    // Leaves: the local player becomes master and the other player's networked objects go, as PUN cleans them up.
    public static void Leave()
    {
        var other = PhotonNetwork.Other;
        if (other == null)
            return;
        PhotonNetwork.Other = null;
        if (PhotonNetwork.OtherRoomOpen)
        {
            PhotonNetwork.OtherRoomOpen = false;
            PhotonNetwork.Master = null;
            return;
        }
        PhotonNetwork.Master = PhotonNetwork.player;
        foreach (var view in PhotonView.Views.ToArray())
        {
            if (view != null && view.owner == other)
                Object.Destroy(view.gameObject);
        }
        PhotonNetwork.Broadcast("OnPhotonPlayerDisconnected", other);
    }

    public static void Rpc(int viewID, string method, params object[] args)
    {
        var view = InRoomView(viewID);
        if (view != null)
            view.Receive(method, args);
    }

    public static void Rpc(GameObject target, string method, params object[] args)
    {
        var view = target.GetComponent<PhotonView>();
        if (view == null)
            Debug.LogError("PhotonPeer: " + target.name + " has no PhotonView.");
        else
            Rpc(view.viewID, method, args);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position)
    {
        return Together() ? PhotonNetwork.Spawn(prefabName, position, Quaternion.identity, PhotonNetwork.Other) : null;
    }

    // Serialized state from the other player's view: its observers read it in OnPhotonSerializeView.
    public static void SendStream(int viewID, params object[] values)
    {
        var view = InRoomView(viewID);
        if (view == null)
            return;
        var stream = new PhotonStream(false, values);
        foreach (var mb in view.GetComponents<MonoBehaviour>())
            PhotonNetwork.Call(mb, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }

    static bool Together()
    {
        bool together = PhotonNetwork.inRoom && PhotonNetwork.Other != null;
        if (!together)
            Debug.LogError("PhotonPeer: the other player is not in the local room.");
        return together;
    }

    static PhotonView InRoomView(int viewID)
    {
        if (viewID == 0 || !Together())
            return null;
        var view = PhotonView.Find(viewID);
        if (view == null)
            Debug.LogError("PhotonPeer: no PhotonView with ID " + viewID + ".");
        return view;
    }
}
