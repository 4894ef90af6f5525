/*
 * Shows the player's coin total on start and rewrites it on each PlayerCoinsUpdatedEvent; without
 * CoinText, nothing subscribes.
 */
using UnityEngine;
using TMPro;

public class TopBar : MonoBehaviour {

	public TextMeshProUGUI CoinText;

	void Start()
	{
		if (CoinText != null)
		{
			CoinText.text = GlobalPlayerInfo.Instance.CoinTotal.ToString();

			GameEvents.Instance.AddListener<PlayerCoinsUpdatedEvent>(OnPlayerCoinsUpdated);
		}
	}

	void OnPlayerCoinsUpdated(PlayerCoinsUpdatedEvent e)
	{
		CoinText.text = e.Coins.ToString();
	}

}
