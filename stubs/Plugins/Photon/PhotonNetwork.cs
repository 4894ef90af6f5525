// Photon PUN stand-in: PhotonNetwork, the game server played in process (not Photon's code).
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
    internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static PhotonPlayer Master;
    // The other player, played by PhotonPeer; OtherRoomOpen while it waits alone in a room it created.
    internal static PhotonPlayer Other;
    internal static bool OtherRoomOpen;
    static PhotonPlayer local = new PhotonPlayer(true, 1, "");
    static int lastViewID;

    public static bool connected { get; private set; }
    public static bool inRoom { get; private set; }
    public static PhotonPlayer player { get { return local; } }
    public static string playerName { get { return local.name; } set { local.name = value; } }
    public static bool isMasterClient { get { return inRoom && Master == local; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        Broadcast("OnJoinedLobby");
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!Ready())
            return false;
        if (!OtherRoomOpen)
        {
            Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
            return true;
        }
        OtherRoomOpen = false;
        local.ID = Other.ID + 1;
        inRoom = true;
        Broadcast("OnJoinedRoom");
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        if (!Ready())
            return false;
        local.ID = 1;
        Master = local;
        inRoom = true;
        Broadcast("OnJoinedRoom");
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom)
        {
            Debug.LogError("PhotonNetwork.Instantiate of " + prefabName + " needs a room.");
            return null;
        }
        var go = Spawn(prefabName, position, rotation, local);
        if (go != null)
            PhotonPeer.Sent.Add(new PhotonPeer.Message(go.GetComponent<PhotonView>().viewID, "Instantiate", prefabName, position));
        return go;
    }

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        var prefab = Resources.Load(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork could not find the prefab " + prefabName + " in Resources.");
            return null;
        }
        var go = Object.Instantiate(prefab, position, rotation) as GameObject;
        var view = go.GetComponent<PhotonView>();
        if (view == null)
            view = go.AddComponent<PhotonView>();
        view.viewID = owner.ID * 1000 + ++lastViewID;
        view.owner = owner;
        return go;
    }

    static bool Ready()
    {
        if (connected && !inRoom)
            return true;
        Debug.LogError("PhotonNetwork: joining a room needs a connection and no current room.");
        return false;
    }

    // PUN's callbacks go by name to every active, enabled behaviour of the scene.
    internal static void Broadcast(string message, params object[] args)
    {
        foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb != null && mb.enabled && mb.gameObject.activeInHierarchy)
                Call(mb, message, args);
        }
    }

    internal static void Call(MonoBehaviour target, string message, params object[] args)
    {
        var method = target.GetType().GetMethod(message, AnyInstance);
        if (method != null)
            method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
    }

    internal static void Reset()
    {
        connected = inRoom = OtherRoomOpen = false;
        Master = Other = null;
        local = new PhotonPlayer(true, 1, "");
        lastViewID = 0;
    }
}
