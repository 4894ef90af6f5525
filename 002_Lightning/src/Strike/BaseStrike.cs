using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Lightning.Strike
{
    /// <summary>
    /// Holds the preallocated segment array. Enumeration covers only the final generation.
    /// </summary>
    abstract class BaseStrike : IEnumerable<LightningSegment>
    {
        #region fields
        protected LightningSegment[] segments;
        private LightningStrikeEnumerator cachedEnumerator;
        #endregion




        /// <summary>
        /// Index of the first segment of the last generation
        /// </summary>
        protected abstract int StartOfLastGenerationIndex { get; }


        /// <summary>
        /// Number of generations of the strike
        /// </summary>
        internal abstract int GenerationComplexity { get; }

        /// <summary>
        /// Creates the strike between two points
        /// </summary>
        internal abstract void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor, float smallBoltsOffsetValue);

        internal abstract void Create(ref Vector3 from, ref Vector3 to, ref Vector3 upVector, float normalOffsetAmountFactor, float smallBoltsOffsetValue);
        /// <summary>
        /// Number of segments in the last generation
        /// </summary>
        internal int SegmentsCount { get { return segments.Length - StartOfLastGenerationIndex; } }

        /// <summary>
        /// Direction of the whole strike
        /// </summary>
        internal Vector3 Direction { get { return segments[0].Direction; } }



        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public IEnumerator<LightningSegment> GetEnumerator()
        {
            // One enumerator is reused and reset on every call, so nested or concurrent
            // enumerations of the same strike interfere with each other.
            if (cachedEnumerator == null)
            {
                cachedEnumerator = new LightningStrikeEnumerator(segments, StartOfLastGenerationIndex);
            }
            cachedEnumerator.Reset();
            return cachedEnumerator;
        }

    }
}
