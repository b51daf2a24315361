/*
 * Holds a fixed-length array of single-precision complex values in unmanaged COM task memory,
 * zero-filled at construction. Managed code reads and writes it through indexed accessors, and
 * native routines use it through a raw pointer. Dispose and the finalizer both release the block
 * through UnsafeCleanup, which nulls the pointer so that a later release does nothing. The
 * accessors skip the write or return 0 for indexes at or beyond the length.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers
{
    public class Ipp32fcVector : IDisposable
    {
        private int _numElements;
        unsafe private Ipp32fc* _elements;

        public unsafe Ipp32fcVector(int numElements)
        {
            _numElements = numElements;

            uint alloc_bytes;
            // The shift by 3 allows for an element size of up to 8 bytes. A negative count becomes
            // a huge uint and also takes the else branch.
            if ((uint)numElements <= (uint.MaxValue >> 3))   // Check for sizeOf(Ipp32fc) overflow.
                alloc_bytes = (uint)numElements * (uint)sizeof(Ipp32fc);
            else
                alloc_bytes = uint.MaxValue;   // Force an exception.

            // The checked cast throws OverflowException for any byte count above int.MaxValue, so
            // a forced uint.MaxValue fails before any memory is allocated.
            _elements = (Ipp32fc*)Marshal.AllocCoTaskMem(checked((int)alloc_bytes));

            // AllocCoTaskMem does not clear the block, so each element is zeroed here.
            for (int j = 0; j < _numElements; j++)
            {
                _elements[j].re = 0;
                _elements[j].im = 0;
            }

        }

        ~Ipp32fcVector()
        {
            Dispose(false);
        }

        private void Cleanup()
        {
            UnsafeCleanup();
        }

        unsafe private void UnsafeCleanup()
        {
            if (_elements != null)
            {
                Marshal.FreeCoTaskMem((IntPtr)_elements);
                _elements = null;
            }
        }

        public unsafe bool SetValue(int index, float re, float im)
        {
            if (index < _numElements)
            {
                _elements[index].re = re;
                _elements[index].im = im;
            }
            // Returns true whether or not the index was inside the vector.
            return true;
        }

        /// <summary>
        /// The vector still owns this memory, and the pointer is invalid once the vector is
        /// disposed.
        /// </summary>
        public unsafe Ipp32fc* ElementsPtr()
        { 
            return _elements;
        }

        public unsafe float AbsValue(int index)
        {
            Ipp32fc value;
            float pabs = 0.0f;
            if (index < _numElements)
            {
                value = _elements[index];
                // The magnitude is computed in double and then narrowed to float. For example, (3,
                // 4) gives 5.
                pabs = (float)Math.Sqrt(((double)value.re * value.re + (double)value.im * value.im));
            }
            return pabs;
        }

        public int Length()
        {
            return _numElements;
        }

        public unsafe float GetRe(int index)
        {
            float re = 0.0f;
            if (index < _numElements)
            {
                // A local copy of the pointer is checked for null, so a disposed vector reads as
                // 0.
                var elements = _elements;
                if (elements != null)
                    re = elements[index].re;
            }
            return re;
        }

        public unsafe float GetIm(int index)
        {
            float im = 0.0f;
            if (index < _numElements)
            {
                var elements = _elements;
                if (elements != null)
                    im = elements[index].im;
            }
            return im;
        }

        #region IDisposable Members
        // see http://msdn.microsoft.com/library/en-us/cpguidnf/html/cpconImplementingDispose.asp
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool bDisposing)
        {
            // The memory is unmanaged, so it is freed on both the dispose and the finalizer paths.
            UnsafeCleanup();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
