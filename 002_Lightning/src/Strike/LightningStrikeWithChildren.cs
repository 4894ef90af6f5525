using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// Binary subdivision where segments of shallow generations also grow branch bolts, which are
    /// then subdivided alongside the trunk.
    /// </summary>
    class LightningStrikeWithChildren : BaseStrike
    {

        #region ʕ•ﻌ•ʔ
        int[] complexityLevelSegmentsCount;
        #endregion

        #region public

        /// <summary>
        /// Number of sub generations
        /// </summary>
        int subGenerationCount;
        /// <summary>
        /// level of complexity
        /// </summary>
        int maxComplexityLevel = 3;
        #endregion

        #region private



        /// <summary>
        /// Normal Offset Amount factor.
        /// Binding point for magical constant in the code.
        /// Magical constant need to be changed to achieve visually satisfying result.
        /// </summary>
        float normalOffsetAmountFactor = 0.2f;

        /// <summary>
        /// How big will be small sub generation segments compared to segments, that was used to build them
        /// </summary>
        float subGenerationsMagnitude = 0.7f;
        #endregion


        internal LightningStrikeWithChildren(int generationsComplexity, int subgGenerationCount, float subGenerationsMagnitude, float normalOffsetAmountFactor)
        {
            maxComplexityLevel = generationsComplexity;
            this.subGenerationsMagnitude = subGenerationsMagnitude;
            this.subGenerationCount = subgGenerationCount;
            this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            RebuildSegments();
        }









        protected override int StartOfLastGenerationIndex
        {
            // Relies on complexityLevelSegmentsCount holding the full size of the last level,
            // including branch segments.
            get { return this.segments.Length - this.complexityLevelSegmentsCount[this.complexityLevelSegmentsCount.Length - 1]; }
        }

        internal override int GenerationComplexity { get { return maxComplexityLevel; } }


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
            //create lightningStrike, determining perpendicular vector between to points and direction of strike
            Utils.MathUtils.GetRightVector(ref from, ref to, ref lookAt);

            CreateStrike(ref from, ref to, ref lookAt, normalOffsetAmountFactor, smallBoltsOffsetValue);
        }

        //основной код создания молнии
        void CreateStrike(ref Vector3 from, ref Vector3 to, ref Vector3 right, float normalOffsetAmountFactor = -1, float subGenerationMagnitude = -1)
        {
            //если параметры переданы и они выше нуля, то переменные обновятся
            if (normalOffsetAmountFactor > 0) this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            // Only positive values replace the stored settings.
            if (subGenerationMagnitude > 0) this.subGenerationsMagnitude = subGenerationMagnitude;
            //после проверки параметров рекалькулируются сегменты и может быть создана молния
            RecalculateSegments(ref from, ref to, ref right);

        }



        void RebuildSegments()
        {
            complexityLevelSegmentsCount = new int[maxComplexityLevel + 1];//если макс сложность 3 то тут массив из уровня сложности +1

            for (int i = 0; i < complexityLevelSegmentsCount.Length; ++i)
            {
                complexityLevelSegmentsCount[i] = 0;
            }

            // The recursion both returns the total and fills the per-level counts, so the counts
            // must be zeroed beforehand.
            int segmentCount = CountGenerationSegments(0, 0);
            //segmentCount считается в рекурсивном методе CountGenerationSegments

            segments = new LightningSegment[segmentCount];//молния это набор сегментов с кординатами и сложностью

            for (int i = 0; i < segments.Length; ++i)//заполняем нулями это место
            {
                segments[i] = new LightningSegment(Vector3.zero, Vector3.zero, 0);
            }







        }


        int CountGenerationSegments(int generation, int startComplexity)
        {






            int segmentCount = 0;
            for (int complexity = startComplexity; complexity <= maxComplexityLevel; ++complexity)
            {


                // A bolt born at level g holds 2^(c−g) segments at level c.
                int currentLevelSegmentsCount = (int)Mathf.Pow(2, complexity - generation);
                complexityLevelSegmentsCount[complexity] += currentLevelSegmentsCount;

                segmentCount += currentLevelSegmentsCount;


                // Branches appear only at levels up to subGenerationCount and only from bolts
                // shallower than it. This must match RecalculateSegments.
                bool generationHasSub = complexity <= subGenerationCount;
                bool currentGenerationSub = generation < subGenerationCount;

                if (generationHasSub)
                {
                    if (currentGenerationSub)
                    {
                        // One branch for every second segment, so each parent segment makes one
                        // branch per split, matching the loop in RecalculateSegments.
                        int countDividedBy2 = currentLevelSegmentsCount / 2;
                        for (int i = 0; i < countDividedBy2; ++i)
                        {
                            segmentCount += CountGenerationSegments(complexity, complexity);
                        }
                    }
                }
            }
            return segmentCount;
        }


        void RecalculateSegments(ref Vector3 from, ref Vector3 to, ref Vector3 rightOffsetVector)
        {
            int segmentIndex = 0;
            int complexityLevelSegmentsCount = 1;

            segments[segmentIndex].Reset(ref from, ref to, 0, LightningSegment.SegmentType.Full);
            float normalOffsetValue = Utils.MathUtils.Distance(ref from, ref to) * normalOffsetAmountFactor;



            for (int generation = 1; generation <= maxComplexityLevel; ++generation)//работаем по уровню сложности
            {
                int childrenIndex = segmentIndex + complexityLevelSegmentsCount;
                int childIndex = 0;

                for (int i = 0; i < complexityLevelSegmentsCount; ++i)
                {
                    int segmentIndex_i = segmentIndex + i;
                    LightningSegment currentSegment = segments[segmentIndex_i];




                    // Both halves go in the next two slots. A branch, if any, goes right after
                    // them, so children stay grouped by parent.
                    currentSegment.DivideSegment(ref segments[childrenIndex + childIndex],
                        ref segments[childrenIndex + childIndex + 1], ref rightOffsetVector, Utils.MathUtils.RandomizeOffset(normalOffsetValue));




                    // The same two conditions as in CountGenerationSegments. If they differ, the
                    // array size and the indices here disagree.
                    bool generationHasSub = generation <= subGenerationCount;
                    bool currentGenerationSub = currentSegment.generation < subGenerationCount;



                    if (generationHasSub)
                    {
                        if (currentGenerationSub)
                        {
                            // The branch starts at the new joint, which is the first half's end.
                            currentSegment.CreateChildSegment(ref segments[childrenIndex + childIndex + 2], ref segments[childrenIndex + childIndex].end,
                                ref rightOffsetVector, subGenerationsMagnitude, Lightning.Utils.MathUtils.RandomizeOffset(normalOffsetValue));
                            childIndex++;
                        }
                    }

                    childIndex += 2;

                }
                segmentIndex = childrenIndex;

                // Level size is taken from the precomputed table, because with branches it no
                // longer simply doubles.
                complexityLevelSegmentsCount = this.complexityLevelSegmentsCount[generation];

                normalOffsetValue *= 0.5f;//тут вычисления как уменьшить расстояние


            }




        }
    }

}
