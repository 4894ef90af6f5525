/*
 * Walks a strike's segment array forward from a start index to the array's end. Reset puts the
 * cursor one before beginIndex so the first MoveNext lands on it. For example, beginIndex 2 over
 * five segments yields indices 2, 3 and 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lightning{

	internal class LightningStrikeEnumerator : IEnumerator<LightningSegment>, IEnumerator, IDisposable
	{
		private LightningSegment[] strikeSegments;
		private int beginIndex;
		private int currentPosition;

		internal LightningStrikeEnumerator(LightningSegment[] strikeSegments, int beginIndex)
		{
			this.strikeSegments = strikeSegments;
			this.beginIndex = beginIndex;
			Reset();
		}

		public bool MoveNext()
		{
			currentPosition++;
			return currentPosition<strikeSegments.Length;
		}

		public void Reset()
		{
			currentPosition = beginIndex-1;
		}

		public void Dispose()
		{
		}

	    public LightningSegment Current
		{
			get
			{
				return strikeSegments[currentPosition];
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
	}
}
