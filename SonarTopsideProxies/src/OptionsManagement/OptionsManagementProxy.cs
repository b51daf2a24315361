/*
 * Client proxy for the options management service. It passes the option-state query and the
 * product properties through to Service. Each of those catches any exception, logs it and returns
 * a fallback value, so a failed call never reaches the caller as an exception. Shutdown behaves
 * differently: it logs and marks the service faulted, then rethrows. ConnectToServer builds a
 * fresh callback and passes it to Initialize together with the base address.
 */
using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.OptionsManagement;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.OptionsManagement
{
    [ServiceProxyBehavior]
    public class OptionsManagementProxy : IntranetProxyBase<IOptionsManagementService>,
                                                   IOptionsManager2, IOptionsManager
    {
        /// <summary>
        /// Replaced by a new instance on each ConnectToServer call.
        /// </summary>
        private IOptionProviderServiceCallback _callback;

        #region IManaged
        
        public override void Shutdown()
        {
            try
            {
                // On failure the service is marked faulted and the message logged first, and then
                // the bare throw rethrows the original exception with its stack trace.
                Terminate();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("Shutdown failed: " + ex.Message);
                throw;
            }
        }

        public override void ConnectToServer(string baseAddress)
        {
            _callback = new OptionsManagementProxyServiceCallback();
            Initialize(_callback, baseAddress);
        }
        
        #endregion
        
        #region IOptionsManagement
        
        public void RequestWbtConfiguration(string wbtSerialNoDecimal, out IWbtConfiguration wbtConfiguration)
        {
            throw new NotImplementedException();
        }

        public void RequestWbtConfiguration(int wbtSerialNo, out IWbtConfiguration wbtConfiguration)
        {
            throw new NotImplementedException();
        }

        public void GetLicencedWbtFrequencyRange(out double freqMinkHz, out double freqMaxkHz)
        {
            throw new NotImplementedException();
        }

        public int AddLicenseString(string licenseString, bool logWarnings)
        {
            throw new NotImplementedException();
        }

        public void RegisterOptionProvider(IOptionProvider providerID)
        {
            throw new NotImplementedException();
        }

        public bool DemoInstallation
        {
            get { throw new NotImplementedException(); }
        }

        public void UnRegisterOptionProvider(IOptionProvider providerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A failed call is logged and reported as false.
        /// </summary>
        public bool RequestOptionState(string optionId)
        {
            try
            {
                return Service.RequestOptionState(optionId);
            }
            catch (Exception ex)
            {
                LogMessage("Exception in RequestOptionState: " + ex.Message);
            }

            return false;
        }

        public void EnableOption(string optionID, bool enable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// On failure the exception is logged and an empty string is returned instead of throwing;
        /// ProductGroupId and MarketSegment follow the same pattern.
        /// </summary>
        public string ProductName
        {
            get
            {
                try
                {
                    return Service.ProductName;
                }
                catch (Exception ex)
                {
                    LogMessage("Exception in ProductName: " + ex.Message);
                }
                return "";
            }
        }

        public string ProductGroupId
        {
            get
            {
                try
                {
                    return Service.ProductGroupId;
                }
                catch (Exception ex)
                {
                    LogMessage("Exception in ProductGroupId: " + ex.Message);
                }
                return "";
            }
        }

        public string MarketSegment
        {
            get
            {
                try
                {
                    return Service.MarketSegment;
                }
                catch (Exception ex)
                {
                    LogMessage("Exception in MarketSegment: " + ex.Message);
                }
                return "";
            }
        }

        public void EnableOptionEx(string optionId, bool enable, bool notifyProviders)
        {
            throw new NotImplementedException();
        }

        public bool AddLicenseString(string licenseString)
        {
            throw new NotImplementedException();
        }

        public bool DeleteLicenseString(string licenseString)
        {
            throw new NotImplementedException();
        }

        public bool RequestWbtOptionState(int wbtSerialNo, string optionID)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Receives this proxy's service callbacks. VerifyOptionState only writes a log line and
    /// changes no state.
    /// </summary>
    internal class OptionsManagementProxyServiceCallback : ServiceCallbackBase, IOptionProviderServiceCallback
    {
        public void VerifyOptionState()
        {
            LogMessage("VerifyOptionState is not implemented in OptionsManagementProxt...");
        }
    }
}
