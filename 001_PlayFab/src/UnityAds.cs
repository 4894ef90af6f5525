/*
 * Shows a Unity Ads ad on request, waiting until one is ready and passing the result to an
 * optional callback. Initialization is attempted on Awake and again before each show.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
	public static UnityAds Instance;

	private ShowOptions Options = new ShowOptions();

	public string AndroidGameID = string.Empty;
	public string iOSGameID = string.Empty;

	private void Awake()
	{
		Initialize();
	}

	void Start()
	{
		if (Instance == null) Instance = this;
	}

	private void Initialize()
	{
		if (Advertisement.isSupported && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(AndroidGameID, false);
		}
	}

	public void ShowAd()
	{
		ShowAd(null);
	}

	/// <summary>
	/// Each call replaces the options and a wait still pending, so the ad shows once, to the
	/// latest callback.
	/// </summary>
	public void ShowAd(Action<ShowResult> callback)
	{
		if (Advertisement.isSupported)
		{
			Initialize();
			Options = new ShowOptions
			{
				resultCallback = callback
			};
			// Stopping by name works because the coroutine is started by name too.
			StopCoroutine("ShowAdWhenReady");
			StartCoroutine("ShowAdWhenReady");
		}
	}

	private IEnumerator ShowAdWhenReady()
	{
		// Checks once per frame until the default placement is ready.
		while (!Advertisement.IsReady(null))
		{
			yield return null;
		}

		Advertisement.Show(null, Options);
	}
}
