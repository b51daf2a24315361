// Stand-in for the native sonar core's options manager (a host). It holds no licence: every option is
// off and every licence string is refused. Product name, group and market segment come from its own
// configuration node (ProductName, ProductGroupId, MarketSegment).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Options manager without licences: no option can be enabled, no licence added.
    /// </summary>
    public class OptionsManager : CoreComponent, IOptionsManager3
    {
        /// <summary>
        /// AddLicenseString's code for a licence whose signature is not valid; this stand-in can
        /// verify none.
        /// </summary>
        private const int SignatureNotValid = 2;

        private readonly List<IOptionProvider> providers = new List<IOptionProvider>();

        public string ProductName { get; private set; }
        public string ProductGroupId { get; private set; }
        public string MarketSegment { get; private set; }

        public bool DemoInstallation
        {
            get { return false; }
        }

        public override bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            base.LoadConfiguration(stg);
            ProductName = stg.GetValue("ProductName", string.Empty);
            ProductGroupId = stg.GetValue("ProductGroupId", string.Empty);
            MarketSegment = stg.GetValue("MarketSegment", string.Empty);
            return true;
        }

        /// <summary>
        /// A new provider verifies its option state at once (and so finds its options off).
        /// </summary>
        public void RegisterOptionProvider(IOptionProvider providerID)
        {
            providers.Add(providerID);
            providerID.VerifyOptionState();
        }

        public void UnRegisterOptionProvider(IOptionProvider providerID)
        {
            providers.Remove(providerID);
        }

        public bool RequestOptionState(string optionId)
        {
            return false;
        }

        /// <summary>
        /// Without a licence the option stays off.
        /// </summary>
        public void EnableOption(string optionID, bool enable)
        {
            EnableOptionEx(optionID, enable, false);
        }

        /// <summary>
        /// The option stays off; the providers are asked to verify their state when told to.
        /// </summary>
        public void EnableOptionEx(string optionId, bool enable, bool notifyProviders)
        {
            if (!notifyProviders)
            {
                return;
            }
            foreach (IOptionProvider provider in providers.ToArray())
            {
                provider.VerifyOptionState();
            }
        }

        public bool AddLicenseString(string licenseString)
        {
            return AddLicenseString(licenseString, false) == 0;
        }

        public int AddLicenseString(string licenseString, bool logWarnings)
        {
            if (logWarnings)
            {
                MsgLog.LogWarningMessage("Licence refused: signature not valid");
            }
            return SignatureNotValid;
        }

        /// <summary>
        /// No licence is held, so none can be deleted.
        /// </summary>
        public bool DeleteLicenseString(string licenseString)
        {
            return false;
        }

        public void RequestWbtConfiguration(string wbtSerialNoDecimal, out IWbtConfiguration wbtConfiguration)
        {
            wbtConfiguration = null;
        }

        public void RequestWbtConfiguration(int wbtSerialNo, out IWbtConfiguration wbtConfiguration)
        {
            wbtConfiguration = null;
        }

        /// <summary>
        /// No transceiver is licensed: the range is empty.
        /// </summary>
        public void GetLicencedWbtFrequencyRange(out double freqMinkHz, out double freqMaxkHz)
        {
            freqMinkHz = 0;
            freqMaxkHz = 0;
        }

        public bool RequestWbtOptionState(int wbtSerialNo, string optionID)
        {
            return false;
        }

        public string OsHwid()
        {
            return Environment.MachineName;
        }

        public void StoreLicens()
        {
        }

        public string ShowLicenceInformation(string licence)
        {
            return string.Empty;
        }

        public void RemoveLicenceFromActiveList(string licenceToRemove)
        {
        }

        /// <summary>
        /// A licence that was refused never becomes active.
        /// </summary>
        public void AddLicenceToActiveList(string licenceToAdd)
        {
        }

        public void EnumLicences(out object ppIUnkEnum)
        {
            ppIUnkEnum = new ObjectEnumerator(new object[0]);
        }

        public void EnumOptions(out object ppIUnkEnum)
        {
            ppIUnkEnum = new ObjectEnumerator(new object[0]);
        }

        public int GetSerialNumber(string licence)
        {
            return 0;
        }
    }
}
