/*
 * Defines a base for sounder outputs whose settings all live in one BaseOutputConfiguration
 * object, which every protected property reads and writes. Any change to destination, port, type
 * name or channel should be followed by GenerateOutputName, which builds the display name from
 * those values. CopyConfiguration, LoadState and SaveState move settings into and out of that
 * object, and LoadState and CopyConfiguration regenerate the name themselves. CheckSettings
 * decides whether a configuration is complete enough to use, and the subscription hooks are
 * virtual points for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Reflection;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.LanguageManagement.LanguageTexts;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses
{
    public class BaseOutput : IBaseOutput, IPersistState
    {
        /// <summary>
        /// Passed to BaseCollector.ShowDebugMessage by both subscription hooks, together with the
        /// runtime type name and the method name.
        /// </summary>
        public int Debug = 0;

        public BaseOutput()
        {
            // The configuration object must exist first, because every property assigned below
            // forwards into it.
            BaseOutputConfiguration = new BaseOutputConfiguration();
            PortName = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.None;
            OriginalPortName = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.None;
            SelectedChannel = string.Empty;
            SpecificOutputConfiguration = new SpecificOutputConfigurationBase ();
            UseChannelInName = true;
            // Runs last, so the name reflects the defaults just set, including UseChannelInName
            // being true.
            GenerateOutputName();
        }

        /// <summary>
        /// Builds the name from type, channel and destination. With OutputTypeName "T",
        /// ChannelShortName "A" and PortName "P", a Port destination gives "T A To P", and with
        /// UseChannelInName false it gives "T To P".
        /// </summary>
        public void GenerateOutputName()
        {
            string sChannel = " " + ChannelShortName;
            // An empty or null ChannelShortName leaves only the leading space, so it is dropped to
            // avoid a double space before "To".
            if (sChannel == " ")
            {
                sChannel = "";
            }
            string sTo = sChannel + " To ";
            string sTemp = "";
            if (!UseChannelInName)
                sTo = " To ";
            switch (OutputDestination)
            {
                case EnumOutputDestination.Port:
                    sTemp = OutputTypeName + sTo + PortName;
                    break;

                case EnumOutputDestination.File:
                    // Concatenating the enum puts its member name here, so a File destination
                    // yields "T A To File".
                    sTemp = OutputTypeName + sTo + OutputDestination;
                    break;
            }
            // Any destination other than Port or File leaves sTemp empty, so OutputName becomes an
            // empty string.
            OutputName = sTemp;
        }

        #region Protected Properties

        /// <summary>
        /// These properties hold no state of their own. Replacing BaseOutputConfiguration through
        /// its public setter changes what all of them return.
        /// </summary>
        protected SpecificOutputConfigurationBase SpecificOutputConfiguration
        {
            get
            {
                return BaseOutputConfiguration.SpecificOutputConfiguration;
            }
            set
            {
                BaseOutputConfiguration.SpecificOutputConfiguration = value;
            }
        }

        protected string PortName
        {
            get
            {
                return BaseOutputConfiguration.PortName;
            }

            set
            {
                BaseOutputConfiguration.PortName = value;
            }
        }

        protected string OriginalPortName
        {
            get
            {
                return BaseOutputConfiguration.OriginalPortName;
            }

            set
            {
                BaseOutputConfiguration.OriginalPortName = value;
            }
        }

        protected EnumOutputDestination OutputDestination
        {
            get
            {
                return BaseOutputConfiguration.OutputDestination;
            }

            set
            {
                BaseOutputConfiguration.OutputDestination=value;
            }
        }

        protected string OutputName
        {
            get
            {
                return BaseOutputConfiguration.OutputName;
            }

            set
            {
                BaseOutputConfiguration.OutputName = value;
            }
        }

        internal string OutputTypeName
        {
            get
            {
                return BaseOutputConfiguration.OutputTypeName;
            }

            set
            {
                BaseOutputConfiguration.OutputTypeName = value;
            }
        }

        protected string FileExtension
        {
            get
            {
                return BaseOutputConfiguration.FileExtension;
            }
            set
            {
                BaseOutputConfiguration.FileExtension = value;
            }
        }

        protected string SelectedChannel
        {
            get
            {
                return BaseOutputConfiguration.SelectedChannel;
            }
            set
            {
                BaseOutputConfiguration.SelectedChannel = value;
            }
        }

        protected string ChannelShortName
        {
            get
            {
                return BaseOutputConfiguration.ChannelShortName;
            }
            set
            {
                BaseOutputConfiguration.ChannelShortName = value;
            }
        }

        protected List<string> SelectedChannels
        {
            get
            {
                return BaseOutputConfiguration.SelectedChannels;
            }
            set
            {
                BaseOutputConfiguration.SelectedChannels = value;
            }
        }

        protected bool UseChannelInName
        {
            get
            {
                return BaseOutputConfiguration.UseChannelInName;
            }

            set
            {
                BaseOutputConfiguration.UseChannelInName = value;
            }
        }
        #endregion
        /// <summary>
        /// Must be non-null whenever a property is used, since every accessor dereferences it.
        /// </summary>
        public BaseOutputConfiguration BaseOutputConfiguration { get; set; }
        public IOutput Output { get; set; }

        /// <summary>
        /// The base version only emits a debug message. Subclasses override it to add their own
        /// behaviour.
        /// </summary>
        public virtual void OpenSubscriptions()
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        public virtual void CloseSubscriptions()
        {
            
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Only ConfigurationTypeId is taken from the source's specific configuration, and
        /// UseChannelInName is not copied. The name is regenerated from the copied values rather
        /// than taken from the source.
        /// </summary>
        public virtual void CopyConfiguration(BaseOutputConfiguration srcBase)
        {
            //Specific
            SpecificOutputConfiguration.ConfigurationTypeId = srcBase.SpecificOutputConfiguration.ConfigurationTypeId;

            //Base
            PortName = srcBase.PortName;
            OriginalPortName = srcBase.OriginalPortName;
            OutputDestination = srcBase.OutputDestination;
            OutputTypeName = srcBase.OutputTypeName;
            FileExtension = srcBase.FileExtension;

            SelectedChannel = srcBase.SelectedChannel;
            ChannelShortName = srcBase.ChannelShortName;
            // Assigns the source's list reference, so both configurations share one list
            // afterwards.
            SelectedChannels = srcBase.SelectedChannels;
            GenerateOutputName();
        }

        /// <summary>
        /// Virtual function which check the settings of output window
        /// Will return false if configuration is not complete
        /// Example: Output to port and port is NONE
        /// </summary>
        public virtual bool CheckSettings(BaseOutputConfiguration configuration)
        {
            // Only the configuration argument is checked, not this instance's own settings.
            if(configuration.OutputDestination == EnumOutputDestination.None)
                return false;
            if(configuration.OutputDestination == EnumOutputDestination.Port)
            {
                // A port counts as unset when it is null or empty, equals the localized "none"
                // text, or equals the literal "None".
                if(string.IsNullOrEmpty(configuration.PortName)||configuration.PortName == Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.None || configuration.PortName == "None")
                    return false;
            }
           
            // File and any other non-None destination pass without further checks.
            return true;
        }

        #region Load/Save State
        public virtual void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            try
            {
                IHierarchicalParameterStg2 hierarchicalParamStg = pUnkStateContext as IHierarchicalParameterStg2;
                // A context that does not support hierarchical parameters is ignored, and the
                // current settings stay unchanged.
                if (hierarchicalParamStg == null)
                    return;

                PortName = hierarchicalParamStg.GetValue("PortName", "");
                OriginalPortName = hierarchicalParamStg.GetValue("OriginalPortName", "");
                OutputTypeName = hierarchicalParamStg.GetValue("OutputTypeName", "");
                // A missing value defaults to 0, which is then cast directly to the enum.
                OutputDestination = (EnumOutputDestination)hierarchicalParamStg.GetValue("OutputDestination", 0);
                SelectedChannel = hierarchicalParamStg.GetValue("SelectedChannel", "");
                ChannelShortName = hierarchicalParamStg.GetValue("ChannelShortName", "");
                // Called before channels are read, which works because the name does not depend on
                // SelectedChannels.
                GenerateOutputName();

                int nrOfSelectedChannels = hierarchicalParamStg.GetValue("NrOfSelectedChannels", 0);
                // With no stored count, any existing SelectedChannels list is kept rather than
                // cleared.
                if (nrOfSelectedChannels <= 0)
                    return;
                // The list is replaced before the structured-storage check, so a context lacking
                // that interface ends up with an empty list.
                SelectedChannels = new List<string>();

                IStructuredParameterStorage structuredParameterStorage = pUnkStateContext as IStructuredParameterStorage;
                if (structuredParameterStorage == null)
                    return;
                structuredParameterStorage.EnterKey("SelectedChannels");
                for (int i = 0; i < nrOfSelectedChannels; i++)
                {
                    // Keys are 1-based within the "SelectedChannels" sub-key, matching SaveState.
                    // For a count of 2, the loop reads "Channel1" and "Channel2".
                    string value = hierarchicalParamStg.GetValue("Channel" + (i + 1), "");
                    SelectedChannels.Add(value);
                }
                structuredParameterStorage.LeaveKey();
            }
            catch (Exception err)
            {
                // Values read before the failure stay applied, so a failed load can leave
                // partially updated settings.
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, err);
            }
        }

        public virtual void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            IHierarchicalParameterStg2 hierarchicalParamStg = pUnkStateContext as IHierarchicalParameterStg2;
            if (hierarchicalParamStg == null)
                return;

            try
            {
                hierarchicalParamStg.SetValue("PortName", PortName);
                hierarchicalParamStg.SetValue("OriginalPortName", OriginalPortName);
                hierarchicalParamStg.SetValue("OutputTypeName", OutputTypeName);
                hierarchicalParamStg.SetValue("OutputDestination", (int)OutputDestination);
                hierarchicalParamStg.SetValue("SelectedChannel", SelectedChannel);
                hierarchicalParamStg.SetValue("ChannelShortName", ChannelShortName);

                // The count is only written when there are channels, so loading falls back to the
                // default of 0 and skips the channel block.
                if (SelectedChannels == null)
                    return;
                if (SelectedChannels.Count <= 0)
                    return;
                hierarchicalParamStg.SetValue("NrOfSelectedChannels", SelectedChannels.Count);

                IStructuredParameterStorage structuredParameterStorage = pUnkStateContext as IStructuredParameterStorage;
                if (structuredParameterStorage == null)
                    return;

                // Channel entries go under the sub-key, and LeaveKey must follow so that later
                // writes land at the outer level.
                structuredParameterStorage.EnterKey("SelectedChannels");
                int index = 0;
                foreach (string channel in SelectedChannels)
                {
                    // The index is incremented before use, so entries are written as Channel1,
                    // Channel2 and so on, as LoadState expects.
                    index++;
                    hierarchicalParamStg.SetValue("Channel" + index, channel);
                }
                structuredParameterStorage.LeaveKey();
            }
            catch (Exception err)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, err);
            }
        }
        #endregion
    }
}
