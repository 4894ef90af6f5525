/*
 * Static helpers for scene changes with a fade and for loading sprites and materials from
 * Resources, plus shared values such as ReturnToLevel, which other screens set before leaving.
 */
using System;
using UnityEngine;

public class UIUtil
{
	public static string CurrentLoadLevel = string.Empty;
	public static float FadeTime = 0.5f;
	private static string _returnToLevel;

    public static int CoinsEarned = 0;

    public static string ReturnToLevel
	{
		get
		{
			return _returnToLevel;
		}
		set
		{
			_returnToLevel = value;
		}
	}

	public static void FadeToLevel(string levelName)
	{
		// The one-argument form clears ReturnToLevel.
		FadeToLevel(levelName, string.Empty);
    }

	//fade, go to level, return to level
	public static void FadeToLevel(string levelName, string returnTo)
	{
		// A request for the level last asked for is ignored, so a repeated call does not start a
		// second fade.
		if (levelName != CurrentLoadLevel)
		{
			ReturnToLevel = returnTo;
			CurrentLoadLevel = levelName;
			Fader.Instance
				.FadeIn(FadeTime)
				.LoadLevel(levelName)
				.FadeOut(FadeTime);
		}
	}

	public static Sprite LoadSpriteFromResources(string spriteName, Vector2 pivot, int pixelsToUnits = 100)
	{
		Sprite sprite = null;
		// A missing texture makes tt null and tt.width throw; the catch logs it and the method
		// returns null.
		try
		{
			Texture2D tt = Resources.Load(spriteName) as Texture2D;
			sprite = Sprite.Create(tt, new Rect(0f, 0f, tt.width, tt.height), pivot, pixelsToUnits);
		} catch (Exception ex)
		{
			Debug.LogError("Could not LoadSpriteFromResources: " + spriteName);
			Debug.LogError(ex.Message);
		}

		return sprite;
	}

	public static void SetSpriteFromResources(Transform xform, string spriteName, Vector2 pivot, int pixelsToUnits)
	{
		SpriteRenderer renderer = xform.gameObject.GetComponent<SpriteRenderer>();
		renderer.sprite = LoadSpriteFromResources(spriteName, pivot, pixelsToUnits);
	}

	public static Material LoadMaterialFromResources(string matName)
	{
		Material mat = Resources.Load(matName) as Material;
		return mat;
	}
}
