using UnityEngine;

namespace Lightning
{
    //Отвечает за отрезок молнии.

    /// <summary>
    /// <para>The main building block of the lightning structure, but not the structure itself.
    /// This class calculates individual part of lightning or, in other words, single straight line segment.
    /// Collection of segments creates the bolt.
    /// There are also some utility methods used internally.</para>
    /// 
    /// <para>In addition to position data, each segment have "generation" value, or segment generation. Bolt majority is derived from it.</para>
    /// </summary>
    class LightningSegment
    {

        /// <summary>
        /// Vertex colour bytes per generation: the trunk (generation 0) uses 255, generation 1 uses
        /// 187, and every deeper generation uses 153.
        /// </summary>
        private const byte MajorBolt = 255;
        private const byte MinorBolt = 187;
        private const byte SubMinorBolt = 153;

        /// <summary>
        /// Marks segment as start, end or full.
        /// </summary>
        [System.Flags]
        internal enum SegmentType
        {
            /// <summary>
            /// Flags value. Bit 0 is unused, so Full (6) is exactly StartPoint | EndPoint and a
            /// flags test on either bit still works for Full.
            /// </summary>
            Intermediate = 0,
            StartPoint = 1 << 1,//2
            EndPoint = 1 << 2,  //4
            Full = (1 << 1) | (1 << 2)  //6
        }

        /// <summary>
        /// Segment start position in world coordinates
        /// </summary>
        internal Vector3 start;
        /// <summary>
        /// Segment end position in world coordinates
        /// </summary>
        internal Vector3 end;

        /// <summary>
        /// Position of a segment middle in world coordinates
        /// </summary>
        internal Vector3 Midpoint { get { if (dirty) ReCache(); return cachedMidpoint; } } // middle position

        /// <summary>
        /// Normalized direction from segment start to segment end
        /// </summary>
        internal Vector3 Direction { get { if (dirty) ReCache(); return cachedDirection; } }

        /// <summary>
        /// How close this bolt is to the start
        /// </summary>
        internal byte boltMajority = MajorBolt;

        /// <summary>
        /// Number of generation 
        /// </summary>
        internal int generation;

        #region priwat

        /// <summary>
        /// Set only through Reset. Children take their value from GetNewSegmentType, so the start
        /// and end flags move down into the outer halves of each split.
        /// </summary>
        internal SegmentType segmentType;




        /// <summary>
        /// Starts true and is set again by every Reset, so Midpoint and Direction are recomputed
        /// lazily on the next read. Writing start or end directly does not set it, so the cache
        /// stays stale until Reset is called.
        /// </summary>
        bool dirty = true;


        /// <summary>
        /// Кэшированное значение середины
        /// </summary>
        Vector3 cachedMidpoint = Vector3.zero;
        /// <summary>
        /// Кэшированное направление
        /// </summary>
        Vector3 cachedDirection = Vector3.zero;
        #endregion

        /// <summary>
        /// Always builds an Intermediate segment. Strikes preallocate zero-length segments this way
        /// and overwrite them with Reset later.
        /// </summary>
        internal LightningSegment(Vector3 start, Vector3 end, int generation)
        {
            Reset(ref start, ref end, generation, SegmentType.Intermediate);
        }


        public override string ToString()
        {
            return string.Format("start: {0}, mid: {1}, end: {2}", start, Midpoint, end);
        }


        /// <summary>
        /// Делит отрезок на 2 по случайной точке
        /// </summary>
        internal void DivideSegment(ref LightningSegment begin, ref LightningSegment end, ref Vector3 rightOffsetVector, float randomizedOffsetValue)
        {
            // Refresh the cache first, because the split point is built from cachedMidpoint.
            if (dirty) ReCache();


            // The joint is the midpoint pushed sideways. Example: midpoint (0,5,0), right vector
            // (1,0,0), offset 0.3 gives a joint at (0.3,5,0).
            begin.end.x = cachedMidpoint.x + rightOffsetVector.x * randomizedOffsetValue;
            begin.end.y = cachedMidpoint.y + rightOffsetVector.y * randomizedOffsetValue;
            begin.end.z = cachedMidpoint.z + rightOffsetVector.z * randomizedOffsetValue;

            // The first half must be reset before the second, because the second half starts at
            // begin.end, which is the joint written just above.
            begin.Reset(ref start, ref begin.end, generation, GetNewSegmentType(this, true));

            // Both halves keep the parent generation, so splitting never changes boltMajority.
            end.Reset(ref begin.end, ref this.end, generation, GetNewSegmentType(this, false));
        }

