/*
 * Base for burn-card special powers. By default it has no effect type, parents to the card, lasts
 * zero seconds, and does nothing on activate or deactivate. It resolves the owner and opponent
 * lazily from MyBurnCard.playerBasket through GameLogic, so MyBurnCard must be set before either
 * is read. Both are cached after the first read.
 */
using UnityEngine;

public class SpecialPower : MonoBehaviour
{
	public Object EffectVisualPrefab;
	public Vector3 EffectVisualLocalPos = new Vector3(0,0,0);

	public BurnCardComponent MyBurnCard { get; set; }

	public virtual BurnCardEffect Effect
	{ 
		get
		{
			return BurnCardEffect.NONE;
		}
	}

	public virtual bool ParentToCard
	{
		get
		{
			return true;
		}
	}

	private Player _myPlayer;
	protected Player MyPlayer
	{
		get
		{
			if (_myPlayer == null)
			{
				// Once cached, the player is not looked up again, even if MyBurnCard changes.
				_myPlayer = GameLogic.Instance.GetPlayer(MyBurnCard.playerBasket);
			}
			return _myPlayer;
		}
	}
	
	private Player _myOpponent;
	protected Player MyOpponent
	{
		get
		{
			if (_myOpponent == null)
			{
				_myOpponent = GameLogic.Instance.GetPlayerOpponent(MyBurnCard.playerBasket);
			}
			return _myOpponent;
		}
	}

	public virtual void Activate(BurnCardComponent card)
	{
	}
	
	public virtual float GetTime()
	{
		return 0f;
	}

	public virtual void Deactivate()
	{
	}

	protected virtual void ShowEffectVisual()
	{
		// With no prefab assigned, no visual appears. Otherwise it is parented to the owner at
		// EffectVisualLocalPos.
		if (EffectVisualPrefab != null)
		{
			GameObject sparks = (GameObject)Instantiate(EffectVisualPrefab);
			sparks.transform.parent = MyPlayer.transform;
			sparks.transform.localPosition = EffectVisualLocalPos;
		}
	}
}
