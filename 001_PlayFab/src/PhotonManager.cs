using System;
using UnityEngine;

/// <summary>
/// Online play over Photon: connects, joins a random room or creates one, and reports each step
/// through MultiplayerConnectEvent. It is kept across scenes, so in the match it also runs the
/// court-ready handshake and sets up the opponent's networked player.
/// </summary>
public class PhotonManager : MonoBehaviour
{
    public static PhotonManager Instance;

    public string GameVersion = "1.0";

    /// <summary>
    /// Raised when a player leaves the room; GameLogic returns to the lobby when it is the opponent.
    /// </summary>
    public event Action<PhotonPlayer> OnDisconnectedPlayer;

    private bool myCourtReady;
    private bool opponentCourtReady;

    public bool IsBothPlayersCourtsReady
    {
        get { return myCourtReady && opponentCourtReady; }
    }

    void Awake()
    {
        // The lobby scene brings its own manager on every visit; it replaces one kept from before
        // at once, so the old one hears no more Photon callbacks.
        if (Instance != null && Instance != this)
        {
            DestroyImmediate(Instance.gameObject);
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        RegisterOpponentPlayer();
    }

    public void Connect()
    {
        myCourtReady = false;
        opponentCourtReady = false;
        PhotonNetwork.playerName = GlobalPlayerInfo.Instance.CurrentLoggedInUser;

        if (PhotonNetwork.inRoom)
        {
            // Back from a match: stays in the room and announces itself again.
            OnJoinedRoom();
        }
        else if (PhotonNetwork.connected)
        {
            OnJoinedLobby();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    public void MyPlayerCourtIsReady()
    {
        myCourtReady = true;
        PhotonView.Get(this).RPC("OnOpponentCourtReady", PhotonTargets.Others);
    }

    [PunRPC]
    void OnOpponentCourtReady()
    {
        opponentCourtReady = true;
    }

    #region Photon callbacks

    void OnJoinedLobby()
    {
        RaiseConnectEvent(ConnectEventType.CONNECTED, "Connected, looking for a game...");
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        PhotonNetwork.CreateRoom(null);
    }

    void OnJoinedRoom()
    {
        RaiseConnectEvent(ConnectEventType.ROOM_JOINED, PhotonNetwork.isMasterClient ? "Game created, waiting for an opponent..." : "Joined a game");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (OnDisconnectedPlayer != null)
        {
            OnDisconnectedPlayer(player);
        }

        // Only the lobby shows it; in the match GameLogic handles the event above.
        if (GameLogic.Instance == null)
        {
            RaiseConnectEvent(ConnectEventType.OPPONENT_LEFT, string.Format("{0} left", player.name));
        }
    }

    #endregion

    /// <summary>
    /// GameLogic builds only the local player; the opponent's player arrives through the network
    /// without GameLogic's setup, so it is set up here as the away player in Players[1].
    /// </summary>
    private void RegisterOpponentPlayer()
    {
        var game = GameLogic.Instance;
        if (game == null || !game.isMultiplayer || game.Players == null || game.Players.Length < 2 || game.Players[1] != null)
        {
            return;
        }

        foreach (var player in FindObjectsOfType<Player>())
        {
            var view = PhotonView.Get(player);
            if (view != null && !view.isMine)
            {
                player.Init(2, GameLogic.AWAYBASKET, false, GlobalPlayerInfo.Instance.CurrentOpponent, true);
                player.transform.rotation = Quaternion.Euler(0, 180, 0);
                game.PausableObjects.Add(player.GetComponent<Pausable2DObject>());
                if (game.Player2Shadow != null)
                {
                    game.Player2Shadow.Ball = player.transform;
                }
                game.Players[1] = player;
                if (game.Players[0] != null)
                {
                    game.Players[0].MyOpponent = player;
                    player.MyOpponent = game.Players[0];
                }
                return;
            }
        }
    }

    private void RaiseConnectEvent(ConnectEventType type, string desc)
    {
        GameEvents.Instance.Raise(new MultiplayerConnectEvent { EventType = type, EventDesc = desc });
    }
}
