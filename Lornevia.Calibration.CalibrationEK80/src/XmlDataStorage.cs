/*
 * Builds an XML calibration report in memory and writes it to disk. GenerateCalibrationReport is
 * the entry point. On a first call, or when a rebuild is asked for, it builds a Root element
 * holding one Calibration element whose children are Description, Common, TargetReference,
 * TargetHits and CalibrationResults. In update mode it replaces only the results element of the
 * tree kept from an earlier call on the same instance, then saves the whole document. Each private
 * Generate method fills the one element it is handed and catches its own exceptions, logging them
 * and clearing the shared _result flag that the entry point returns. Arrays are written as
 * semicolon-separated text by two shared helpers, formatted under the invariant culture that is
 * set on the calling thread.
 */
using Lornevia.CommonAndInterfaces.Interfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// Class for updating and storing XML calibration report data
    /// </summary>
    public class XmlDataStorage
    {
        /// <summary>
        /// Holds the name exactly as passed to the last GenerateCalibrationReport call, before any
        /// directory is prepended. It is stored before the tree is built so that the warning logged
        /// when the results fail to generate can name the file.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// View model supplied by the owner. Only its Progress property is written, by the hit
        /// writer as each hit with a frequency response is added.
        /// </summary>
        private readonly ICalibrationFormControlViewModel _calibrationFormControlViewModel;
        /// <summary>
        /// One document kept for the lifetime of the object. Whether it already has a root decides
        /// between updating and rebuilding, so a second call works on the tree that the first call
        /// left behind.
        /// </summary>
        private readonly XmlDocument _xmlReport;

        // True if operation result is valid
        private bool _result = true;

        #region Constructors
        /// <summary>XmlDataStorage class constructor</summary>
        /// <param name="parent">Instance of parent class where properties are located, 
        /// thus allowing access to all properties from other classes also.</param>
        public XmlDataStorage(ICalibrationFormControlViewModel parent)
        {
            // Switches the calling thread to the invariant culture so that every ToString("F2")
            // style call below uses a period as decimal separator and no group separators,
            // whatever the user's locale. The change stays in effect for all other code later run
            // on that thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            _calibrationFormControlViewModel = parent;
            _xmlReport = new XmlDocument();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Function for generating calibration report
        /// </summary>
        /// <param name="directory">Target directory</param>
        /// <param name="fileName">Target file name</param>
        /// <param name="calibrationParameters">Calibration parameters</param>
        /// <param name="singleTargetList">List og single target data</param>
        /// <param name="calibrationResult">Result from calibration process</param>
        /// <param name="updateResultsOnly">True to only replace the calibration results of an existing report</param>
        /// <returns>True if operation is successful</returns>
        public bool GenerateCalibrationReport(string directory, string fileName, CalibrationParameters calibrationParameters, IEnumerable<SingleTargetData> singleTargetList, List<WBTCalibrationResult> calibrationResult, bool updateResultsOnly = false)
        {
            // Set again here because the report may be generated on a thread other than the one
            // that constructed this object, and every number written below depends on it.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            // A null hit list returns false at once; the document and any existing file are left
            // untouched.
            if (singleTargetList == null)
            {
                return false;
            }
            // Enumerates the sequence once, so the emptiness check and the hit writer see the same
            // items. An argument that already implements IList is used as it is, without copying.
            IList<SingleTargetData> targetList = singleTargetList as IList<SingleTargetData> ?? singleTargetList.ToList();

            // An empty hit list also returns false before anything is built or saved, so a report
            // always contains at least one HitData element.
            if (!targetList.Any())
            {
                return false;
            }

            // Stored before generation so the results step can include it in its warning; it is
            // the raw caller value, not the full saved path.
            _fileName = fileName;

            XmlDocument xmlDocument;
            // Null on the first call on a fresh instance, because the document starts empty. After
            // any call that reached the build step, it is the Root element created below.
            var root = _xmlReport.DocumentElement;
            // Update mode needs both the flag and a tree left by an earlier call. With the flag
            // set but no root yet, execution falls through and builds the full report instead, so
            // the first call always produces a complete document.
            if (updateResultsOnly && (root != null)) // append to document if requested and root element already exists
            {
                xmlDocument = root.OwnerDocument;

                // OwnerDocument of an element in _xmlReport is that document. The null check only
                // guards the return path.
                if (xmlDocument == null) { return false; }

                // Remove element calibration results if present
                var calibration = root.FirstChild;

                // Root's first child is taken as the Calibration element, since a full build
                // leaves exactly one Calibration element under Root. The XML declaration is a
                // document-level sibling of Root, not one of its children.
                if (calibration == null) { return false; }
                // The last child is taken as the old CalibrationResults, because a full build
                // appends that element last. Appending the replacement keeps it last, so repeated
                // updates keep finding it in the same place.
                XmlNode results = calibration.LastChild;

                if (results != null)
                {
                    calibration.RemoveChild(results);
                }

                // Create a new calibration results element and update calibration results
                var xmlCalibrationResultsElement = xmlDocument.CreateElement("CalibrationResults");
                calibration.AppendChild(xmlCalibrationResultsElement);
                // Description, Common, TargetReference and TargetHits stay exactly as the earlier
                // build wrote them; only the results element is regenerated from the new
                // arguments. The hit list passed in is validated above but not written in this
                // mode.
                GenerateCalibrationResults(xmlCalibrationResultsElement, calibrationParameters, calibrationResult);
            }
            else  // create new document
            {
                // Rebuild on an existing tree: the old Calibration element is removed first, so
                // Root keeps a single Calibration child and a later update still finds it as
                // FirstChild. The Root attributes and the declaration are kept.
                if (root != null)
                {
                    var firstChild = root.FirstChild;
                    if (firstChild != null)
                    {
                        root.RemoveChild(firstChild);
                    }
                }
                else // create new document
                {
                    // Write <?xml version="1.0" encoding="UTF-8" ?>
                    XmlDeclaration xmlDeclaration = _xmlReport.CreateXmlDeclaration("1.0", "UTF-8", null);
                    // Added only once, when the document is created; rebuilding on an existing
                    // root does not add a second declaration.
                    _xmlReport.AppendChild(xmlDeclaration);

                    // Write <Root>
                    root = _xmlReport.CreateElement("Root");
                    // Root becomes the document element. The null check on root above depends on
                    // this being set after the first full build.
                    _xmlReport.AppendChild(root);

                    // Root element Copyright and FileFormatVersiin attributes
                    root.SetAttribute("Copyright", "Copyright(c) Example Marine Systems");
                    // Both attributes are fixed strings, set only when the root is first created,
                    // and they are never rewritten by later calls.
                    root.SetAttribute("FileFormatVersion", "1.05");
                }

                // Resolves to _xmlReport both for a freshly created root and for one kept from an
                // earlier call.
                xmlDocument = root.OwnerDocument;

                if (xmlDocument == null) { return false; }

                // Calibration element
                var xmlCalibrationElement = xmlDocument.CreateElement("Calibration");
                // The children of Calibration are appended in a fixed order. Update mode relies on
                // CalibrationResults being the last of them.
                root.AppendChild(xmlCalibrationElement);

                // Add description node 
                var xmlDescriptionElement = xmlDocument.CreateElement("Description");
                xmlCalibrationElement.AppendChild(xmlDescriptionElement);
                // Assigning InnerText stores the description as text, with markup characters
                // escaped when the document is saved.
                xmlDescriptionElement.InnerText = calibrationParameters.Description;

                // Common element
                var xmlCommonElement = xmlDocument.CreateElement("Common");
                xmlCalibrationElement.AppendChild(xmlCommonElement);
                // Fills the header with the creation time, device identity, previous model
                // parameters, transceiver and detector settings and environment values.
                GenerateCommonXml(xmlCommonElement, calibrationParameters);

                // TargetReference element
                var xmlTargetReferencelement = xmlDocument.CreateElement("TargetReference");
                xmlCalibrationElement.AppendChild(xmlTargetReferencelement);
                // Left empty when the parameters carry no reference sphere values.
                GenerateTargetReferenceXml(xmlTargetReferencelement, calibrationParameters);

                // TargetHits element
                var xmlTargetHitElement = xmlDocument.CreateElement("TargetHits");
                xmlCalibrationElement.AppendChild(xmlTargetHitElement);
                // Receives the already materialised list and advances the progress value while
                // writing hits.
                GenerateTargetHitsXml(xmlTargetHitElement, targetList, calibrationParameters);

                // CalibrationResults element
                var xmlCalibrationResultsElement = xmlDocument.CreateElement("CalibrationResults");
                xmlCalibrationElement.AppendChild(xmlCalibrationResultsElement);
                // Filled last; an empty or null result list leaves this element present but
                // without children.
                GenerateCalibrationResults(xmlCalibrationResultsElement, calibrationParameters, calibrationResult);
            }

            // Exceptions from creating the directory or from saving are not caught in this method
            // and reach the caller, unlike failures inside the Generate methods.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // A name containing a backslash is used as the full path as it stands, and the
            // directory argument then only controls which folder is created. Otherwise the
            // directory is prepended: directory C:\Cal and fileName rep.xml give C:\Cal\rep.xml.
            if (!fileName.Contains(@"\"))
            {
                fileName = directory + @"\" + fileName;
            }

            // Writes the whole document, including the declaration added when the root was
            // created, and replaces any existing file at that path.
            _xmlReport.Save(fileName);

            // Only the catch blocks assign _result, and only to false. Nothing in this class sets
            // it back to true, so after one caught failure this instance returns false on every
            // later call, and a document built partly before the failure is still saved.
            return _result;
        }

        /// <summary>
        /// Function for generating Common header in graffable format
        /// </summary>
        /// <param name="commonElement">The common element</param>
        /// <param name="calibrationParameters">Calibration parameters</param>
        private void GenerateCommonXml(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            // The sub-writers below catch their own exceptions, so this handler only sees failures
            // in creating and appending the elements made directly here.
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                // Add time of file creation node
                var strTime = DateTime.Now.ToString("o");
                var xmlTimeOfCreationElement = xmlDocument.CreateElement("TimeOfFileCreation");
                xmlTimeOfCreationElement.InnerText = strTime;
                commonElement.AppendChild(xmlTimeOfCreationElement);

                // Transducer element
                var xmlTransducerElement = xmlDocument.CreateElement(EKText.TransducerString);
                commonElement.AppendChild(xmlTransducerElement);
                // Each child element is appended before it is filled, so even if a sub-writer
                // fails partway, the element stays in place with whatever it managed to write.
                GenerateCommonXmlSubTransducer(xmlTransducerElement, calibrationParameters);

                // Transceiver element
                var xmlTransceiverElement = xmlDocument.CreateElement("Transceiver");
                commonElement.AppendChild(xmlTransceiverElement);
                GenerateCommonXmlSubTransceiver(xmlTransceiverElement, calibrationParameters);

                // Application Element
                var xmlApplicationElement = xmlDocument.CreateElement("Application");
                commonElement.AppendChild(xmlApplicationElement);
                GenerateCommonXmlSubApplication(xmlApplicationElement, calibrationParameters);

                // Previously used Model Parameters
                var xmlModelElement = xmlDocument.CreateElement("PreviousModelParameters");
                commonElement.AppendChild(xmlModelElement);
                // PreviousModelParameters is always appended, but it stays empty when no nominal
                // gain array is present. This is the same condition under which the results writer
                // skips its output.
                if (calibrationParameters.NominalGainArray != null)
                {
                    GenerateCommonXmlModel(xmlModelElement, calibrationParameters);
                }

                // Transceiver setting element
                var xmlTransceiverSettingElement = xmlDocument.CreateElement("TransceiverSetting");
                commonElement.AppendChild(xmlTransceiverSettingElement);
                GenerateCommonXmlTransceiverSetting(xmlTransceiverSettingElement, calibrationParameters);

                // Single target detector setting element
                var xmlTsDecetorSettingElement = xmlDocument.CreateElement("SingleTargetDetectorSetting");
                commonElement.AppendChild(xmlTsDecetorSettingElement);
                GenerateCommonXmlTsDetector(xmlTsDecetorSettingElement, calibrationParameters);

                // Environment element
                var xmlEnvironmentElement = xmlDocument.CreateElement(EKText.EnvironmentDataString);
                commonElement.AppendChild(xmlEnvironmentElement);
                GenerateCommonXmlEnvironment(xmlEnvironmentElement, calibrationParameters);
            }
            catch (Exception e)
            {
                // Marks the report as failed while the header written so far stays in the document
                // and is still saved by the caller.
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXml: " + e);
            }
        }

        /// <summary>
        /// Writes the transducer name and serial number as two child elements of the node it is
        /// given.
        /// </summary>
        private void GenerateCommonXmlSubTransducer(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                // Clears any children and attributes first, so the element holds only the values
                // written below.
                commonElement.RemoveAll();
                var xmlTsElement = xmlDocument.CreateElement("Name");
                xmlTsElement.InnerText = calibrationParameters.TransducerName;
                commonElement.AppendChild(xmlTsElement);

                xmlTsElement = xmlDocument.CreateElement("SerialNumber");
                xmlTsElement.InnerText = calibrationParameters.TransducerSerialNo;
                commonElement.AppendChild(xmlTsElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlSubTransducer: " + e);
            }
        }

        /// <summary>
        /// Writes the channel name, transceiver type, serial number and software version.
        /// </summary>
        private void GenerateCommonXmlSubTransceiver(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                commonElement.RemoveAll();
                var xmlTsElement = xmlDocument.CreateElement("ChannelName");
                xmlTsElement.InnerText = calibrationParameters.ChannelName;
                commonElement.AppendChild(xmlTsElement);

                xmlTsElement = xmlDocument.CreateElement("Type");
                // The numeric type code is cast to enumTransceiverType and written by name. A code
                // with no named member is written as its number, which is standard enum
                // formatting.
                xmlTsElement.InnerText = ((enumTransceiverType)calibrationParameters.TransceiverType).ToString();
                commonElement.AppendChild(xmlTsElement);

                xmlTsElement = xmlDocument.CreateElement("SerialNumber");
                xmlTsElement.InnerText = calibrationParameters.TransceiverSerialNo;
                commonElement.AppendChild(xmlTsElement);

                xmlTsElement = xmlDocument.CreateElement("SoftwareVersion");
                xmlTsElement.InnerText = calibrationParameters.TransceiverSoftwareVersion;
                commonElement.AppendChild(xmlTsElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlSubTransducer: " + e);
            }
        }

        /// <summary>
        /// Writes the application name and version.
        /// </summary>
        private void GenerateCommonXmlSubApplication(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                commonElement.RemoveAll();
                var xmlTsElement = xmlDocument.CreateElement("Name");
                xmlTsElement.InnerText = calibrationParameters.ApplicationName;
                commonElement.AppendChild(xmlTsElement);

                xmlTsElement = xmlDocument.CreateElement("SoftwareVersion");
                xmlTsElement.InnerText = calibrationParameters.ApplicationVersion;
                commonElement.AppendChild(xmlTsElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlSubTransducer: " + e);
            }
        }

        /// <summary>
        /// Writes the environment values, each with its own fixed number of decimals.
        /// </summary>
        private void GenerateCommonXmlEnvironment(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                commonElement.RemoveAll();
                var xmlEnvironmentElement = xmlDocument.CreateElement(EKText.SoundVelocityString);
                // F2 fixes two decimals and rounds, so a sound velocity of 1494.5 is written as
                // 1494.50. Absorption below keeps six decimals and salinity is rounded to a whole
                // number with F0.
                xmlEnvironmentElement.InnerText = calibrationParameters.SoundVelocity.ToString("F2");
                commonElement.AppendChild(xmlEnvironmentElement);

                xmlEnvironmentElement = xmlDocument.CreateElement(EKText.AbsorptionCoefficientString);
                xmlEnvironmentElement.InnerText = calibrationParameters.AbsorptionCoefficient.ToString("F6");
                commonElement.AppendChild(xmlEnvironmentElement);

                xmlEnvironmentElement = xmlDocument.CreateElement(EKText.TemperatureString);
                xmlEnvironmentElement.InnerText = calibrationParameters.Temperature.ToString("F2");
                commonElement.AppendChild(xmlEnvironmentElement);

                xmlEnvironmentElement = xmlDocument.CreateElement(EKText.SalinityString);
                xmlEnvironmentElement.InnerText = calibrationParameters.Salinity.ToString("F0");
                commonElement.AppendChild(xmlEnvironmentElement);

                xmlEnvironmentElement = xmlDocument.CreateElement(EKText.AcidityString);
                xmlEnvironmentElement.InnerText = calibrationParameters.Acidity.ToString("F2");
                commonElement.AppendChild(xmlEnvironmentElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlEnvironment: " + e);
            }
        }

        /// <summary>
        /// Writes the transceiver settings in fixed order: beam type, frequency range, pulse length
        /// and form, power, sample interval and main operation.
        /// </summary>
        private void GenerateCommonXmlTransceiverSetting(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                commonElement.RemoveAll();
                var xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.BeamTypeString);
                // Enum cast as for the transceiver type: named codes are written by name, unnamed
                // ones as numbers.
                string beamType = ((enumBeamType)calibrationParameters.BeamType).ToString();
                xmlTransceiverSettingElement.InnerText = beamType;
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.FrequencyStartString);
                // F0 writes the start and end frequencies as rounded whole numbers with no
                // decimals.
                xmlTransceiverSettingElement.InnerText = calibrationParameters.ChannelFrequencyStart.ToString("F0");
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.FrequencyEndString);
                xmlTransceiverSettingElement.InnerText = calibrationParameters.ChannelFrequencyEnd.ToString("F0");
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.PulseLengthString);
                // Pulse length and sample interval keep six decimals because they are small
                // values. For example, 0.001024 stays 0.001024, whereas F2 would turn it into
                // 0.00.
                xmlTransceiverSettingElement.InnerText = calibrationParameters.PulseLength.ToString("F6");
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.PulseFormString);
                xmlTransceiverSettingElement.InnerText = ((enumPulseForm)calibrationParameters.PulseForm).ToString();
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.TransmitPowerString);
                xmlTransceiverSettingElement.InnerText = calibrationParameters.TransmitPower.ToString("F2");
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.SampleIntervalString);
                xmlTransceiverSettingElement.InnerText = calibrationParameters.SampleInterval.ToString("F6");
                commonElement.AppendChild(xmlTransceiverSettingElement);

                xmlTransceiverSettingElement = xmlDocument.CreateElement(EKText.MainOperationString);
                // MainOperation is already text and is written unchanged.
                xmlTransceiverSettingElement.InnerText = calibrationParameters.MainOperation;
                commonElement.AppendChild(xmlTransceiverSettingElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlTransceiverSetting: " + e);
            }
        }

        /// <summary>
        /// Writes the model parameters that were in use before this calibration. It is only called
        /// when a nominal gain array exists.
        /// </summary>
        private void GenerateCommonXmlModel(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                commonElement.RemoveAll();
                // Every element below is created and appended even when its source array is null.
                // The set of child elements is therefore fixed, and missing data appears as an
                // empty element.
                XmlElement xmlModelElement = xmlDocument.CreateElement(EKText.FrequencyString);
                if (calibrationParameters.FrequencyArray != null)
                {
                    // The frequency list is formatted by IntArray2String, for example 70000 and
                    // 120000 become "70000;120000".
                    xmlModelElement.InnerText = IntArray2String(calibrationParameters.FrequencyArray);
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.GainString);
                if (calibrationParameters.NominalGainArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.NominalGainArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.BeamWidthAlongshipString);
                if (calibrationParameters.BeamWidthAlongshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.BeamWidthAlongshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.BeamWidthAthwartshipString);
                if (calibrationParameters.BeamWidthAthwartshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.BeamWidthAthwartshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.AngleOffsetAlongshipString);
                if (calibrationParameters.BeamOffsetAlongshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.BeamOffsetAlongshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.AngleOffsetAthwartshipString);
                if (calibrationParameters.BeamOffsetAthwartshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.BeamOffsetAthwartshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.SaCorrectionString);
                // The Sa correction is a single scalar, so it is always written, unlike the array
                // values around it.
                xmlModelElement.InnerText = calibrationParameters.SaCorrection.ToString("F2");
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.EquivalentBeamAngleString);
                // Prefers the per-frequency array and falls back to the single nominal value, so
                // this is the one array element in this method that always has text.
                if (calibrationParameters.NominalEquivalentBeamAngleArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.NominalEquivalentBeamAngleArray, "F2");
                }
                else
                {
                    xmlModelElement.InnerText = calibrationParameters.NominalEquivalentBeamAngle.ToString("F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.AngleSensitivityAlongshipString);
                if (calibrationParameters.AngleSensitivityAlongshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.AngleSensitivityAlongshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.AngleSensitivityAthwartshipString);
                if (calibrationParameters.AngleSensitivityAthwartshipArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.AngleSensitivityAthwartshipArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.ImpedanceString);
                if (calibrationParameters.ImpedanceArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.ImpedanceArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);

                xmlModelElement = xmlDocument.CreateElement(EKText.PhaseString);
                if (calibrationParameters.PhaseArray != null)
                {
                    xmlModelElement.InnerText = DoubleArray2String(calibrationParameters.PhaseArray, "F2");
                }
                commonElement.AppendChild(xmlModelElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlModel: " + e);
            }
        }

        /// <summary>
        /// Writes the single target detector settings, each with two decimals and in a fixed order.
        /// </summary>
        private void GenerateCommonXmlTsDetector(XmlNode commonElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = commonElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                // Cleared first so the element holds only the settings written below.
                commonElement.RemoveAll();
                XmlElement xmlDetectorElement = xmlDocument.CreateElement("TsDeviation");
                xmlDetectorElement.InnerText = calibrationParameters.TsDeviation.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.RangeStartString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionStartRange.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.RangeString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionRange.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MinTSValueString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMinValue.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MinEchoLengthString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMinEchoLength.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MaxEchoLengthString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMaxEchoLength.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MaxPhaseDeviationString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMaxCwPhaseDeviation.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MaxSweepPhaseDeviationString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMaxSweepPhaseDeviation.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MaxGainCompensationString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMaxGainCompensation.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.MinSpacingString);
                xmlDetectorElement.InnerText = calibrationParameters.TsDetectionMinSpacing.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.WBTDistanceBeforeTracePeakString);
                xmlDetectorElement.InnerText = calibrationParameters.WbtDistanceBeforeTracePeak.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);

                xmlDetectorElement = xmlDocument.CreateElement(EKText.WBTDistanceAfterTracePeakString);
                xmlDetectorElement.InnerText = calibrationParameters.WbtDistanceAfterTracePeak.ToString("F2");
                commonElement.AppendChild(xmlDetectorElement);
            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCommonXmlTsDetector: " + e);
            }
        }

        /// <summary>
        /// Writes the reference sphere: its name, the frequencies its response values belong to,
        /// the response itself, the valid frequency bands and four physical properties.
        /// </summary>
        private void GenerateTargetReferenceXml(XmlElement targetReferenceElement, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = targetReferenceElement.OwnerDocument;

                if (xmlDocument == null) { return; }
                // Without reference sphere values, the method returns before writing anything.
                // TargetReference then stays empty, with no name, frequencies or sphere
                // properties.
                if (calibrationParameters.ReferenceTargetSphereValues == null) { return; }
                targetReferenceElement.RemoveAll();

                XmlElement xmlTargetReferenceElement = xmlDocument.CreateElement("Name");
                xmlTargetReferenceElement.InnerText = calibrationParameters.ReferenceTargetSphereName;
                targetReferenceElement.AppendChild(xmlTargetReferenceElement);

                List<int> tmpFrequencyArray = new List<int>();
                // Each response value gets one frequency, spaced evenly from StartFrequency to
                // EndFrequency inclusive.
                int nFrequencySettings = calibrationParameters.ReferenceTargetSphereValues.Length;
                // df is the step between neighbouring points. For example, StartFrequency 90000,
                // EndFrequency 160000 and 8 values give df = 70000 / 7 = 10000.
                double df = (calibrationParameters.EndFrequency - calibrationParameters.StartFrequency) / (nFrequencySettings - 1);
                for (int nFs = 0; nFs < nFrequencySettings; nFs++)
                {
                    double f = calibrationParameters.StartFrequency + (nFs * df);
                    // The cast to int truncates toward zero. Continuing the example, the list
                    // becomes 90000, 100000, and so on up to 160000.
                    tmpFrequencyArray.Add((int)f);
                }
                xmlTargetReferenceElement = xmlDocument.CreateElement(EKText.FrequencyString);
                xmlTargetReferenceElement.InnerText = IntArray2String(tmpFrequencyArray.ToArray());
                targetReferenceElement.AppendChild(xmlTargetReferenceElement);
                xmlTargetReferenceElement = xmlDocument.CreateElement("Response");
                // Response values use F2 and line up one to one with the frequency list written
                // just before them.
                xmlTargetReferenceElement.InnerText = DoubleArray2String(calibrationParameters.ReferenceTargetSphereValues, "F2");
                targetReferenceElement.AppendChild(xmlTargetReferenceElement);
                xmlTargetReferenceElement = xmlDocument.CreateElement("ValidFrequencyBands");
                string tmpString = "";
                bool commaFirst = true;
                if (calibrationParameters.ValidFrequencyBands != null)
                {
                    // Values are taken as start and end pairs. Within a pair a comma joins them,
                    // and pairs are separated by semicolons: 70000, 90000, 100000, 120000 gives
                    // "70000,90000;100000,120000;".
                    foreach (int frequency in calibrationParameters.ValidFrequencyBands)
                    {
                        tmpString += frequency;
                        if (commaFirst)
                        {
                            tmpString += ",";
                            commaFirst = false;
                        }
                        else
                        {
                            tmpString += ";";
                            commaFirst = true;
                        }
                    }
                    if (tmpString.Length > 0)
                    {
                        // Drops the trailing semicolon from the example above, giving
                        // "70000,90000;100000,120000". A null band list leaves the element's text
                        // empty.
                        tmpString = tmpString.TrimEnd(';');
                    }
                }
                xmlTargetReferenceElement.InnerText = tmpString;
                targetReferenceElement.AppendChild(xmlTargetReferenceElement);

                XmlElement xmlTargetReferencePropertyElement = xmlDocument.CreateElement("LongitudinalSoundSpeed");
                // The four sphere properties use F4, keeping four decimals.
                xmlTargetReferencePropertyElement.InnerText = calibrationParameters.LongitudinalSoundSpeed.ToString("F4");
                targetReferenceElement.AppendChild(xmlTargetReferencePropertyElement);

                xmlTargetReferencePropertyElement = xmlDocument.CreateElement("TransversalSoundSpeed");
                xmlTargetReferencePropertyElement.InnerText = calibrationParameters.TransversalSoundSpeed.ToString("F4");
                targetReferenceElement.AppendChild(xmlTargetReferencePropertyElement);

                xmlTargetReferencePropertyElement = xmlDocument.CreateElement("Diameter");
                xmlTargetReferencePropertyElement.InnerText = calibrationParameters.Diameter.ToString("F4");
                targetReferenceElement.AppendChild(xmlTargetReferencePropertyElement);

                xmlTargetReferencePropertyElement = xmlDocument.CreateElement("Density");
                xmlTargetReferencePropertyElement.InnerText = calibrationParameters.Density.ToString("F4");
                targetReferenceElement.AppendChild(xmlTargetReferencePropertyElement);

            }
            catch (Exception e)
            {
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateTargetReferenceXml: " + e);
            }
        }

        /// <summary>
        /// Writes one HitData element for each single target hit, preceded by the frequency list
        /// when one is available, and advances the progress value as it goes.
        /// </summary>
        private void GenerateTargetHitsXml(XmlNode targetHitsElement, IEnumerable<SingleTargetData> singleTargetList, CalibrationParameters calibrationParameters)
        {
            try
            {
                var xmlDocument = targetHitsElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                // Cleared first so the element holds only the content written below.
                targetHitsElement.RemoveAll();

                // The frequency list comes first, so readers can pair it with each hit's
                // per-frequency responses; it is omitted when there is no frequency array.
                if (calibrationParameters.FrequencyArray != null)
                {
                    XmlElement xmlTargetHitElement = xmlDocument.CreateElement(EKText.FrequencyString);
                    xmlTargetHitElement.InnerText = IntArray2String(calibrationParameters.FrequencyArray);
                    targetHitsElement.AppendChild(xmlTargetHitElement);
                }

                // The caller has already rejected a null list, so this only guards other callers.
                if (singleTargetList == null) { return; }

                // Reuses the sequence when it is already an array; otherwise ToArray copies it
                // once, so that the count and the loop see the same hits.
                SingleTargetData[] singleTargetArray = singleTargetList as SingleTargetData[] ?? singleTargetList.ToArray();
                // Denominator for the progress percentage.
                int hitCount = singleTargetArray.Length;
                int hitNo = 0;

                foreach (SingleTargetData hit in singleTargetArray)
                {
                    XmlElement xmlHitDataElement = xmlDocument.CreateElement("HitData");
                    targetHitsElement.AppendChild(xmlHitDataElement);

                    XmlElement xmlValueElement;
                    xmlValueElement = xmlDocument.CreateElement("Number");
                    // F0 writes the hit number with no decimals.
                    xmlValueElement.InnerText = hit.Number.ToString("F0");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("IsSuspended");
                    xmlValueElement.InnerText = hit.IsSuspended.ToString();
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("Time");
                    // RawTime is read as a Windows file time, meaning 100-nanosecond intervals
                    // since 1601 UTC. FromFileTime converts it to local time, and "o" writes it
                    // with its UTC offset.
                    xmlValueElement.InnerText = DateTime.FromFileTime((long)hit.RawTime).ToString("o");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement(EKText.RangeString);
                    // Range, the TS values, the angles and the Sa value all use F2.
                    xmlValueElement.InnerText = hit.Range.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("TsComp");
                    xmlValueElement.InnerText = hit.TsComp.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("TsUncomp");
                    xmlValueElement.InnerText = hit.TsUncomp.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("Along");
                    xmlValueElement.InnerText = hit.Along.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("Athwart");
                    xmlValueElement.InnerText = hit.Athwart.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    xmlValueElement = xmlDocument.CreateElement("SaValue");
                    xmlValueElement.InnerText = hit.SaValue.ToString("F2");
                    xmlHitDataElement.AppendChild(xmlValueElement);

                    // Frequency dependent arrays
                    if (hit.FrequencyResponseAvailable)
                    {
                        // TS data
                        XmlElement xmlOffsetCompTsElement = xmlDocument.CreateElement("CompensatedFrequencyResponse");
                        // Response values are joined with semicolons, for example 12.345 and 13
                        // become "12.35;13.00".
                        var tmpArray = hit.CompensatedFrequencyResponse;
                        string str = "";
                        foreach (var value in tmpArray)
                        {
                            str += value.ToString("F2");
                            str += ";";
                        }
                        // Drops the trailing semicolon. An empty response array makes Substring(0,
                        // -1) throw, and the catch below then sets the result to false and stops
                        // writing any further hits.
                        xmlOffsetCompTsElement.InnerText = str.Substring(0, str.Length - 1);
                        xmlHitDataElement.AppendChild(xmlOffsetCompTsElement);

                        XmlElement xmlOffsetUncompTsElement = xmlDocument.CreateElement("UnCompensatedFrequencyResponse");
                        tmpArray = hit.UncompensatedFrequencyResponse;
                        str = "";
                        foreach (var value in tmpArray)
                        {
                            str += value.ToString("F2");
                            str += ";";
                        }
                        xmlOffsetUncompTsElement.InnerText = str.Substring(0, str.Length - 1);
                        xmlHitDataElement.AppendChild(xmlOffsetUncompTsElement);

                        // Within Max Beam Compensation
                        XmlElement xmlWithinMaxBeamCompensation = xmlDocument.CreateElement("WithinMaxBeamCompensation");
                        // Each flag is normalised to 1 or 0, so 3, 0 and -1 are written as
                        // "1;0;0".
                        int[] tmpInt = hit.WithinMaxBeamCompensation;
                        string tmpIntSeries = "";
                        foreach (var value in tmpInt)
                        {
                            if (value > 0) // 1 = true / 0 = false
                            {
                                tmpIntSeries += 1;
                            }
                            else
                            {
                                tmpIntSeries += 0;
                            }
                            tmpIntSeries += ";";
                        }
                        // Same trailing separator removal as above, with the same exception if the
                        // flag array is empty.
                        xmlWithinMaxBeamCompensation.InnerText = tmpIntSeries.Substring(0, tmpIntSeries.Length - 1);
                        xmlHitDataElement.AppendChild(xmlWithinMaxBeamCompensation);

                        // Update progress
                        hitNo++;
                        // Integer arithmetic: with 3 hits the progress goes 33, 66 and then 100.
                        // The counter only advances for hits that have a frequency response, so
                        // the value reaches 100 only when every hit has one.
                        _calibrationFormControlViewModel.Progress = 100 * hitNo / hitCount;
                    }
                }
            }
            catch (Exception e)
            {
                // Hits written before the failure stay in TargetHits and are saved with the
                // report.
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateTargetHitXml: " + e);
            }
        }

        /// <summary>
        /// Collects one value per calibration result into parallel lists, then writes each list as
        /// one element, so position i in every element describes the same result.
        /// </summary>
        private void GenerateCalibrationResults(XmlNode calibrationResultElement, CalibrationParameters calibrationParameters, List<WBTCalibrationResult> calibrationResult)
        {
            try
            {
                var xmlDocument = calibrationResultElement.OwnerDocument;

                if (xmlDocument == null) { return; }

                // Cleared first; this matters in update mode, where the element is new but is
                // filled by the same code as in a full build.
                calibrationResultElement.RemoveAll();

                // Without nominal gains no absolute gain can be computed, so the element is left
                // empty. A null or empty result list leaves it empty as well.
                if (calibrationParameters.NominalGainArray == null || calibrationResult == null)
                {
                    return;
                }
                if (calibrationResult.Count == 0)
                {
                    return;
                }

                var athwartOffsetArray = new List<double>();
                var alongOffsetArray = new List<double>();
                var athwartBeamWidthArray = new List<double>();
                var alongBeamWidthArray = new List<double>();
                var saArray = new List<double>();
                var tsRmsErrorArray = new List<double>();
                var gainArray = new List<double>();
                var frequencyArray = new List<int>();
                var impedanceArray = new List<double>();
                var phaseArray = new List<double>();
                foreach (WBTCalibrationResult result in calibrationResult)
                {
                    // Defaults used when the result's frequency index falls outside the nominal
                    // gain array: the first nominal gain and FrequencyStart.
                    double gain = calibrationParameters.NominalGainArray[0];
                    int frequency = calibrationParameters.FrequencyStart;

                    // In range, for example with nominal gains 26.5 and 27.0 and a result with
                    // FrequencyIndex 1, Frequency 120000 and GainAdjust -0.3: the gain written is
                    // 27.0 - 0.3 = 26.70 at 120000. With FrequencyIndex 5, the gain is 26.5 - 0.3
                    // at FrequencyStart.
                    if (calibrationParameters.NominalGainArray.Length > result.FrequencyIndex)
                    {
                        gain = calibrationParameters.NominalGainArray[result.FrequencyIndex];
                        // The cast truncates any fractional part of the result frequency.
                        frequency = (int)result.Frequency;
                    }
                    athwartOffsetArray.Add(result.AthwartOffset);
                    alongOffsetArray.Add(result.AlongOffset);
                    athwartBeamWidthArray.Add(result.AthwartBeamwidth);
                    alongBeamWidthArray.Add(result.AlongBeamwidth);
                    saArray.Add(result.SaCorrection);
                    tsRmsErrorArray.Add(result.TsRmsError);
                    // The calibrated gain is the nominal gain plus the adjustment found by
                    // calibration, not the adjustment alone.
                    gainArray.Add(gain + result.GainAdjust);
                    frequencyArray.Add(frequency);
                    impedanceArray.Add(result.Impedance);
                    phaseArray.Add(result.Phase);
                }

                // Frequency
                var xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.FrequencyString);
                // The List is passed directly as an IEnumerable, with no array copy needed for the
                // int helper.
                xmlCalibrationResultElement.InnerText = IntArray2String(frequencyArray);
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // Gain values
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.GainString);
                // The default F2 format applies to every result element except the RMS error.
                xmlCalibrationResultElement.InnerText = DoubleArray2String(gainArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // SaCorrection
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.SaCorrectionString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(saArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // BeamWidthAlongship
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.BeamWidthAlongshipString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(alongBeamWidthArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // BeamWidthAthwartship
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.BeamWidthAthwartshipString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(athwartBeamWidthArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // AngleOffsetAlongship
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.AngleOffsetAlongshipString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(alongOffsetArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // AngleOffsetAthwartship
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.AngleOffsetAthwartshipString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(athwartOffsetArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // TSRmsError
                xmlCalibrationResultElement = xmlDocument.CreateElement("TsRmsError");
                // The RMS error keeps four decimals, where the other results use two.
                xmlCalibrationResultElement.InnerText = DoubleArray2String(tsRmsErrorArray.ToArray(), "F4");
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // Impedance
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.ImpedanceString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(impedanceArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);

                // Phase
                xmlCalibrationResultElement = xmlDocument.CreateElement(EKText.PhaseString);
                xmlCalibrationResultElement.InnerText = DoubleArray2String(phaseArray.ToArray());
                calibrationResultElement.AppendChild(xmlCalibrationResultElement);
            }
            catch (Exception e)
            {
                // Besides the debug log, a user-facing warning is raised by message ID, naming the
                // file as the caller gave it.
                MsgLog.LogWarningMessageByID("ABB5", "Invalid calibration results in: ", _fileName);
                _result = false;
                MsgLog.LogDebugMessage("XmlDataStorage::GenerateCalibrationresults: " + e);
            }
        }

        /// <summary>
        /// Function for generating a string from an int array
        /// </summary>
        /// <param name="array">The array to be converted</param>
        /// <returns>A ; seperated string with the elements of the array</returns>
        private static string IntArray2String(IEnumerable<int> array)
        {
            // Joins integers with semicolons, so 70000 and 120000 give "70000;120000". The "F0"
            // format writes integers as plain whole numbers.
            string str = "";
            foreach (var value in array)
            {
                str += value.ToString("F0");
                str += ";";
            }
            // Removes the final semicolon. An empty sequence leaves an empty string, and
            // Substring(0, -1) then throws ArgumentOutOfRangeException, which the calling Generate
            // method's catch records as a failed result.
            return str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// Function for generating a string from a double array
        /// </summary>
        /// <param name="array">The array to be converted</param>
        /// <param name="format">The format for printing</param>
        /// <returns>A ; seperated string with the elements of the array</returns>
        private static string DoubleArray2String(IEnumerable<double> array, string format = "F2")
        {
            // Joins doubles with semicolons in the given format, so 26.456 and 27 with F2 give
            // "26.46;27.00", rounded under the invariant culture set earlier.
            string str = "";
            foreach (var value in array)
            {
                str += value.ToString(format);
                str += ";";
            }
            // As with the integer helper, an empty sequence throws here, and the caller's catch
            // turns that into a false result.
            return str.Substring(0, str.Length - 1);
        }
        #endregion
    }
}
