using MathNet.Numerics.IntegralTransforms;

namespace Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers
{
    public partial class Ipps_FFT_32fc
    {
        /// <summary>
        /// Forward FFT of length 2^order, without scaling and with exp(-i...) kernel.
        /// </summary>
        private bool doFFTInPlace(Ipp32fcVector vector, int order)
        {
            return TransformInPlace(vector);
        }

        /// <summary>
        /// Forward DFT of any length, without scaling and with exp(-i...) kernel.
        /// </summary>
        private bool doDFTInPlace(Ipp32fcVector vector)
        {
            return TransformInPlace(vector);
        }

        // MathNet.Numerics takes radix 2 for powers of two and Bluestein for other lengths.
        private static bool TransformInPlace(Ipp32fcVector vector)
        {
            int length = vector.Length();
            float[] re = new float[length];
            float[] im = new float[length];
            for (int i = 0; i < length; i++)
            {
                re[i] = vector.GetRe(i);
                im[i] = vector.GetIm(i);
            }

            Fourier.Forward(re, im, FourierOptions.Matlab);

            for (int i = 0; i < length; i++)
            {
                vector.SetValue(i, re[i], im[i]);
            }
            return true;
        }
    }
}