        /// <summary>
        /// Creates sub-generation segment. 
        /// </summary>
        /// <param name="resultChild">Created segment</param>
        /// <param name="childMagnitude">The basic sub generation segment magnitude (how big will it be) relateive to the parent</param>
        internal void CreateChildSegment(ref LightningSegment resultChild, ref Vector3 segmentJoint, ref Vector3 rightOffsetVector, float childMagnitude, float randomizedOffsetValue)
        {
            // The cache is refreshed here, but the child end is computed from start and
            // segmentJoint only.
            if (dirty) ReCache();



            // The branch runs from the joint, continuing the start-to-joint vector scaled by
            // childMagnitude. Example: start (0,0,0), joint (0,4,0), magnitude 0.7 gives an end of
            // (0,6.8,0) before the sideways offset.
            resultChild.end.x = (segmentJoint.x - start.x) * childMagnitude;
            resultChild.end.y = (segmentJoint.y - start.y) * childMagnitude;
            resultChild.end.z = (segmentJoint.z - start.z) * childMagnitude;
            // Deeper generations get a wider sideways push. A generation 2 parent multiplies the
            // offset by 3.
            randomizedOffsetValue *= generation + 1;

            resultChild.end.x += (segmentJoint.x + rightOffsetVector.x * randomizedOffsetValue);
            resultChild.end.y += (segmentJoint.y + rightOffsetVector.y * randomizedOffsetValue);
            resultChild.end.z += (segmentJoint.z + rightOffsetVector.z * randomizedOffsetValue);

            // The child starts one generation below the parent, which lowers its boltMajority. It
            // is marked Full because it is a whole bolt of its own.
            resultChild.Reset(ref segmentJoint, ref resultChild.end, generation + 1, SegmentType.Full);
        }

        /// <summary>
        /// Resets line segment to be with new starting position, new ending position, new generation parameter and new type
        /// </summary>
        /// <param name="start">new starting position</param>
        /// <param name="sType">new type</param>
        internal void Reset(ref Vector3 start, ref Vector3 end, int generation, SegmentType sType)
        {
            // Components are copied one by one, so passing this segment's own fields by ref, as
            // DivideSegment does, still yields correct values.
            this.start.x = start.x;
            this.start.y = start.y;
            this.start.z = start.z;

            this.end.x = end.x;
            this.end.y = end.y;
            this.end.z = end.z;

            this.generation = generation;

            this.segmentType = sType;

            // Any generation of 2 or more maps to SubMinorBolt.
            if (this.generation == 0)
            {
                boltMajority = MajorBolt;
            }
            else if (this.generation == 1)
            {
                boltMajority = MinorBolt;
            }
            else
            {
                boltMajority = SubMinorBolt;
            }

            dirty = true;
        }


        /// <summary>
        /// Compute right vector from other vectors
        /// </summary>
        /// <param name="up"></param>
        /// <param name="right"></param>
        internal void GetSegmentRight(ref Vector3 up, ref Vector3 right)
        {
            if (dirty) ReCache();

            // Cross product direction × up, written out by hand. The result is not normalized, so
            // its length shrinks when up is nearly parallel to the segment.
            right.x = (cachedDirection.y * up.z) - (cachedDirection.z * up.y);
            right.y = (cachedDirection.z * up.x) - (cachedDirection.x * up.z);
            right.z = (cachedDirection.x * up.y) - (cachedDirection.y * up.x);
        }


        /// <summary>
        /// Compute midpoint of line segment and store it in argument
        /// </summary>
        internal void GetMidpoint(ref Vector3 midpoint)
        {
            if (dirty) ReCache();

            midpoint.x = cachedMidpoint.x;
            midpoint.y = cachedMidpoint.y;
            midpoint.z = cachedMidpoint.z;
        }



        /// <summary>
        /// Compute and return new segment type 
        /// </summary>
        /// <param name="parentSegment"></param>
        /// <param name="upperSegment">If this is the first of the two halves of the parent segment.</param>
        internal static SegmentType GetNewSegmentType(LightningSegment parentSegment, bool upperSegment)
        {
            // Only the upper half can inherit the start flag and only the lower half the end flag.
            // Any other case becomes Intermediate.
            if (upperSegment)
            {
                if ((parentSegment.segmentType & SegmentType.StartPoint) != 0) return SegmentType.StartPoint;
            }
            else
            {
                if ((parentSegment.segmentType & SegmentType.EndPoint) != 0) return SegmentType.EndPoint;
            }
            return SegmentType.Intermediate;
        }

        /// <summary>
        /// dirty is cleared before anything is computed, so any later read returns the cache.
        /// </summary>
        private void ReCache()
        {
            dirty = false;

            cachedMidpoint.x = (end.x + start.x) * 0.5f;
            cachedMidpoint.y = (end.y + start.y) * 0.5f;
            cachedMidpoint.z = (end.z + start.z) * 0.5f;

            cachedDirection.x = (end.x - start.x);
            cachedDirection.y = (end.y - start.y);
            cachedDirection.z = (end.z - start.z);

            // A zero-length segment passes 0 here. The result then depends on InvSqrt's behaviour
            // at zero.
            float dist = Lightning.Utils.MathUtils.InvSqrt(
                cachedDirection.x * cachedDirection.x + cachedDirection.y * cachedDirection.y + cachedDirection.z * cachedDirection.z);
            cachedDirection.x *= dist;
            cachedDirection.y *= dist;
            cachedDirection.z *= dist;
        }

    }

}
