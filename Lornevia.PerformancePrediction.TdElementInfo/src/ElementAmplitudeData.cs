namespace Lornevia.PerformancePrediction.TdElementInfo
{
    public class ElementAmplitudeData
    {
        // do not expect to see more data in a datagram than this
        public const int MaxNumberOfElements = 800;
        // do not expect to see more data in a datagram than this
        public const int MaxNumberOfSamples = 1200;

        /// <summary>
        /// All three are -1 after Reset and mean no datagram data is held yet.
        /// </summary>
        public int FirstElementSample;
        public int DecimationFactor;
        public int NoOfSamples;

        // private attribute for NumberOfElements
        private int numberOfElements = MaxNumberOfElements;

        /// <summary>
        /// Number of elements in Y direction of 2D element info depends on the number of X-devices
        /// </summary>
        public int NumberOfElements
        {
            get
            {
                return numberOfElements;
            }
            set
            {
                // Capped at MaxNumberOfElements because f is always allocated with that many rows.
                if (value > MaxNumberOfElements)
                {
                    numberOfElements = MaxNumberOfElements;
                }
                else
                {
                    numberOfElements = value;
                }
            }
        }

        // when was the data area last updated?
        public System.DateTime dtLast;
        // number of elements received but not yet presented
        public int ElementsReceived;
        // element amplitude data
        public float[,] f;

        public ElementAmplitudeData()
        {
            f = new float[MaxNumberOfElements, MaxNumberOfSamples];
            Reset();
        }

        /// <summary>
        /// Copies the header fields and the whole sample array. ElementsReceived, dtLast and
        /// NumberOfElements keep their defaults.
        /// </summary>
        public ElementAmplitudeData(ElementAmplitudeData a)
        {
            FirstElementSample = a.FirstElementSample;
            DecimationFactor = a.DecimationFactor;
            NoOfSamples = a.NoOfSamples;
            f = (float[,])a.f.Clone();
        }

        /// <summary>
        /// NoOfSamples of -1 marks a reset instance, so repeated calls skip clearing the large
        /// array. Only the first NumberOfElements rows are cleared.
        /// </summary>
        public void Reset()
        {
            if (NoOfSamples == -1)
            {
                // allready reset
                return;
            }
            ElementsReceived = 0;
            FirstElementSample = -1;
            DecimationFactor = -1;
            NoOfSamples = -1;

            for (int i = 0; i < NumberOfElements; i++)
            {
                for (int j = 0; j < MaxNumberOfSamples; j++)
                {
                    f[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Clears rows from start up to but not including stop, limited to NumberOfElements. The
        /// header fields are left unchanged.
        /// </summary>
        public void ResetEx(int start, int stop)
        {
            for (int i = start; i < NumberOfElements && i < stop; i++)
            {
                for (int j = 0; j < MaxNumberOfSamples; j++)
                {
                    f[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Copies only the first a.NoOfSamples columns of each row. Columns beyond that keep their
        /// old values, and a NoOfSamples of -1 copies no samples.
        /// </summary>
        public void Set(ElementAmplitudeData a)
        {
            FirstElementSample = a.FirstElementSample;
            DecimationFactor = a.DecimationFactor;
            NoOfSamples = a.NoOfSamples;
            for (int i = 0; i < NumberOfElements; i++)
            {
                for (int j = 0; j < a.NoOfSamples; j++)
                {
                    f[i, j] = a.f[i, j];
                }
            }
        }
    }
}
