// Photon PUN stand-in: PhotonView, a networked object's identity and RPC entry (not Photon's code).
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    internal static readonly List<PhotonView> Views = new List<PhotonView>();
    internal static int LastSceneViewID;

    // Scene views number from 1; network-instantiated ones get owner ID * 1000 + n.
    public int viewID;
    public PhotonPlayer owner;

    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner.isLocal; } }

    void Awake()
    {
        if (viewID == 0)
            viewID = ++LastSceneViewID;
        Views.Add(this);
    }

    void OnDestroy()
    {
        Views.Remove(this);
    }

    // PUN serializes the views this side owns ten times a second and sends the state to the other player.
    float nextSerialize;

    void Update()
    {
        if (!isMine || PhotonNetwork.Other == null || !PhotonNetwork.inRoom || Time.time < nextSerialize)
            return;
        nextSerialize = Time.time + 0.1f;
        var stream = new PhotonStream(true, null);
        foreach (var mb in GetComponents<MonoBehaviour>())
            PhotonNetwork.Call(mb, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
        if (stream.Count > 0)
            PhotonPeer.Sent.Add(new PhotonPeer.Message(viewID, "OnPhotonSerializeView", stream.ToArray()));
    }

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    internal static PhotonView Find(int id)
    {
        return Views.Find(v => v != null && v.viewID == id);
    }

    // All runs here at once and reaches the other player too; Others only reaches the other player.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonPeer.Sent.Add(new PhotonPeer.Message(viewID, methodName, parameters));
        if (target == PhotonTargets.All)
            Receive(methodName, parameters);
    }

    internal void Receive(string methodName, object[] args)
    {
        bool found = false;
        foreach (var mb in GetComponents<MonoBehaviour>())
        {
            foreach (var method in mb.GetType().GetMethods(PhotonNetwork.AnyInstance))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
                    continue;
                var ps = method.GetParameters();
                bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                if (ps.Length - (withInfo ? 1 : 0) != args.Length)
                    continue;
                var call = new object[ps.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    var type = ps[i].ParameterType;
                    // String arguments are converted to the parameter's type with the invariant
                    // culture, so "3" reaches an int parameter as 3; PUN does no such conversion
                    // and needs the sent types to match.
                    call[i] = args[i] is string && type != typeof(string) ? System.Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture) : args[i];
                }
                if (withInfo)
                    call[args.Length] = new PhotonMessageInfo();
                method.Invoke(mb, call);
                found = true;
            }
        }
        if (!found)
            Debug.LogError("PhotonView " + viewID + " has no [PunRPC] method " + methodName + " taking " + args.Length + " arguments.");
    }
}
