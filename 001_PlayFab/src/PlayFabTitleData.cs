/*
 * Loads player definitions from the PlayFab catalog into GlobalContent and then calls back. The
 * shared instance is created on first access from a Resources prefab and kept across scene loads.
 * LoadAllPlayers stores a single callback, overwriting any earlier one, and both the success path
 * and the error path invoke it.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Events;
using PlayFab.ClientModels;

public class PlayFabTitleData : MonoBehaviour
{

    private UnityAction PlayersLoadedCallback;


    private static PlayFabTitleData _instance = null;

    public static PlayFabTitleData Instance
    {
        get
        {
			if (_instance == null)
		    {				
				var prefabObject = Resources.Load("Prefabs/PlayFabTitleData");
				
				_instance =(Instantiate(prefabObject) as GameObject).GetComponent<PlayFabTitleData>();
				DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void LoadAllPlayers(UnityAction onPlayersLoaded)
    {
        PlayersLoadedCallback = onPlayersLoaded;
        var request = new GetCatalogItemsRequest { CatalogVersion = "1" };
        PlayFabClientAPI.GetCatalogItems(request, loadPlayersCallback, loadPlayersError);

    }

    private void loadPlayersCallback(GetCatalogItemsResult result)
    {
        // Both lists are replaced rather than appended to, so each load starts fresh.
        GlobalContent.Instance.AllPlayerNames = new List<string>();
        GlobalContent.Instance.AllPlayers = new List<PlayerInfo>();
        var players = new List<PlayerInfo>();
        // Only items of class "players" count, and each one's CustomData is parsed into a
        // PlayerInfo.
        var playerCatalog = result.Catalog.Where(p => p.ItemClass == "players");
        foreach (var pc in playerCatalog)
        {
            var playerInfo = PlayerInfo.DeserializeFromString(pc.CustomData);
            GlobalContent.Instance.AllPlayerNames.Add(playerInfo.PlayerName);
            GlobalContent.Instance.AllPlayers.Add(playerInfo);
        }
        PlayersLoadedCallback();
    }

    private void loadPlayersError(PlayFabError error)
    {
        Debug.Log("Error loading players: " + error.ErrorMessage);
        // The callback still runs after a failure, so callers go on with whatever lists are
        // already set.
        if (PlayersLoadedCallback != null)
        {
            PlayersLoadedCallback();
        }
    }


}
