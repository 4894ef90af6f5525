/*
 * Serializable pose for a face: a mouth sprite with its local position and rotation, plus a
 * position and rotation for each eyebrow. The mouth sprite is loaded from Resources on first use
 * and kept out of XML output. Set pushes the whole pose onto three SpriteRenderers, and Filename
 * builds the save path keyed by player name.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class FacialExpression
{
	public string Name;

	public string MouthSpriteName;
	public Vector3 MouthPosition;
	public Quaternion MouthRotation;

	public Vector3 LeftBrowPosition;
	public Quaternion LeftBrowRotation;

	public Vector3 RightBrowPosition;
	public Quaternion RightBrowRotation;

	private Sprite _mouthSprite;

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to rebuild instances.
	/// </summary>
	public FacialExpression()
	{
	}

	/// <summary>
	/// Angles are in degrees about z and are stored as quaternions. The right brow's arguments come
	/// before the left brow's.
	/// </summary>
	public FacialExpression(string name,
		string mouthSpriteName, Vector3 mouthPos, float mouthRotation,
		Vector3 rightBrowPos, float rightBrowAngle,
		Vector3 leftBrowPos, float leftBrowAngle
		)
	{
		Name = name;

		MouthSpriteName = mouthSpriteName;
		MouthPosition = mouthPos;
		MouthRotation = Quaternion.Euler(0,0,mouthRotation);

		LeftBrowPosition = leftBrowPos;
		LeftBrowRotation = Quaternion.Euler(0,0,leftBrowAngle);

		RightBrowPosition = rightBrowPos;
		RightBrowRotation = Quaternion.Euler(0,0,rightBrowAngle);
	}

	public static string[] expressions = new string[] { "Happy", "Serious" };

	[XmlIgnore]
	public Sprite MouthSprite
	{
		// Loads once and caches: the texture named by MouthSpriteName, pivot at its bottom-left
		// corner, 4 pixels per unit.
		get
		{
			if (_mouthSprite == null)
			{
				Texture2D tex = Resources.Load(MouthSpriteName) as Texture2D;
				_mouthSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 4.0f);
			}
			return _mouthSprite;
		}
	}

	public static string Filename(string playerName)
	{
		// A player name "P1" gives "SavedDefinitions/P1.face".
		return string.Format("SavedDefinitions/{0}.face", playerName);
	}

	public void Set(SpriteRenderer mouth, SpriteRenderer leftEyebrow, SpriteRenderer rightEyebrow)
	{
		mouth.sprite = MouthSprite;
		mouth.transform.localPosition = MouthPosition;
		mouth.transform.localRotation = MouthRotation;

		rightEyebrow.transform.localPosition = RightBrowPosition;
		rightEyebrow.transform.localRotation = RightBrowRotation;
		// The -1 x scale mirrors the right brow horizontally. The left brow's scale is not
		// touched.
		rightEyebrow.transform.localScale = new Vector3(-1,1,1);

		leftEyebrow.transform.localPosition = LeftBrowPosition;
		leftEyebrow.transform.localRotation = LeftBrowRotation;
	}
}
