/*
 * Records calibration results in an XML calibration file, and creates the file with an empty Root
 * skeleton when it does not exist. UpdateTrListCalibration is the only public entry point. It
 * loads the document into the shared _xmlCalibrationDoc field and finds or adds a numbered
 * CalibrationReference entry for the calibration file name. It then finds or adds the Transducer
 * element for the name and serial number, and updates or appends one frequency element per result
 * under it. Each frequency element carries a RefNo that links it to a reference entry. When old
 * parameters are cleared, references that no frequency element uses are pruned before the document
 * is saved back to the same path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// Not thread-agnostic: the constructor changes the culture of whichever thread builds the
    /// handler, and all number formatting below relies on that.
    /// </summary>
    class TrListCalibrationHandler
    {
        /// <summary>
        /// Set only by UpdateTrListCalibration, so the private helpers that read this field are
        /// meaningful only while that call is in progress.
        /// </summary>
        private XmlDocument _xmlCalibrationDoc;

        public TrListCalibrationHandler()
        {
            // Uses the invariant culture so that values written with "F0", "F2" or "F6" and read
            // back with Convert use '.' as the decimal separator on any machine locale. The
            // setting stays on the thread after construction.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Returns true only when the document was saved. A null result list or any exception
        /// thrown along the way returns false, and the exception is logged as a load warning.
        /// </summary>
        public bool UpdateTrListCalibration(string calFile, CalibrationParameters calibrationParameters, List<WBTCalibrationResult> calibrationResult,
            bool clearOldParameters = false)
        {
            try
            {
                // An empty list is not rejected here. The file is still created and saved, and a
                // reference entry is added even though no frequency element will point to it.
                if (calibrationResult == null) return false;

                // Creating the file first lets the Load below serve both cases. If creation fails,
                // the failure is only logged, and Load then throws into the catch below.
                if (!File.Exists(calFile))
                {
                    CreateXmlFile(calFile);
                }
                _xmlCalibrationDoc = new XmlDocument();
                _xmlCalibrationDoc.Load(calFile);

                // A file may lack CalibrationReferences, so in that case the element is appended
                // under Root.
                var calibrationReferencesNode = CalibrationReferencesMainNodeIfNodeExcist();
                if (calibrationReferencesNode == null)
                {
                    calibrationReferencesNode = CreateCalibrationReferencesMainNode((_xmlCalibrationDoc.SelectSingleNode("Root")));
                }

                // An exact, case-sensitive match on the file name reuses that entry's number, so
                // repeated calibrations from one file share one reference entry.
                var calRefNo = DoCalibrationReferenceNodeExcist(calibrationReferencesNode, calibrationParameters.FileName);
                if (calRefNo < 0)
                {
                    calRefNo = FindNextReferenceNumber(calibrationReferencesNode);
                    CreateCalibrationReferenceNode(calibrationReferencesNode, calRefNo, calibrationParameters.FileName);
                }

                var tranducerNode = TransducerCalibrationDataIfExcists(calibrationParameters.TransducerName, calibrationParameters.TransducerSerialNo);
                if (tranducerNode == null)
                {
                    // Needs a TransducerData element under Root, which files made by CreateXmlFile
                    // contain.
                    tranducerNode = CreateTransducerNode(_xmlCalibrationDoc.SelectSingleNode("Root/TransducerData"), calibrationParameters.TransducerName, calibrationParameters.TransducerSerialNo);
                }
                if (tranducerNode != null)
                {
                    UpdateTransducerValues(tranducerNode, calibrationParameters, calibrationResult, calRefNo, clearOldParameters);
                }
                if (clearOldParameters)
                {
                    // Runs after the transducer update, so the reference number just written to
                    // frequency elements is counted as used and kept.
                    RemoveUnusedCalibrationReferences(calibrationReferencesNode);
                }
                _xmlCalibrationDoc.Save(calFile);
                return true;
            }
            catch (Exception)
            {
                MsgLog.LogWarningMessageByID("ABB2", "Failed to load file: ", calFile);
                return false;
            }
        }

        private void CreateXmlFile(string fileName)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                var xmlDoc = new XmlDocument();
                XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(xmlDeclaration);
                XmlElement rootNode = xmlDoc.CreateElement("Root");
                xmlDoc.AppendChild(rootNode);

                rootNode.SetAttribute("Copyright", "Copyright(c) Example Sonar Ltd");
                rootNode.SetAttribute("FileFormatVersion", "1.0");
                rootNode.SetAttribute("SoftwareVersion", "1.0");

                var doc = rootNode.OwnerDocument;
                if (doc != null)
                {
                    XmlElement transducerData = doc.CreateElement("TransducerData");
                    rootNode.AppendChild(transducerData);

                    XmlElement calibrationReference = doc.CreateElement("CalibrationReferences");
                    rootNode.AppendChild(calibrationReference);
                }

                xmlDoc.Save(fileName);
            }
            catch (Exception e)
            {
                MsgLog.LogWarningMessageByID("ABB3", "Failed to create file: ", fileName);
                MsgLog.LogDebugMessage("Failed to create file exception = " + e);
            }
        }

        /// <summary>
        /// Returns the first Transducer, in document order, whose stored name is contained in the
        /// given name and whose serial number is exactly equal. For example, a stored name "ES38"
        /// matches a given name "ES38-7" when the serials agree.
        /// </summary>
        private XmlNode TransducerCalibrationDataIfExcists(string transducerName, string transducerSerialNumber )
        {
            var transducerNodes =_xmlCalibrationDoc.SelectNodes("Root/TransducerData/Transducer");
            if (transducerNodes == null) return null;
            if (transducerNodes.Count <= 0) return null;

            foreach (XmlNode transducerNode in transducerNodes)
            {
                var attributes = transducerNode.Attributes;
                if (attributes == null) continue;

                // A Transducer element without the name attribute makes InnerText throw, which
                // ends the whole update through the caller's catch.
                var transducerNameInFile = attributes.GetNamedItem(EKText.TransducerNameString).InnerText;
                if (transducerName.Contains(transducerNameInFile) &&
                    attributes.GetNamedItem("TransducerSerialNumber").InnerText.Equals(transducerSerialNumber))
                {
                    // Valid transducer found
                    return transducerNode;
                }
            }
            // No valid transducer found
            return null;
        }

        /// <summary>
        /// Works only on the element list for the current pulse form. FM uses FrequencyPar, and
        /// every other value uses FrequencyParCW.
        /// </summary>
        private void UpdateTransducerValues(XmlNode transducerNode, CalibrationParameters calibrationParameters,
            List<WBTCalibrationResult> calibrationResults, int refNo, bool clearOldParameters)
        {
            XmlNodeList frequencyCalList;
            if (calibrationParameters.PulseForm == (int)enumPulseForm.FM)
            {
                frequencyCalList = transducerNode.SelectNodes("FrequencyPar");
            }
            else
            {
                frequencyCalList = transducerNode.SelectNodes("FrequencyParCW");
            }

            // These early returns happen before any clearing, so with no results or no nominal
            // gains the existing entries stay untouched.
            if (frequencyCalList == null) return;

            if (calibrationResults.Count == 0) return;

            if (calibrationParameters.NominalGainArray.Length == 0) return;

            // Holds the integer frequencies already stored, which serve as a quick filter before
            // the tolerance search in UpdateFrequencyValue.
            List<int> freqList = new List<int>();
            if (frequencyCalList.Count > 0)
            {
                // Clearing removes only the current pulse form's elements. freqList stays empty,
                // so every result below becomes a new element.
                if (clearOldParameters)
                {
                    foreach (XmlNode freq in frequencyCalList)
                    {
                        transducerNode.RemoveChild(freq);
                    }
                }
                else
                {
                    foreach (XmlNode freq in frequencyCalList)
                    {
                        var attributes = freq.Attributes;
                        if (attributes != null)
                        {
                            var freqStr = attributes.GetNamedItem(EKText.FrequencyString).InnerText;
                            // Stored frequencies are written with "F0", so they parse as whole
                            // numbers.
                            freqList.Add(Convert.ToInt32(freqStr));
                        }
                    }
                }
            }

            foreach (var calibrationResult in calibrationResults)
            {
                var freqUpdated = false;
                var gainIndex = calibrationResult.FrequencyIndex;

                // An out-of-range index falls back to the first nominal gain. For example,
                // FrequencyIndex 5 with three nominal gains uses NominalGainArray[0].
                if (gainIndex >= calibrationParameters.NominalGainArray.Length)
                {
                    gainIndex = 0;
                }

                // Rounds half up to match the stored integers. For example, 38000.6 + 0.5
                // truncates to 38001, and 38000.4 + 0.5 truncates to 38000.
                if (freqList.Contains((int)(calibrationResult.Frequency + 0.5)))
                {
                    // The stored gain is the nominal gain for this channel plus the measured
                    // adjustment. For example, 25.0 + 0.37 is written as "25.37".
                    freqUpdated = UpdateFrequencyValue(frequencyCalList, calibrationResult.Frequency, calibrationResult.GainAdjust + calibrationParameters.NominalGainArray[gainIndex],
                        calibrationResult.SaCorrection, calibrationResult.AlongBeamwidth, calibrationResult.AthwartBeamwidth, calibrationResult.AlongOffset, calibrationResult.AthwartOffset, 
                        calibrationResult.Impedance, calibrationResult.Phase, calibrationParameters, refNo);
                }
                // A new element is appended when no frequency matched, when every match differed
                // in pulse length, or when the update threw and returned false.
                if (!freqUpdated)
                {
                    CreateFrequencyValue(transducerNode, calibrationResult.Frequency, calibrationResult.GainAdjust + calibrationParameters.NominalGainArray[gainIndex],
                        calibrationResult.SaCorrection, calibrationResult.AlongBeamwidth, calibrationResult.AthwartBeamwidth, calibrationResult.AlongOffset, calibrationResult.AthwartOffset,
                        calibrationResult.Impedance, calibrationResult.Phase, calibrationParameters, refNo);
                }
            }
        }

        /// <summary>
        /// Updates the first element within 1.0 of the calibrated frequency and with a matching
        /// pulse length, where that applies. Returns whether any element was changed.
        /// </summary>
        private bool UpdateFrequencyValue(XmlNodeList freqList, double calibratedFrequency, double gain, double saCorrection,
            double beamWidthAlong, double beamWidthAthwart, double beamOffsetAlong, double beamOffsetAthwart, double impedance, double phase,
            CalibrationParameters calibrationParameters, int refNo)
        {
            try
            {
                var updated = false;
                foreach (XmlNode freq in freqList)
                {
                    var attributes = freq.Attributes;
                    // The tolerance is inclusive. A stored 38000 matches a calibrated frequency of
                    // 38001.0 but not 38001.2.
                    if (attributes != null && !(Math.Abs(Convert.ToDouble(attributes.GetNamedItem(EKText.FrequencyString).InnerText) - calibratedFrequency) > 1.0))
                    {
                        // Only elements with more than ten attributes are checked for pulse
                        // length. CW elements made by CreateFrequencyValue have twelve attributes,
                        // while FM ones have ten, so FM entries are matched on frequency alone.
                        if (attributes.Count > 10)
                        {
                            var pulseLengthAttribute = attributes.GetNamedItem(EKText.PulseLengthString);
                            if (pulseLengthAttribute != null)
                            {
                                // The pulse lengths must agree within 1e-6. A mismatch skips to
                                // the next candidate, so different pulse lengths at one frequency
                                // are kept as separate elements.
                                if (Math.Abs(Convert.ToDouble(pulseLengthAttribute.InnerText) -
                                             calibrationParameters.PulseLength) > 0.000001)
                                {
                                    continue;
                                }
                            }
                        }

                        var gainAttr = attributes.GetNamedItem(EKText.GainString);
                        // Each existing attribute is overwritten in place with two decimals, so
                        // 0.456 is stored as "0.46".
                        attributes.SetNamedItem(gainAttr).InnerText = gain.ToString("F2");
                        var saCorrectionAttr = attributes.GetNamedItem(EKText.SaCorrectionString);
                        attributes.SetNamedItem(saCorrectionAttr).InnerText = saCorrection.ToString("F2");
                        var alongAttr = attributes.GetNamedItem(EKText.BeamWidthAlongshipString);
                        attributes.SetNamedItem(alongAttr).InnerText = beamWidthAlong.ToString("F2");
                        var athwartAttr = attributes.GetNamedItem(EKText.BeamWidthAthwartshipString);
                        attributes.SetNamedItem(athwartAttr).InnerText = beamWidthAthwart.ToString("F2");
                        var alongAngleAttr = attributes.GetNamedItem(EKText.AngleOffsetAlongshipString);
                        attributes.SetNamedItem(alongAngleAttr).InnerText = beamOffsetAlong.ToString("F2");
                        var athwartAngleAttr = attributes.GetNamedItem(EKText.AngleOffsetAthwartshipString);
                        attributes.SetNamedItem(athwartAngleAttr).InnerText = beamOffsetAthwart.ToString("F2");
                        var impedanceAttr = attributes.GetNamedItem(EKText.ImpedanceString);
                        attributes.SetNamedItem(impedanceAttr).InnerText = impedance.ToString("F2");
                        var phaseAttr = attributes.GetNamedItem(EKText.PhaseString);
                        attributes.SetNamedItem(phaseAttr).InnerText = phase.ToString("F2");

                        var refNoAtt = attributes.GetNamedItem("RefNo");
                        // An element without a RefNo gets one created here, so after an update
                        // every matched element is linked to a reference.
                        if (refNoAtt == null)
                        {
                            var doc = freq.OwnerDocument;
                            if (doc != null)
                            {
                                var attribute = doc.CreateAttribute("RefNo");
                                refNoAtt = attributes.Append(attribute);
                            }
                        }
                        // Repointing to the current reference can leave the element's previous
                        // reference unused. RemoveUnusedCalibrationReferences drops such
                        // references only when old parameters are cleared.
                        attributes.SetNamedItem(refNoAtt).InnerText = refNo.ToString("F0");

                        updated = true;
                        // Only the first matching element is updated, even if several fall within
                        // the tolerance.
                        break;
                    }
                }
                return updated;
            }
            catch (Exception)
            {
                // Returning false here makes the caller append a fresh element instead.
                MsgLog.LogDebugMessage("Failed to update tr_calibration node");
                return false;
            }
        }

        /// <summary>
        /// Appends one frequency element whose name depends on the pulse form and whose attribute
        /// set mirrors what UpdateFrequencyValue overwrites.
        /// </summary>
        private void CreateFrequencyValue(XmlNode transducerNode, double frequency, double gain, double saCorrection,
            double beamWidthAlong, double beamWidthAthwart, double beamOffsetAlong, double beamOffsetAthwart, double impedance, double phase,
            CalibrationParameters calibrationParameters, int refNo)
        {
            var doc = transducerNode.OwnerDocument;
            if (doc == null) return;

            XmlElement freqNode;
            if (calibrationParameters.PulseForm == (int)enumPulseForm.FM)
            {
                freqNode = doc.CreateElement("FrequencyPar");
            }
            else
            {
                freqNode = doc.CreateElement("FrequencyParCW");   
            }

            transducerNode.AppendChild(freqNode);
            // The frequency is rounded to a whole number, so 38000.6 is stored as "38001", and
            // later runs match it through the rounding and tolerance checks above.
            freqNode.SetAttribute(EKText.FrequencyString, frequency.ToString("F0"));
            freqNode.SetAttribute(EKText.GainString, gain.ToString("F2"));
            freqNode.SetAttribute(EKText.SaCorrectionString, saCorrection.ToString("F2"));
            freqNode.SetAttribute(EKText.BeamWidthAlongshipString, beamWidthAlong.ToString("F2"));
            freqNode.SetAttribute(EKText.BeamWidthAthwartshipString, beamWidthAthwart.ToString("F2"));
            freqNode.SetAttribute(EKText.AngleOffsetAlongshipString, beamOffsetAlong.ToString("F2"));
            freqNode.SetAttribute(EKText.AngleOffsetAthwartshipString, beamOffsetAthwart.ToString("F2"));
            freqNode.SetAttribute(EKText.ImpedanceString, impedance.ToString("F2"));
            freqNode.SetAttribute(EKText.PhaseString, phase.ToString("F2"));

            // Pulse length and transmit power are added only for CW. A pulse form that is neither
            // FM nor CW therefore gets a FrequencyParCW element without them.
            if (calibrationParameters.PulseForm == (int)enumPulseForm.CW)
            {
                freqNode.SetAttribute(EKText.PulseLengthString, calibrationParameters.PulseLength.ToString("F6"));
                freqNode.SetAttribute(EKText.TransmitPowerString, calibrationParameters.TransmitPower.ToString("F0"));
            }

            freqNode.SetAttribute("RefNo", refNo.ToString("F0"));
        }

        /// <summary>
        /// Adds a Transducer element keyed by name and serial number. Its frequency children are
        /// added later by UpdateTransducerValues.
        /// </summary>
        private XmlNode CreateTransducerNode(XmlNode transducerDataNode, string transducerName, string transducerSerNo)
        {
            var doc = transducerDataNode.OwnerDocument;
            if (doc == null) return null;

            var transducerNode = doc.CreateElement(EKText.TransducerString);
            transducerDataNode.AppendChild(transducerNode);
            transducerNode.SetAttribute(EKText.TransducerNameString, transducerName);
            transducerNode.SetAttribute("TransducerSerialNumber", transducerSerNo);
            return transducerNode;
        }

        private XmlNode CalibrationReferencesMainNodeIfNodeExcist()
        {
            return _xmlCalibrationDoc.SelectSingleNode("Root/CalibrationReferences");
        }

        /// <summary>
        /// Appends an empty CalibrationReferences container under the given root and returns it, or
        /// returns null if the node has no owner document.
        /// </summary>
        private XmlNode CreateCalibrationReferencesMainNode(XmlNode rootNode)
        {
            var doc = rootNode.OwnerDocument;
            if (doc == null) return null;

            var calibrationReferenceNode = doc.CreateElement("CalibrationReferences");
            rootNode.AppendChild(calibrationReferenceNode);
            return calibrationReferenceNode;
        }

        /// <summary>
        /// Adds a reference entry pairing the number that the frequency elements' RefNo points to
        /// with the calibration file name.
        /// </summary>
        private void CreateCalibrationReferenceNode(XmlNode calibrationReferencesNode, int refNo, string fileRef)
        {
            var doc = calibrationReferencesNode.OwnerDocument;
            if (doc == null) return;
            var calibrationReferenceNode = doc.CreateElement("CalibrationReference");
            calibrationReferencesNode.AppendChild(calibrationReferenceNode);

            calibrationReferenceNode.SetAttribute("Number", refNo.ToString("F0"));
            calibrationReferenceNode.SetAttribute("File", fileRef);
        }

        /// <summary>
        /// Returns the Number of the entry whose File equals the given name, or -1 when no entry
        /// matches. A caller treats -1 as a signal to allocate a new number.
        /// </summary>
        private int DoCalibrationReferenceNodeExcist(XmlNode calibrationReferencesNode , string fileRef)
        {
            var calibrationReferences = calibrationReferencesNode.SelectNodes("CalibrationReference");
            if (calibrationReferences == null) return -1;
            if (calibrationReferences.Count <= 0) return -1;

            foreach (XmlNode refx in calibrationReferences)
            {
                var attributes = refx.Attributes;
                if (attributes == null) continue;

                var referenceFile = attributes.GetNamedItem("File").InnerText;
                var referenceNumber = attributes.GetNamedItem("Number").InnerText;
                if (referenceFile.Equals(fileRef))
                {
                    return Convert.ToInt32(referenceNumber);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the smallest positive number not yet used by any reference, which reuses gaps
        /// left by pruning. For example, existing numbers 1, 2 and 4 give 3, and no references give
        /// 1.
        /// </summary>
        private int FindNextReferenceNumber(XmlNode calibrationReferencesNode)
        {
            List<int> refNoList = new List<int>();

            var calibrationReferences = calibrationReferencesNode.SelectNodes("CalibrationReference");
            if (calibrationReferences == null) return 1;
            if (calibrationReferences.Count <= 0) return 1;

            foreach (XmlNode refx in calibrationReferences)
            {
                string refNumberStr = refx.Attributes?.GetNamedItem("Number").InnerText;
                if (!string.IsNullOrEmpty(refNumberStr))
                {
                    int refNumber = Convert.ToInt32(refNumberStr);
                    refNoList.Add(refNumber);
                }
            }

            int refNo = 1;
            // Counts upward from 1 and stops at the first free number. Since the list is finite, a
            // free number is found within Count + 1 steps.
            for (int ii = 1; ii < int.MaxValue; ii++)
            {
                if (!refNoList.Contains(ii))
                {
                    refNo = ii;
                    break;
                }

            }
            return refNo;
        }
        /// <summary>
        /// Collects the RefNo values from both the FM and CW frequency elements of every
        /// transducer, then removes each reference entry whose Number is not among them.
        /// </summary>
        private void RemoveUnusedCalibrationReferences(XmlNode calibrationReferencesNode)
        {
            List<int> refNumbers = new List<int>();
            var transducerNodes = _xmlCalibrationDoc.SelectNodes("Root/TransducerData/Transducer");
            if (transducerNodes == null) return;
            // With no transducers the method returns before the removal step, so in that case no
            // reference is pruned.
            if (transducerNodes.Count <= 0) return;

            foreach (XmlNode transducerNode in transducerNodes)
            {
                var frequencyCalList = transducerNode.SelectNodes("FrequencyPar");
                if (frequencyCalList != null)
                {
                    foreach (XmlNode freq in frequencyCalList)
                    {
                        var refStr = freq.Attributes?.GetNamedItem("RefNo").InnerText;
                        if (!string.IsNullOrEmpty(refStr))
                        {
                            short refShort = Convert.ToInt16(refStr);
                            if (!refNumbers.Contains(refShort))
                            {
                                refNumbers.Add(refShort);
                            }
                        }
                    }
                }
                frequencyCalList = transducerNode.SelectNodes("FrequencyParCW");
                if (frequencyCalList != null)
                {
                    foreach (XmlNode freq in frequencyCalList)
                    {
                        var refStr = freq.Attributes?.GetNamedItem("RefNo").InnerText;
                        if (!string.IsNullOrEmpty(refStr))
                        {
                            short refShort = Convert.ToInt16(refStr);
                            if (!refNumbers.Contains(refShort))
                            {
                                refNumbers.Add(refShort);
                            }
                        }
                    }
                }
            }

            var calibrationReferences = calibrationReferencesNode.SelectNodes("CalibrationReference");
            if (calibrationReferences == null) return;
            if (calibrationReferences.Count <= 0) return;

            foreach (XmlNode refx in calibrationReferences)
            {
                var attributes = refx.Attributes;
                if (attributes == null) continue;

                // The Number text is parsed with Convert.ToInt32, and the RefNo values gathered
                // above are widened from short to int for this comparison.
                var referenceNumber = Convert.ToInt32(attributes.GetNamedItem("Number").InnerText);
                if (!refNumbers.Contains(referenceNumber))
                {
                    calibrationReferencesNode.RemoveChild(refx);
                }
            }
        }
    }
}
