using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// Basic strike: every segment is split in two and every n-th segment gets a child branch.
    /// </summary>
    [System.Obsolete("Устаревшее, теперь надо использовать LightningStrikeWithChildren")]
    class LightningStrike : BaseStrike
    {

        /// <summary>
        /// Set by RebuildSegments. SegmentsCount uses it to count the segments in the final
        /// generation.
        /// </summary>
        int startOfLastGenerationIndex;

        /// <summary>
        /// Number of generations
        /// </summary>
        int generationCount = 6;
        /// <summary>
        /// Every n-th segment of a generation gets a child branch
        /// </summary>
        int subGenerationRate = 4;
        /// <summary>
        /// Normal Offset Amount factor.
        /// Binding point for magical constant in the code.
        /// Magical constant need to be changed to achieve visually satisfying result.
        /// </summary>
        float normalOffsetAmountFactor = 0.2f;
        /// <summary>
        /// How big will be small sub generation segments compared to segments, that was used to build them
        /// </summary>
        float smallBoltsMagnitude = 0.7f;




        /// <summary>
        /// The last argument is stored as branch length (smallBoltsMagnitude), not as an offset.
        /// The segment array is sized immediately from the counts passed in.
        /// </summary>
        internal LightningStrike(int generationCount, int subGenerationRate, float normalOffsetAmountFactor, float smallBoltsOffsetValue)
        {
            this.generationCount = generationCount;
            this.subGenerationRate = subGenerationRate;
            this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            this.smallBoltsMagnitude = smallBoltsOffsetValue;
            RebuildSegments();
        }





        protected override int StartOfLastGenerationIndex
        {
            get { return startOfLastGenerationIndex; }
        }


        internal override int GenerationComplexity { get { return generationCount; } }

        /// <summary>
        /// Create lightning strike from point to point with predefined settings
        /// </summary>
        internal override void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor, smallBoltsOffsetValue);
        }


        /// <summary>
        /// Create lightning strike from point to point
        /// </summary>
        /// <param name="lookAt"></param>
        /// <param name="normalOffsetAmountFactor">Normal Offset Amount factor. Binding point for magical constant in the code. Magical constant need to be changed to achieve visually satisfying result.</param>
        /// <param name="smallBoltsOffsetValue">How big will be small sub generation segments compared to segments, that was used to build them</param>
        internal override void Create(ref Vector3 from, ref Vector3 to, ref Vector3 lookAt, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            // The direction of the strike being created, from its own endpoints.
            Vector3 direction = (to - from).normalized;
            Vector3 up = lookAt;
            //направление удара * опорный вектор  = вектор, который нужен
            Lightning.Utils.MathUtils.Cross(ref direction, ref up, ref right);

            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor, smallBoltsOffsetValue);
        }

        //код создания основы молнии
        //если параметр передан и он > 0, заменяет сохранённое значение
        void CreateStrike(ref Vector3 from, ref Vector3 to, ref Vector3 right, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            // Only positive values override the stored ones, so the default of -1 keeps the
            // current settings.
            if (normalOffsetAmountFactor > 0) this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            if (smallBoltsOffsetValue > 0) smallBoltsMagnitude = smallBoltsOffsetValue;
            RecalculateSegments(ref from, ref to, ref right);

        }


        void RebuildSegments()
        {
            int segmentCount = 1;
            int complexityLevelSegmentsCount = 1;

            // Example with rate 4: level sizes go 1 → 3 → 7 → 16. Each level is twice the previous
            // size plus ceil(previous/4) branches.
            for (int i = 1; i <= generationCount; ++i)
            {
                // The sizing formula must match the children written in RecalculateSegments, or
                // the indexing there runs past the array.
                int currentSegmentsCount = complexityLevelSegmentsCount * 2 + ((complexityLevelSegmentsCount - 1) / subGenerationRate + 1);//число потомков + ...
                complexityLevelSegmentsCount = currentSegmentsCount;


                if (i == generationCount)
                {
                    // Records where the last level begins before that level's count is added to
                    // the running total.
                    startOfLastGenerationIndex = segmentCount;
                }
                segmentCount += currentSegmentsCount;

            }

            segments = new LightningSegment[segmentCount];

            for (int i = 0; i < segments.Length; ++i)
            {
                segments[i] = new LightningSegment(Vector3.zero, Vector3.zero, 0);
            }

        }


        void RecalculateSegments(ref Vector3 from, ref Vector3 to, ref Vector3 rightOffsetVector)
        {
            int segmentIndex = 0;
            int complexityLevelSegmentsCount = 1;
            Vector3 dividerJoint = Vector3.zero;

            segments[0].Reset(ref from, ref to, 0, LightningSegment.SegmentType.Full);
            
            // The sideways jitter is proportional to strike length and halves with each
            // generation.
            float normalOffsetValue = Lightning.Utils.MathUtils.Distance(ref from, ref to) * normalOffsetAmountFactor;

            for (int generation = 0; generation < generationCount; ++generation)
            {
                int childrenIndex = segmentIndex + complexityLevelSegmentsCount;
                int childIndex = 0;

                for (int i = 0; i < complexityLevelSegmentsCount; ++i)
                {
                    // Segments of one level are contiguous, and their children are written
                    // directly after the level.
                    LightningSegment currentSegment = segments[i + segmentIndex];
                    currentSegment.GetMidpoint(ref dividerJoint);


                    float normOffset = Lightning.Utils.MathUtils.RandomizeOffset(normalOffsetValue);
                    dividerJoint.x += rightOffsetVector.x * normOffset;
                    dividerJoint.y += rightOffsetVector.y * normOffset;
                    dividerJoint.z += rightOffsetVector.z * normOffset;
                    segments[childrenIndex + childIndex].Reset(ref currentSegment.start, ref dividerJoint,
                        currentSegment.generation, LightningSegment.GetNewSegmentType(currentSegment, true));
                    childIndex++;

                    segments[childrenIndex + childIndex].Reset(ref dividerJoint, ref currentSegment.end,
                        currentSegment.generation, LightningSegment.GetNewSegmentType(currentSegment, false));
                    childIndex++;







                    // Index 0 always gets a branch, so every level has at least one branch. This
                    // makes ceil(n/rate) branches, matching RebuildSegments.
                    if (i % subGenerationRate == 0)
                    {
                        currentSegment.CreateChildSegment(ref segments[childrenIndex + childIndex], ref dividerJoint, ref rightOffsetVector, smallBoltsMagnitude,
                            Lightning.Utils.MathUtils.RandomizeOffset(normalOffsetAmountFactor));
                        childIndex++;
                    }
                }

                segmentIndex = childrenIndex;
                // The next level size is the number of children actually written.
                complexityLevelSegmentsCount = childIndex;

                normalOffsetValue *= 0.5f;

            }
        }
    }
}
