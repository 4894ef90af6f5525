/*
 * Builds a player's look on a SmoothMoves bone animation from resources under '<PlayerName>/'.
 * Init and Refresh clear the accessory objects and then rebuild. The rebuild swaps in the player's
 * atlas material, attaches head, eyes and eyeballs sprites to the Head bone, and caches one head
 * sprite per facial expression. LoadLookFromResources replaces the look, drops the cached heads
 * and the atlas flag, then rebuilds. In play mode each physics step moves the eyeballs toward the
 * ball or an override target, and SetExpression swaps the head sprite from the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using SmoothMoves;


[ExecuteInEditMode]
[System.Serializable]
public class PlayerDefinition : MonoBehaviour
{
	public string PlayerName;
	[HideInInspector]
	public string LookFile;
	public PlayerLook Look = new PlayerLook();
	public int StartSortIndex;

	/// <summary>
	/// Filled lazily with the ball's transform; LookTargetOverride takes precedence while it is
	/// set.
	/// </summary>
	private Transform LookTarget;
	private Transform LookTargetOverride;

	private PlayerLook LastLook = new PlayerLook();
	/// <summary>
	/// One head sprite per expression, loaded once; later rebuilds keep the cached entries until
	/// another look is loaded.
	/// </summary>
	private Dictionary<FacialExpressions, Sprite> Heads = new Dictionary<FacialExpressions, Sprite>();

	public PlayerDefinition()
	{
	}

	private SmoothMoves.BoneAnimation _anim;
	private SmoothMoves.BoneAnimation MyBoneAnimation
	{
		get
		{
			if (_anim == null)
			{
				_anim = transform.FindChild("Bone Animation").GetComponent<BoneAnimation>();
			}
			return _anim;
		}
	}


	PlayerFace _face;
	private PlayerFace Face
	{
		get
		{
			if (_face == null)
			{
				_face = GetComponent<PlayerFace>();
			}
			return _face;
		}
	}
	// Use this for initialization
	void Start()
	{
		Init();
	}

	public void Init()
	{
		ClearBones();
		CreateOrUpdateBones();
	}

	public void Refresh()
	{
		ClearBones();
		CreateOrUpdateBones();
	}

	// Update is called once per frame
	void Update()
	{
	}

	private void FixedUpdate()
	{
		// The component also runs in edit mode, so eye tracking is limited to play mode.
		if (Application.isPlaying)
		{
			LookAtTarget();
		}
	}

	private void LookAtTarget()
	{
		if (LookTarget == null && GameLogic.Instance != null && GameLogic.Instance.Ball != null)
		{
			LookTarget = GameLogic.Instance.Ball.transform;
		}
		if ((LookTarget != null || LookTargetOverride != null) && Look.Eyeballs.Sprite != null)
		{
			var target = LookTargetOverride != null ? LookTargetOverride : LookTarget;
			// Direction is measured from the eyeballs' current position, and the result sits
			// EyeballRadius from their parent; with radius 0.2 and the target straight to the
			// right, the offset is (0.2, 0).
			Vector2 dir = target.position - Look.Eyeballs.Sprite.transform.position;
			dir.Normalize();
			dir *= Look.EyeballRadius;
			Look.Eyeballs.Sprite.transform.position = Look.Eyeballs.Sprite.transform.parent.position + new Vector3(dir.x, dir.y, 0f);
		}
	}

	public void OverrideLookTarget(Transform xform)
	{
		LookTargetOverride = xform;
	}

	public void ReleaseLookTargetOverride()
	{
		LookTargetOverride = null;
	}

	/// <summary>
	/// Collects the Accessory objects first and destroys them afterwards; DestroyImmediate also
	/// works in edit mode, where this component runs too.
	/// </summary>
	public void ClearBones()
	{
		var accessoryList = new List<GameObject>();
		foreach (var i in gameObject.GetComponentsInChildren<Accessory>())
		{
			accessoryList.Add(i.gameObject);
		}

		foreach (var i in accessoryList)
		{
			DestroyImmediate(i);
		}
	}

	private void CreateOrUpdateBones()
	{
		// Sort offsets 70, 72 and 73 above StartSortIndex draw the eyes over the head and the
		// eyeballs over the eyes.
		SwapInMaterial();
		UpdateBoneSprite("Head", Look.Head, 70);
		UpdateBoneSprite("Head", Look.Eyes, 72, "Eyes", Color.white);
		UpdateBoneSprite("Head", Look.Eyeballs, 73, "Eyeballs", Look.EyeColor);
		LastLook = Look.Copy();
		if (Look.Eyeballs != null && Look.Eyeballs.Sprite != null && Look.Eyes != null && Look.Eyes.Sprite != null)
		{
			// Reparenting the eyeballs under the eyes makes the offset in LookAtTarget relative to
			// the eye sprite.
			Look.Eyeballs.Sprite.transform.parent = Look.Eyes.Sprite.transform;
			Face.InitBlink(PlayerName, Look.Eyes, Look.Eyeballs);
		}
		foreach (FacialExpressions exp in Enum.GetValues(typeof(FacialExpressions)))
		{
			// Only missing expressions are loaded, so each head texture is read once until
			// LoadLookFromResources clears the cache.
			if (Look.Head != null && !Heads.ContainsKey(exp))
			{
				Heads.Add(exp, LoadPlayerSprite("Head" + exp.ToString(), Look.Head.Pivot));
			}
		}
	}

	private bool bSwapped = false;
	/// <summary>
	/// Runs once until another look is loaded; a failed swap still sets the flag and is not retried.
	/// </summary>
	private void SwapInMaterial()
	{
		if (!bSwapped)
		{
			string sMatName = string.Format("{0}/PlayerAtlas", PlayerName);
			var material = Resources.Load<Material>(sMatName);
			if (material != null)
			{
				try
				{
					// Exceptions here are logged, and a bad material leaves the original atlas in
					// place.
					MyBoneAnimation.SwapMaterial(MyBoneAnimation.mMaterials[0], material);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
			bSwapped = true;
		}
	}

	/// <summary>
	/// Unity calls this when the component is added or reset in the Inspector.
	/// </summary>
	private void Reset()
	{
		PlayerName = string.Empty;
		Look.Head = null;
		Look.Eyes = null;
		Look.Eyeballs = null;
	}

	private void CheckCreateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, string bodyPartName, Color color)
	{
		if (pbs != null)
		{
			CheckCreateBoneSprite(boneName, pbs, sortIndex, color, bodyPartName);
		}
	}

	private void CheckCreateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, Color color)
	{
		CheckCreateBoneSprite(boneName, pbs, sortIndex, color, boneName);
	}

	/// <summary>
	/// Builds a sprite only when a sprite name is set and none exists yet; one overload forwards
	/// here with its color and body part arguments swapped into this order.
	/// </summary>
	private void CheckCreateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, Color color, string bodyPartName)
	{
		if (pbs != null && !string.IsNullOrEmpty(pbs.SpriteName) && pbs.Sprite == null)
		{
			pbs.Sprite = CreateBoneSprite(boneName, pbs, sortIndex, color, bodyPartName);
		}
	}

	private void UpdateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex)
	{
		UpdateBoneSprite(boneName, pbs, sortIndex, boneName, Color.white);
	}

	private void UpdateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, Color color)
	{
		UpdateBoneSprite(boneName, pbs, sortIndex, boneName, color);
	}

	private void UpdateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, string bodyPartName)
	{
		UpdateBoneSprite(boneName, pbs, sortIndex, bodyPartName, Color.white);
	}

	private void UpdateBoneSprite(string boneName, PlayerBoneSprite pbs, int sortIndex, string bodyPartName, Color color)
	{
		try
		{
			// If pbs.Sprite was this accessory's renderer, Unity's null check treats it as null
			// after the destroy, so a fresh sprite is built; caught exceptions are logged, so one
			// bad part does not stop the others.
			var pbsAccessory = gameObject.GetComponentsInChildren<Accessory>().Where(acc => acc.BodyPartName == bodyPartName).Select(acc => acc.gameObject).FirstOrDefault();
			if (pbsAccessory != null)
			{
				DestroyImmediate(pbsAccessory);
			}
			CheckCreateBoneSprite(boneName, pbs, sortIndex, color, bodyPartName);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	private SpriteRenderer CreateBoneSprite(string BoneName, PlayerBoneSprite pbs, int sortIndex, Color color, string bodyPartName)
	{
		SpriteRenderer sr = null;
		if (string.IsNullOrEmpty(pbs.SpriteName))
		{
			Debug.LogError(string.Format("No sprite to apply to bone {0}", BoneName));
		}
		else
		{
			var boneTranform = MyBoneAnimation.GetBoneTransform(BoneName);
			if (boneTranform != null)
			{
				// For body part 'Eyes' the child is 'Eyes_BoneSprite' and the texture is
				// '<PlayerName>/Eyes'; an existing child under the bone is reused, otherwise an
				// Accessory prefab is instantiated from Resources.
				string sBoneSpriteName = string.Format("{0}_BoneSprite", bodyPartName);
				Transform trnsBS = boneTranform.FindChild(sBoneSpriteName);
				if (trnsBS == null)
				{
					var prefab = Resources.Load("Accessory");
					GameObject accessoryObj = Instantiate(prefab) as GameObject;
					accessoryObj.name = sBoneSpriteName;
					Accessory accessory = accessoryObj.GetComponent<Accessory>();
					accessory.BodyPartName = bodyPartName;
					trnsBS = accessoryObj.transform;
				}
				if (trnsBS == null)
				{
					Debug.LogError(string.Format("Failed to find or create BoneSprite for '{0}'", BoneName));
					return null;
				}
				// The texture is chosen by body part name; pbs.SpriteName is only checked for
				// being non-empty.
				var boneSprite = LoadPlayerSprite(bodyPartName, pbs.Pivot);

				sr = trnsBS.gameObject.GetComponent<SpriteRenderer>();
				sr.sortingLayerName = "Player";
				// With StartSortIndex 100, the eyeballs at offset 73 get sorting order 173.
				sr.sortingOrder = StartSortIndex + sortIndex;
				sr.sprite = boneSprite;
				sr.color = color;
				pbs.Sprite = sr;

				var boneAnim = transform.FindChild("Bone Animation").GetComponent<BoneAnimation>();
				// A new accessory only becomes a child of the bone here, then takes its local pose
				// from the look.
				trnsBS.parent = boneAnim.GetBoneTransform(BoneName);
				trnsBS.localPosition = pbs.Position;
				trnsBS.localRotation = pbs.Rotation;
				trnsBS.localScale = Vector3.one;
			}
		}
		return sr;
	}

	private Sprite LoadPlayerSprite(string bodyPartName, Vector2 vPivot)
	{
		Sprite emptySprite = null;

		string sName = string.Format("{0}/{1}", PlayerName, bodyPartName);
		Texture2D texture = Resources.Load(sName) as Texture2D;

		if (texture == null)
		{
			Debug.LogError(string.Format("Can't find sprite '{0}' for body part name {1}", sName, bodyPartName));
			return null;
		}

		try
		{
			// Uses the whole texture with the given normalized pivot at 4 pixels per unit, so a
			// 400 × 200 texture is 100 × 50 world units; a failing Create returns null.
			emptySprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), vPivot, 4);
		}
		catch (Exception)
		{
		}
		return emptySprite;
	}

	public void LoadLookFromResources(string playerName)
	{
		var filename = PlayerLook.Filename(playerName);
		// PlayerName changes even when deserialization returns null, so a later Refresh loads the
		// new name's resources with the old look.
		this.PlayerName = playerName;
		var look = IOUtil.DeserializeFromTextResource<PlayerLook>(filename);
		if (look != null)
		{
			this.Look = look;
			// The heads and the atlas of the player loaded before are dropped, so the rebuild loads
			// this player's.
			Heads.Clear();
			bSwapped = false;
			Refresh();
		}
	}

	public FacialExpression GetFacialExpression(string expressionName)
	{
		return new FacialExpression(expressionName, Look.Mouth.SpriteName, Look.Mouth.Position, Look.Mouth.Rotation.eulerAngles.z,
										Look.RightEyebrow.Position, Look.RightEyebrow.Rotation.eulerAngles.z,
										Look.LeftEyebrow.Position, Look.LeftEyebrow.Rotation.eulerAngles.z);
	}

	public void SetExpression(FacialExpressions expression)
	{
		// The expression must already be in the Heads cache, since the dictionary indexer throws
		// on a missing key.
		Look.Head.Sprite.sprite = Heads[expression];
	}

	public void SetExpressionTemp(FacialExpressions firstExpression, float delay, FacialExpressions secondExpression)
	{
		SetExpression(firstExpression);
		// Pending coroutines from earlier calls are not stopped, so overlapping calls each apply
		// their second expression when their own delay ends.
		StartCoroutine(DoDelayedExpression(delay, secondExpression));
	}

	private IEnumerator DoDelayedExpression(float delay, FacialExpressions expression)
	{
		yield return new WaitForSeconds(delay);
		SetExpression(expression);
	}
}
