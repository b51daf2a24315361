/*
 * Write side of a sample dataset. NewPackage sets the header and SetProcessing records the
 * processing settings. Add calls store amplitude, angle and complex data per beam index and name,
 * and Update calls take a startIndex as well. CloneHeader receives an existing dataset as a bare
 * IUnknown.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// =======================================================================
    /// Summary description for ISampleDatasetControl interface.
    /// =======================================================================
    /// </summary>
    [ComVisible(true),
     Guid("370758BC-B741-46AB-89B9-4E28A2EDCF96"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISampleDatasetControl
    {
        /// <summary>
        /// The time is a UInt64, matching PackageTime on ISampleDataset.
        /// </summary>
        void NewPackage(string theName, UInt64 time, int pingNumber, int startIndex, int counter);

        void SetProcessing(int tvg, int filter);

        void AddAmplitudeData(int index, string theName, Int16[] amplitudeValues);
        void UpdateAmplitudeData(int index, string theName, int startIndex, Int16[] amplitudeValues);

        void AddAngleData(int index, string theName, Int16[] angleValues);
        void UpdateAngleData(int index, string theName, int startIndex, Int16[] angleValues);

        void AddComplexData(int index, string theName, float[] complexValues);
        void UpdateComplexData(int index, string theName, int startIndex, float[] complexValues);

        void CloneHeader([MarshalAs(UnmanagedType.IUnknown)] object oldDataset);

        #region Properties

        string PackageName { get; set; }

        /// <summary>
        /// Several header properties are write-only here, and ISampleDataset exposes their getters.
        /// </summary>
        int TotalNoOfSamplesInBeam { set; }

        double TotalRange { set; }

        int StartIndex { set; }

        UInt64 PackageTime { set; }

        #endregion
    }
}
