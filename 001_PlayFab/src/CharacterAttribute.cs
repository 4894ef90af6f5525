/*
 * Maps a level linearly between a serialized minimum and maximum, treating level/10 as the
 * fraction, and caches the result. The Value getter recomputes only when Level or either bound
 * differs from the inputs last used.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharacterAttribute
{
	[SerializeField]
	private float _minValue;

	[SerializeField]
	private float _maxValue;

	public float Level;
	
	private float _value;

	private float _lastLevel = -1;
	private float _lastMinValue = -1;
	private float _lastMaxValue = -1;

	public float MinValue
	{
		get
		{
			return _minValue;
		}
		set
		{
			_minValue = value;
			CalcValue();
		}
	}

	public float MaxValue
	{
		get
		{
			return _maxValue;
		}
		set
		{
			_maxValue = value;
			CalcValue();
		}
	}

	public float Value
	{
		get
		{
			if (Level != _lastLevel || MinValue != _lastMinValue || MaxValue != _lastMaxValue)
			{
				CalcValue();
			}

			return _value;
		} 
		private set
		{
			_value = value;
		}
	}

	public float LevelPct
	{
		get
		{
			return Level / 10f;
		}
	}

	/// <summary>
	/// Records the inputs beside the result, so the Value getter skips work until one of them
	/// changes.
	/// </summary>
	public void CalcValue()
	{
		Value = CalcValue(Level);

		_lastLevel = Level;
		_lastMinValue = MinValue;
		_lastMaxValue = MaxValue;
	}

	/// <summary>
	/// For example, min 2, max 12 and level 5 give 2 + 0.5 × 10 = 7. Levels outside 0 to 10
	/// extrapolate past the bounds.
	/// </summary>
	public float CalcValue(float level)
	{
		float levelAverage = level / 10f;
		return MinValue + (levelAverage * (MaxValue - MinValue));
	}
}
