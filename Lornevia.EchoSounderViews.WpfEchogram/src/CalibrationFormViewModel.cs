/*
 * Lets the user enter a reference and a measured target value and, on accept, shifts the stored
 * gain for the current pulse length by half their difference. AcquireServices parses ChannelId
 * from its parameters, builds the path of the dynamic configuration XML file and obtains the
 * transceiver manager, and AcceptChanges depends on all three. AcceptChanges rewrites the
 * semicolon-separated Gain attribute of the matching channel element in that file. It then hands
 * the full gain array to SaveGain, which writes it into the transceiver's hierarchical
 * configuration storage. InitializeParameters subscribes the pulse length, pulse length table
 * index and gain proxies under paths built from ChannelId.
 */
namespace Lornevia.EchoSounderViews.WpfEchogram
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Xml;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Parameter;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
    using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Utility.Logging;

    public class CalibrationFormViewModel : FormViewModel
    {
        private IFormatProvider formatProvider;
        private ITransceiverManager3 transceiverManager = null;
        /// <summary>
        /// Prefix joined with a node's EthernetAddress attribute to form the storage name that
        /// SaveGain navigates into.
        /// </summary>
        private const string TransceiverName = "SBT";
        /// <summary>
        /// Stays null when IInstallationInfo2 cannot be located, and AcceptChanges then skips the
        /// update.
        /// </summary>
        private string ConfigDynamicFileName;
        private string TransducerName;
        private int TransceiverNumber;
        /// <summary>
        /// Both targets start at -40, so the compensation (measured - reference) / 2 is zero until
        /// one of them is changed.
        /// </summary>
        private double _referenceTarget = -40;
        private double _measuredTarget = -40;
        /// <summary>
        /// Zero-based position within the Gain list; AcceptChanges treats values of 100 or more as
        /// an unknown pulse length.
        /// </summary>
        private IntParameterProxy pulseLengthTableIndex = new IntParameterProxy();
        private DoubleParameterProxy pulseLength = new DoubleParameterProxy();
        private DoubleParameterProxy gain = new DoubleParameterProxy();
        public CalibrationFormViewModel() : base()
        {
            HelpId = "Calibration";
            // Invariant culture keeps gain values parsed and written with '.' as the decimal
            // separator, whatever the user's locale.
            formatProvider = CultureInfo.InvariantCulture;
            ApplyButtonVisibility = Visibility.Collapsed;
        }

		#region Service initialization
		protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            try
            {
                // Only the second element is used, as the channel id; a shorter array leaves
                // ChannelId unchanged.
                if ((parameters != null) && (parameters.Length > 1))
                {
                    ChannelId = (string)parameters[1];
                }
                // Transducer name and transceiver number from the channel id
                if (ChannelId != null)
                {
                    // Expects at least four space-separated tokens: token 3 is the transducer name
                    // and token 1 starts with the transceiver number before a '-'. For example, "a
                    // 2-b c d" gives TransducerName "d" and TransceiverNumber 2. Fewer tokens or a
                    // non-numeric prefix throw, and the exception is logged below.
                    string[] TransceiverPart = ChannelId.Split(new char[] { ' ' });
                    TransducerName = TransceiverPart[3];
                    string[] tmp_split = TransceiverPart[1].Split(new char[] { '-' });
                    TransceiverNumber = Convert.ToInt32(tmp_split[0]);
                }

                // Locate the configuration file
                var serviceLocator = new ServiceLocator(serviceProvider);
                // The 'as' cast yields null if the service is missing or of another type, leaving
                // ConfigDynamicFileName null.
                var installationInfo = serviceLocator.LocateService(typeof(IInstallationInfo2)) as IInstallationInfo2;
                if (installationInfo != null)
                {
                    ConfigDynamicFileName = installationInfo.ApplicationDataRootCatalog + @"\ConfigSettings\EK15_config_dynamic.xml";
                }

                // Locate the transceiver manager
                transceiverManager = serviceProvider.GetService(typeof(ITransceiverManager)) as ITransceiverManager3;
                
            }
            catch (Exception e)
            {
                // Failures are only logged; base.AcquireServices still runs afterwards.
                MsgLog.LogExMessage("Acquire Services failed", e, MessageType.Error, true);
            }
            base.AcquireServices(serviceProvider, parameters);
        }

        #endregion

        #region Main control
        /// <summary>
        /// Walks InstalledTransceivers to the node whose IPAddress occurs in ChannelId, then to the
        /// child channel element whose decoded name equals ChannelId. It adjusts one gain entry
        /// there, saves the file and pushes the gains to the transceiver.
        /// </summary>
        protected override bool AcceptChanges()
        {
            try
            {
                // Apply stays disabled until ReferenceTarget or MeasuredTarget is set again.
                ApplyIsEnabled = false;
                double ptl = pulseLength.GetValue();
                if (ConfigDynamicFileName != null && pulseLengthTableIndex.GetValue() < 100)
                {
                    XmlDocument configDoc = new XmlDocument();
                    configDoc.Load(ConfigDynamicFileName);
                    XmlNode TransceiversNode = configDoc.SelectSingleNode(@"ApplicationConfiguration/TransceiverMgr/InstalledTransceivers");
                    if (TransceiversNode != null)
                    {
                        XmlNodeList transceiversNodeOptions = TransceiversNode.ChildNodes;
                        if (transceiversNodeOptions.Count > 0)
                        {
                            foreach (XmlNode transceiverNode in transceiversNodeOptions)
                            {
                                if (transceiverNode != null)
                                {
                                    // GetNamedItem returns null for a missing attribute, so a
                                    // transceiver node without IPAddress or EthernetAddress throws
                                    // and is logged by the outer catch.
                                    string IpAdress = transceiverNode.Attributes.GetNamedItem("IPAddress").InnerText;
                                    string transceiverName = TransceiverName + " " + transceiverNode.Attributes.GetNamedItem("EthernetAddress").InnerText;
                                    // Substring match: the channel id text must contain the
                                    // transceiver's IP address.
                                    if (ChannelId.Contains(IpAdress))
                                    {

                                        XmlNode ChannelNode = transceiverNode.SelectSingleNode(@"Channels");
                                        if (ChannelNode != null)
                                        {
                                            XmlNodeList channelNodeOptions = ChannelNode.ChildNodes;
                                            if (channelNodeOptions.Count > 0)
                                            {
                                                string NewGain = null;
                                                foreach (XmlNode channelNode in channelNodeOptions)
                                                {
                                                    if (channelNode != null)
                                                    {
                                                        string channelE = channelNode.Name;
                                                        // Element names cannot contain spaces, so spaces in
                                                        // channel ids appear as "__nbsp--" in the XML and
                                                        // are restored before comparing.
                                                        string channelX = channelE.Replace("__nbsp--", " ");
                                                        if (channelX == ChannelId)
                                                        {
                                                            // A Gain attribute with more than five entries
                                                            // overflows this array and throws, which the outer
                                                            // catch logs.
                                                            double[] updatedGain = new double[5]; // Maximum 5 pulselength
                                                            var OldGain = channelNode.Attributes.GetNamedItem("Gain");
                                                            string[] oldGain = OldGain.InnerText.Split(new char[] { ';' });
                                                            // Example: measured -38 and reference -40 give (-38
                                                            // - -40) / 2 = +1.
                                                            double MismatchCompensation = (MeasuredTarget - ReferenceTarget) / 2;
                                                            int ptlidx = 0;
                                                            foreach ( string g in oldGain)
                                                            {
                                                                // Post-increment compares the zero-based position
                                                                // before advancing, so ptlidx - 1 is the slot of g.
                                                                // With "20;21;22" and index 1, the second entry
                                                                // becomes 22, giving "20;22;22".
                                                                if (ptlidx++ == pulseLengthTableIndex.GetValue())
                                                                {
                                                                    updatedGain[ptlidx - 1] = Convert.ToDouble(g, formatProvider) + MismatchCompensation;
                                                                    NewGain += Convert.ToString(Convert.ToDouble(g, formatProvider) + MismatchCompensation, formatProvider);
                                                                }
                                                                else
                                                                {
                                                                    NewGain += g;
                                                                    updatedGain[ptlidx - 1] = Convert.ToDouble(g, formatProvider);
                                                                }
                                                                // Separators go between entries only, never after
                                                                // the last.
                                                                if ( ptlidx != oldGain.Length)
                                                                {
                                                                    NewGain += ";";
                                                                }
                                                            }
                                                            if (NewGain == null)
                                                            {
                                                                break;
                                                            }
                                                            // The file is saved before SaveGain runs, so it
                                                            // keeps the new gain even when the storage update
                                                            // fails.
                                                            OldGain.InnerText = NewGain;
                                                            configDoc.Save(ConfigDynamicFileName);

                                                            // Save the configuration.
                                                            if (SaveGain(transceiverName, ChannelId, updatedGain))
                                                            {
                                                                // A matching channel ends the channel search whether
                                                                // or not SaveGain succeeded.
                                                                break;
                                                            }
                                                            MsgLog.LogWarningMessage("Calibration value NOT updated");
                                                            break;
                                                        }
                                                    }
                                                }
                                                // NewGain stays null when no channel element matched
                                                // ChannelId.
                                                if (NewGain == null)
                                                {
                                                    MsgLog.LogWarningMessage("Calibration value NOT updated");
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                    else
                    { 
                        // Reached when the InstalledTransceivers element is absent from the file.
                        MsgLog.LogWarningMessage("Could not find matching installed transceiver");
                    }

                }
                else
                {
                    // Also reached when the configuration file path was never set.
                    MsgLog.LogWarningMessage("Pulse length unknown until pinging starts");
                }
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Could not update calibration result", e, MessageType.Error, true);
            }

            // The base accept runs whatever the outcome of the update above.
            return base.AcceptChanges();
        }
        /// <summary>
        /// Set in AcquireServices; used for XML matching, storage navigation and the parameter
        /// paths.
        /// </summary>
        public  string ChannelId { get; set; }

        public double ReferenceTarget
        {
            get
            {
                return _referenceTarget;
            }
            set
            {
                _referenceTarget = value;
                // Any edit re-enables Apply so the new pair can be accepted.
                ApplyIsEnabled = true;
                Notify("ReferenceTarget");
            }
        }

        public double MeasuredTarget
        {
            get
            {
                return _measuredTarget;
            }
            set
            {
                _measuredTarget = value;
                ApplyIsEnabled = true;
                Notify("MeasuredTarget");
            }
        }

		#endregion

		#region Transceiver parameter handling
		/// <summary>
		/// Descends the configuration storage through transceiverName, "Channels" and channelId,
		/// then sets the gain array. Returns true only when every navigation step succeeds. Returns
		/// false if the manager is not an IParameterProviderDN or an exception occurs; a returned
		/// object that is not IHierarchicalParameterStg3 makes the navigation throw and is caught
		/// here.
		/// </summary>
		private bool SaveGain(string transceiverName, string channelId, double[] Gain)
        {
            try
            {
                IParameterProviderDN parameterProviderDn = transceiverManager as IParameterProviderDN;
                if (parameterProviderDn != null)
                {
                    int resultCode;
                    object hiParameters;

                    parameterProviderDn.GetParameter_r("ConfigurationStorage", out hiParameters, out resultCode);
                    var transceiverStorage = hiParameters as IHierarchicalParameterStg3;
                    if (transceiverStorage.NavigateDown(transceiverName))
                    {
                        if (transceiverStorage.NavigateDown("Channels"))
                        {
                            if (transceiverStorage.NavigateDown(channelId))
                            {
                                transceiverStorage.SetValue(EKText.GainString, Gain);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged at Debug level; the caller logs its own warning on the false result.
                MsgLog.LogExMessage("Exception in SaveConfiguration", e, MessageType.Debug, true);
            }
            return false;
        }
        protected override void ReleaseServices()
        {
            base.ReleaseServices();
        }
        #endregion

        #region Parameter handling
        /// <summary>
        /// Paths embed ChannelId, so it must be set before this runs. For example, the gain path is
        /// TransceiverMgrString/ChannelId/GainString.
        /// </summary>
        protected override void InitializeParameters()
        {
            string dnPtli = EKText.ProcessingMgrString + "/" + ChannelId + "/" + EKText.ChannelProcessingCommonString + "/PulseLengthTableIndex";
            string dnPL = EKText.TransceiverMgrString + "/" + ChannelId + "/" + EKText.PulseLengthString;
            string dnGain = EKText.TransceiverMgrString + "/" + ChannelId + "/" + EKText.GainString;
            ParameterSet.Add(pulseLength.Initialize(dnPL));
            ParameterSet.Add(pulseLengthTableIndex.Initialize(dnPtli));
            ParameterSet.Add(gain.Initialize(dnGain));
            // Subscription comes after all three proxies are added to the set.
            ParameterSet.Subscribe(ServerApplicationPrefix);
        }
        #endregion
    }
}
