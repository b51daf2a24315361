/*
 * Builds a transducer catalogue from XML configuration files and provides lookups around it and
 * around transceiver ids. GetListOfTransducers reads the standard list through
 * GetListOfTransducersFromFile, then lets a product list patch matching entries and narrow the
 * result to them. The dictionary and name helpers work on that result. The transceiver comparisons
 * and the mux number all come from TransceiverIdExTdCode, which splits an id on hyphens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using IHierarchicalParameterStg = Lornevia.CommonAndInterfaces.ManagedInterfaces.IHierarchicalParameterStg;
using IHierarchicalParameterStg2 = Lornevia.CommonAndInterfaces.ManagedInterfaces.IHierarchicalParameterStg2;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public static class InstallationUtilities
    {
        /// <summary>
        /// With an empty product file the standard list is returned unchanged. Otherwise only
        /// standard entries named in the product file are returned, in product-file order, each
        /// patched in place with the product's positive values. A name listed twice in the product
        /// file appears twice in the result. Messages are logged only when showMessages is true.
        /// </summary>
        public static List<TransducerDescription> GetListOfTransducers(bool showMessages = true)
        {
            var transducerDescriptionList = new List<TransducerDescription>();
            var transducerFileName = ApplicationProperties.ConfigSettingsRootPath + @"\TrList.xml";

            // Read from the standard transducer description file:
            var transducerList = GetListOfTransducersFromFile(transducerFileName, "Transducers");

            // Without standard data nothing can be patched, so an empty list is returned even if
            // the product file has entries.
            if (!transducerList.Any())
            {
                var message = string.Format("No Transducer Data found in {0}", transducerFileName);
                if (showMessages) MsgLog.LogErrorMessage(message);
                return transducerDescriptionList;
            }

            // Support for special settings needed for products:

            // 1. Missing properties for products if set in a separate file:
            var productTransDescFileName = ApplicationProperties.ConfigSettingsRootPath + @"\TrList_product.xml";
            var productTransducerList = GetListOfTransducersFromFile(productTransDescFileName, "Transducers");
            if (productTransducerList.Any())
            {
                foreach (var tdProduct in productTransducerList)
                {
                    // If transducers in the standard list should also be available in the products
                    // Update the standard properties (e.g. number of tx power)

                    var standardTransducer = transducerList.Find(td => td.Name == tdProduct.Name);

                    // Matching is by exact Name, and a product entry with no standard counterpart
                    // is logged and left out of the result.
                    if (standardTransducer != null)
                    {
                        // Only the first parameter set of each description is read or patched, so
                        // both need at least one. A product value of zero or less keeps the
                        // standard value: standard MaxTxPower 1000 with product 0 stays 1000,
                        // while product 500 gives 500.
                        if (tdProduct.TransducerParametersList[0].MaxTxPower > 0)
                            standardTransducer.TransducerParametersList[0].MaxTxPower = tdProduct.TransducerParametersList[0].MaxTxPower;
                        if (tdProduct.TransducerParametersList[0].FrequencyMinimum > 0)
                            standardTransducer.TransducerParametersList[0].FrequencyMinimum = tdProduct.TransducerParametersList[0].FrequencyMinimum;
                        if (tdProduct.TransducerParametersList[0].FrequencyMaximum > 0)
                            standardTransducer.TransducerParametersList[0].FrequencyMaximum = tdProduct.TransducerParametersList[0].FrequencyMaximum;
                        if (tdProduct.TransducerParametersList[0].FrequencyParameters.Count > 0)
                            MergeFrequencyDependentParameters(standardTransducer, tdProduct);

                        transducerDescriptionList.Add(standardTransducer);
                    }
                    else
                    {
                        var message = string.Format("Transducer \"{0}\" in {1} not found in {2}",
                            tdProduct.Name, productTransDescFileName, transducerFileName);
                        if (showMessages) MsgLog.LogWarningMessage(message);
                    }
                }
            }
            else // Transducer file for merge does not exist! (use standard transducer description file...)
            {
                // A missing product file is reported only at debug level.
                transducerDescriptionList = transducerList;
                var message = string.Format("No Transducer Data found in {0}", productTransDescFileName);
                if (showMessages) MsgLog.LogDebugMessage(message);
                return transducerDescriptionList;
            }

            return transducerDescriptionList;
        }

        /// <summary>
        /// Opens the file as hierarchical storage, steps into the child named subStorage and loads
        /// one TransducerDescription per child named Transducer, in document order. An unreadable
        /// file, no current node or no subStorage child each give an empty list, and only the first
        /// two are logged.
        /// </summary>
        internal static List<TransducerDescription> GetListOfTransducersFromFile(string file, string subStorage, bool showDebugMessages = true)
        {
            var transducerDescriptionList = new List<TransducerDescription>();

            var transducerFile = XmlStructuredStorage.CreateFromFile(file);
            if ((transducerFile == null) || (transducerFile.CurrentNode == null))
            {
                if (showDebugMessages) MsgLog.LogDebugMessage(@"TransceiverInstallation failed to read from " + file);
                return transducerDescriptionList;
            }

            IHierarchicalParameterStg2 parameterStringStorage = transducerFile;

            // NavigateDown moves the storage's current position, so NavigateUp afterwards restores
            // it.
            if (((IHierarchicalParameterStg) parameterStringStorage).NavigateDown(subStorage))
            {
                foreach (IHierarchicalParameterStg2 subItem in parameterStringStorage.GetSubStoragesByName("Transducer"))
                {
                    TransducerDescription transducerDescription = new TransducerDescription();
                    transducerDescription.Load(subItem);
                    transducerDescriptionList.Add(transducerDescription);
                }
                ((IHierarchicalParameterStg) parameterStringStorage).NavigateUp();
            }

            return transducerDescriptionList;
        }

        // Merge two FrequencyParameter lists (add FrequencyParameters from tdMerge that is not in td...)
        // To be used e.g. on broadband transducers generated for different products where the standard version 
        // does not include special parameters that applies to a product only....
        private static void MergeFrequencyDependentParameters(TransducerDescription td, TransducerDescription tdMerge)
        {
            // Any standard entry with the same Frequency is replaced, and the product entry is
            // appended at the end. Example: standard 38000 and 70000 merged with product 70000 and
            // 120000 give 38000, then product 70000, then product 120000.
            foreach (FrequencyParameter freqParameter in tdMerge.TransducerParametersList[0].FrequencyParameters)
            {
                FrequencyParameter updateParam = new FrequencyParameter();
                foreach (FrequencyParameter oldFreqParameter in td.TransducerParametersList[0].FrequencyParameters)
                {
                    if (oldFreqParameter.Frequency == freqParameter.Frequency)
                    {
                        updateParam = oldFreqParameter;
                        break;
                    }
                }

                // Removal requires Frequency above zero, so a matched entry at zero or less stays
                // and the product entry is added beside it.
                if (updateParam.Frequency > 0) td.TransducerParametersList[0].FrequencyParameters.Remove(updateParam);
                td.TransducerParametersList[0].FrequencyParameters.Add(freqParameter);
            }
        }

        /// <summary>
        /// Logs nothing when no adapter carries sIP.
        /// </summary>
        internal static void CheckIPv4NetworkInterface(string sIP)
        {
            var info = GetIPv4NetworkInterface(sIP);
            if (info != null) MsgLog.LogInfoMessage(info);
        }

        /// <summary>
        /// Returns the name, address and MTU of the first IPv4-capable adapter whose address text
        /// equals sIP, or null. Only each adapter's last IPv4 unicast address is compared, so an
        /// adapter with several matches only on its last one.
        /// </summary>
        public static string GetIPv4NetworkInterface(string sIP)
        {
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();

            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    IPInterfaceProperties ip = adapter.GetIPProperties();
                    IPv4InterfaceProperties ipv4 = ip.GetIPv4Properties();
                    if (ipv4 != null)
                    {
                        string ipa = "";
                        foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                        {
                            if (unicast.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                ipa = unicast.Address.ToString();
                            }
                        }
                        // An adapter without IPv4 unicast addresses leaves ipa empty and can match
                        // only an empty sIP.
                        if (ipa == sIP)
                        {
                            return string.Format("Name={0}, IP={1}, MTU={2}", adapter.Name, ipa, ipv4.Mtu);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps Name to ArticleNumber without logging; ToDictionary throws if two entries share a
        /// Name.
        /// </summary>
        public static Dictionary<string, string> GetTransducerModelArticleNoDictionary()
        {
            var transducerDescriptions = GetListOfTransducers(false);
            return transducerDescriptions.ToDictionary(transducer => transducer.Name, transducer => transducer.ArticleNumber);
        }

        /// <summary>
        /// Reverse lookup by article number. Null or empty input, a null dictionary or an unknown
        /// number return articleNo unchanged. If several models share the number, the last one
        /// enumerated wins.
        /// </summary>
        public static string GetTransducerModelFromArticleNo(Dictionary<string, string> transducerModelArticleNoDictionary, string articleNo)
        {
            if (string.IsNullOrEmpty(articleNo)) return articleNo;
            if (transducerModelArticleNoDictionary == null) return articleNo;
            if (!transducerModelArticleNoDictionary.ContainsValue(articleNo)) return articleNo;

            string model = articleNo;
            foreach (KeyValuePair<string, string> model2ArticleNoPair in transducerModelArticleNoDictionary)
            {
                if (model2ArticleNoPair.Value == articleNo) model = model2ArticleNoPair.Key;
            }

            return model;
        }

        /// <summary>
        /// The whole list is scanned and the last entry matching both article and serial supplies
        /// the results. With no match the result is an empty string and false.
        /// </summary>
        public static string FindTransducerCustomName(List<TransducerDescription> transducerList, string transducerArticle, int transducerSerNo,
            out bool isAutomaticallyInstalledFromChipInfo)
        {
            isAutomaticallyInstalledFromChipInfo = false;
            string customName = string.Empty;
            foreach (var transducerDescription in transducerList)
            {
                if (transducerDescription.ArticleNumber != transducerArticle) continue;
                if (transducerDescription.SerialNumber != transducerSerNo) continue;
                customName = transducerDescription.CustomName;
                isAutomaticallyInstalledFromChipInfo = transducerDescription.IsAutomaticallyInstalledFromChipInfo;
            }
            return customName;
        }

        /// <summary>
        /// Example: model M and serial 42 give "M", the localized serial-number text, then "42".
        /// Without a language manager the result is empty.
        /// </summary>
        public static string MakeCustomName(string transducerModel, int transducerSerNo, ILanguageManager languageManager)
        {
            return languageManager != null
                ? transducerModel + @" " + languageManager.GetString(@"TransducerInstallationSerialNo_Generic") + @" " + transducerSerNo
                : @"";
        }

        /// <summary>
        /// Compares only the segments before the key segment found by TransceiverIdExTdCode. Null
        /// or empty ids never match.
        /// </summary>
        public static bool IsSameTransceiver(string transceiver1, string transceiver2)
        {
            // Check for same transceiver for non-multiplexed instruments!
            if (string.IsNullOrEmpty(transceiver1) || string.IsNullOrEmpty(transceiver2)) return false;
            var t1 = TransceiverBaseId(transceiver1);
            var t2 = TransceiverBaseId(transceiver2);
            return t1 == t2;
        }

        /// <summary>
        /// Same as IsSameTransceiver except that the compared prefix also includes the key segment
        /// itself.
        /// </summary>
        public static bool IsMuxTransceiver(string transceiver1, string transceiver2)
        {
            // Check for same transceiver for multiplexed instruments (multiplexed to same base!)!
            if (string.IsNullOrEmpty(transceiver1) || string.IsNullOrEmpty(transceiver2)) return false;
            var t1 = TransceiverBaseIdAndHwCode(transceiver1);
            var t2 = TransceiverBaseIdAndHwCode(transceiver2);
            return t1 == t2;
        }

        private static string TransceiverBaseIdAndHwCode(string transceiverId)
        {
            int muxNo;
            return TransceiverIdExTdCode(transceiverId, true, out muxNo);
        }

        private static string TransceiverBaseId(string transceiverId)
        {
            int muxNo;
            return TransceiverIdExTdCode(transceiverId, false, out muxNo);
        }
        /// <summary>
        /// Returns -1 for a null or empty id, -2 when no digit starts the segment after the key,
        /// and otherwise that digit.
        /// </summary>
        public static int GetTransceiverMuxNo(string transceiverId)
        {
            int muxNo;
            TransceiverIdExTdCode(transceiverId, true, out muxNo);
            return muxNo;
        }
        /// <summary>
        /// Finds the first segment equal to one of the listed keys. The result joins the segments
        /// before it, plus the key when includeHwId is set, and muxNo is the first digit of the
        /// next segment. Example: "A-B-4-3X" matches "4", giving "A-B" or "A-B-4" and muxNo 3. With
        /// no key, idx ends on the last segment, so "A-B-C" gives "A-B" or "A-B-C".
        /// </summary>
        private static string TransceiverIdExTdCode(string transceiverId, bool includeHwId, out int muxNo)
        {
            muxNo = -1;
            int idx = -1;

            if (string.IsNullOrEmpty(transceiverId)) return string.Empty;

            var keys = transceiverId.Split('-');

            foreach (var k in keys)
            {
                idx++;
                // TRID for mux to equal 2^channelNo - no need to include these in transceiver id
                if ((k == "1") || (k == "2") || (k == "4") || (k == "8") || (k == "7") || (k == "15") || (k == "3") || k == "12") break;
            }

            var t = string.Empty;
            if (idx < 0) return t;

            try
            {
                // A missing or empty next segment, or one not starting with a digit, throws here
                // and sets muxNo to -2; "A-B-4" gives -2.
                muxNo = Convert.ToInt32(keys[idx + 1].Substring(0, 1));
            }
            catch (Exception)
            {
                muxNo = -2;
            }

            if (includeHwId) idx++;
            for (int k = 0; k < idx; k++) { if (k > 0) t += @"-"; t += keys[k]; }

            return t;
        }
    }

}
