using UnityEngine;

namespace Lightning.Strike
{
    /// <summary>
    /// Obsolete. A pure binary subdivision with no branches.
    /// </summary>
    [System.Obsolete("Устаревшее, теперь надо использовать LightningStrikeWithChildren")]

    //отвечает за линию

    class LightningStrikeNoChildren : BaseStrike
    {
        /// <summary>
        /// Number of segments at each level: 1, 2, 4, … up to 2^complexityLevel.
        /// </summary>
        int[] complexityLevelSegmentsCount;
        //уровнь сегментов ветки
        int complexityLevel = 3;
        //магическое число, задающее боковое смещение точек излома
        float normalOffsetAmountFactor = 0.2f;




        internal LightningStrikeNoChildren(int generationsComplexity, float normalOffsetAmountFactor)
        {
            complexityLevel = generationsComplexity;
            this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            RebuildSegments();
        }



        protected override int StartOfLastGenerationIndex
        {
            // The last level starts at the total minus the size of that level.
            get { return segments.Length - complexityLevelSegmentsCount[complexityLevelSegmentsCount.Length - 1]; }
        }

        internal override int GenerationComplexity { get { return complexityLevel; } }


        /// <summary>
        /// Create lightning strike from point to point with predefined settings
        /// </summary>
        internal override void Create(ref Vector3 from, ref Vector3 to, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor);
        }


        /// <summary>
        /// Create lightning strike from point to point
        /// </summary>
        /// <param name="lookAt"></param>
        /// <param name="normalOffsetAmountFactor">Normal Offset Amount factor. Binding point for magical constant in the code. Magical constant need to be changed to achieve visually satisfying result.</param>
        /// <param name="smallBoltsOffsetValue">Not used by this strike type</param>
        internal override void Create(ref Vector3 from, ref Vector3 to, ref Vector3 lookAt, float normalOffsetAmountFactor = -1, float smallBoltsOffsetValue = -1)
        {
            Vector3 right = Vector3.right;
            Vector3 direction = (to - from).normalized;
            Vector3 up = lookAt;
            Lightning.Utils.MathUtils.Cross(ref direction, ref up, ref right);

            CreateStrike(ref from, ref to, ref right, normalOffsetAmountFactor);
        }

        //происходит само создании молнии
        //если параметр передан и он > 0, заменяет сохранённое значение
        void CreateStrike(ref Vector3 from, ref Vector3 to, ref Vector3 right, float normalOffsetAmountFactor = -1)
        {
            if (normalOffsetAmountFactor > 0) this.normalOffsetAmountFactor = normalOffsetAmountFactor;
            RecalculateSegments(ref from, ref to, ref right);

        }


        void RebuildSegments()
        {
            complexityLevelSegmentsCount = new int[complexityLevel + 1];
            int segmentCount = 0;
            for (int i = 0; i <= complexityLevel; ++i)//цикл от 0 до сложности
            {
                // Example with complexity 3: 1+2+4+8 gives 15 segments in total.
                int currentLevelSegmentsCount = (int)Mathf.Pow(2, i);
                complexityLevelSegmentsCount[i] = currentLevelSegmentsCount;
                segmentCount += currentLevelSegmentsCount;
            }
            segments = new LightningSegment[segmentCount];//молния это набор сегментов с кординатами и сложностью

            for (int i = 0; i < segments.Length; ++i)//заполняем нулями это место
            {
                segments[i] = new LightningSegment(Vector3.zero, Vector3.zero, 0);
            }
        }

        void RecalculateSegments(ref Vector3 from, ref Vector3 to, ref Vector3 rightOffsetVector)
        {
            int segmentIndex = 0;
            int complexityLevelSegmentsCount = 1;

            // The trunk always sits at index 0, and each level follows the previous one.
            segments[segmentIndex].Reset(ref from, ref to, 0, LightningSegment.SegmentType.Full);


            float normalOffsetValue = Lightning.Utils.MathUtils.Distance(ref from, ref to) * normalOffsetAmountFactor;


            for (int generation = 1; generation <= complexityLevel; ++generation)//работаем по уровню сложности
            {
                int childrenIndex = segmentIndex + complexityLevelSegmentsCount;


                for (int i = 0; i < complexityLevelSegmentsCount; ++i)
                {
                    // Children of segment i are written to 2i and 2i+1 of the next level, so order
                    // is kept along the bolt.
                    segments[segmentIndex + i].DivideSegment(ref segments[childrenIndex + i * 2],
                        ref segments[childrenIndex + i * 2 + 1], ref rightOffsetVector, Lightning.Utils.MathUtils.RandomizeOffset(normalOffsetValue));
                }

                // Advances by the size of the level just processed.
                segmentIndex += this.complexityLevelSegmentsCount[generation - 1];



                complexityLevelSegmentsCount = this.complexityLevelSegmentsCount[generation];

                normalOffsetValue *= 0.5f;//тут вычисления как уменьшить расстояние



            }
        }
    }

}
