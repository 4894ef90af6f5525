/*
 * Serializable placement for one body sprite: name, local position, rotation and pivot. The live
 * SpriteRenderer is kept out of XML. Update writes the stored pose onto that renderer's transform
 * and resets its scale to one.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class PlayerBoneSprite
{
	[HideInInspector]
	public string SpriteName;
	public Vector3 Position = Vector3.zero;
	public Quaternion Rotation = Quaternion.Euler(0, 0, 0);
	public Vector2 Pivot = Vector2.zero;
	[XmlIgnore]
	public SpriteRenderer Sprite { get; set; }

	[XmlIgnore]
	public Transform transform
	{
		get
		{
			return Sprite.transform;
		}
	}


	public bool IsEqual(PlayerBoneSprite bone2)
	{
		// Rotation is compared by its z component only.
		return (SpriteName == bone2.SpriteName &&
			Position == bone2.Position &&
			Rotation.z == bone2.Rotation.z &&
			Pivot == bone2.Pivot);
	}

	/// <summary>
	/// The copy has no Sprite, so one must be assigned before transform or Update is used on it.
	/// </summary>
	public PlayerBoneSprite Copy()
	{
		return new PlayerBoneSprite { SpriteName = SpriteName, Position = Position, Rotation = Rotation, Pivot = Pivot };
	}

	public void Update()
	{
		transform.localPosition = Position;
		transform.localRotation = Rotation;
		transform.localScale = Vector3.one;
	}
}
