/*
 * Buffers two float components per sample for each of 800 elements, up to 600 sample indices each,
 * together with the header values of a received block. Reset clears the header fields to -1 and
 * zeroes the array, and NoOfSamples = -1 marks a buffer that is already cleared. Set copies
 * another buffer's header and only its filled samples into this one.
 */
namespace Lornevia.PerformancePrediction.TdElementInfo
{
    public class ElementComplexData
    {
        public const int NumberOfElements = 800;
        public const int MaxNumberOfSamples = 600;

        public int FirstElementSample;
        public int DecimationFactor;
        public int NoOfSamples;

        // when was the data area last updated?
        public System.DateTime dtLast;
        // number of elements received but not yet presented
        public int ElementsReceived;
        // element complex data
        public float[,,] f;

        public ElementComplexData()
        {
            // The array is created at full size, and the first Reset runs completely because
            // NoOfSamples still starts at 0.
            f = new float[NumberOfElements, 2, MaxNumberOfSamples];
            Reset();
        }

        public ElementComplexData(ElementComplexData a)
        {
            FirstElementSample = a.FirstElementSample;
            DecimationFactor = a.DecimationFactor;
            NoOfSamples = a.NoOfSamples;
            // Only the header fields are copied, and the array is cloned; ElementsReceived and
            // dtLast keep their default values.
            f = (float[,,])a.f.Clone();
        }

        public void Reset()
        {
            // Skips the triple loop when the buffer is already cleared.
            if (NoOfSamples==-1)
            {
                // allready reset
                return;
            }
            ElementsReceived = 0;
            FirstElementSample = -1;
            DecimationFactor = -1;
            NoOfSamples = -1;
            for (int i=0; i<NumberOfElements; i++)
            {
                for (int j=0; j<2; j++)
                {
                    for (int k=0; k<MaxNumberOfSamples; k++)
                    {
                        f[i, j, k] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a.NoOfSamples samples per element; a value of -1 copies none, and a value above
        /// 600 makes the index go past the array.
        /// </summary>
        public void Set(ElementComplexData a)
        {
            FirstElementSample = a.FirstElementSample;
            DecimationFactor = a.DecimationFactor;
            NoOfSamples = a.NoOfSamples;
            for (int i = 0; i < NumberOfElements; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < a.NoOfSamples; k++)
                    {
                        f[i, j, k] = a.f[i, j, k];
                    }
                }
            }
        }
    }
}
