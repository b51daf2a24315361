using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// COM clients bind to this interface by its GUID and vtable order (IUnknown-based, no
    /// IDispatch), so members must not be reordered, inserted or removed; new members belong in a
    /// derived interface such as IOptionsManager3. The two RequestWbtConfiguration overloads differ
    /// only by argument type, and COM gives each its own slot.
    /// </summary>
    [ComVisible (true), Guid ("6DD0EB51-FFD7-419B-BB56-084C3E84A47F"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOptionsManager2 : IOptionsManager
    {
        /// <summary> Get objectreference to WbtConfiguration object, containing all certificate information
        /// regarding a given WBT </summary>
        /// <param name="wbtSerialNoDecimal"> Decimal serial number of WBT as printed on the label </param>
        /// <param name="wbtConfiguration"> Pointer to returned objectreference</param>
        void RequestWbtConfiguration(string wbtSerialNoDecimal, out IWbtConfiguration wbtConfiguration);

        /// <summary> Get objectreference to WbtConfiguration object, containing all certificate information
        /// regarding a given WBT </summary>
        /// <param name="wbtSerialNo"> WBT serial number as computed in CalculateWbtSerialNo </param>
        /// <param name="wbtConfiguration"> Pointer to returned objectreference</param>
        void RequestWbtConfiguration(int wbtSerialNo, out IWbtConfiguration wbtConfiguration);

        /// <summary> Get frequency range for all installed WBTs </summary>
        /// <param name="freqMinkHz"> Lower limit in kilo-Hertz </param>
        /// <param name="freqMaxkHz"> Higher limit in kilo-Hertz </param>
        void GetLicencedWbtFrequencyRange(out double freqMinkHz, out double freqMaxkHz);

        /// <summary> Store cert. </summary>
        /// <param name="licenseString"> Base64-encoded string </param>
        /// <param name="logWarnings"> Flag to determine if warnings should be stored to topside error log</param>
        /// <returns> 0: licence successfully registered 1: Parsing failed eg. String is not valid base64 2: Signature is not valid 3: HWID does not match hardware 4: Licence has expired </returns>
        int AddLicenseString(string licenseString, bool logWarnings);

        /// <summary> Get the state of an option in a WBT </summary>
        /// <param name="wbtSerialNo"> WBT serial number as computed in CalculateWbtSerialNo </param>
        /// <param name="optionID"> Unique ID of option as specified in "Add-on options" cert.. </param>
        /// <returns> 0: Option not enabled, any other value: Option enabled </returns>
        bool RequestWbtOptionState(int wbtSerialNo, string optionID);
    }
}
