/*
 * Receives CTD profiles over a sensor data subscription and stores each one as an EDF file in a
 * "CTD Profiles" folder under the application data root. AcquireServices resolves the subscriber
 * service and the folder, Start subscribes, and Stop unsubscribes. Each telegram is checked for
 * shape, and its file name is confined to the folder. The file is written with depth, temperature
 * and conductivity per sample, and with salinity and sound speed when an environment calculator is
 * supplied. Failures are logged and never rethrown to the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    class CmsCtdReceiver : ISensorNotify, ISensorNotify2, IComponentRunControl
    {

        private ISensorDataManagerSubscriber _sensorDataSubscriptionManager;
        private IEdfFileGenerator _edfFileGenerator;
        private int _subscriptionId;
        /// <summary>
        /// Either null or ends with a backslash, so a profile name can be appended directly to form
        /// a file path.
        /// </summary>
        private string _ctdFilePath;
        private IEnvironmentCalculationsDn _environmentCalculator;

        public CmsCtdReceiver(IEnvironmentCalculationsDn environmentCalculator)
        {
            _environmentCalculator = environmentCalculator;
        }

        #region IComponentRunControl members
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            _sensorDataSubscriptionManager = integrator.GetService(typeof(ISensorDataManagerSubscriber)) as ISensorDataManagerSubscriber;
            // A new generator is created on each acquire. It is reused for every profile received.
            _edfFileGenerator = new EdfFileGenerator();

            var installationInfo = integrator as IInstallationInfo2;
            if (installationInfo != null)
            {
                // If the integrator offers no installation info, the path stays null and the
                // directory creation below is skipped.
                _ctdFilePath = installationInfo.ApplicationDataRootCatalog + @"\CTD Profiles\";
            }

            if (!string.IsNullOrEmpty(_ctdFilePath) && !Directory.Exists(_ctdFilePath))
            {
                Directory.CreateDirectory(_ctdFilePath);
            }

            return true;
        }

        public bool Start()
        {
            try
            {
                if (_sensorDataSubscriptionManager != null)
                {
                    // A non-zero return is logged, and Start still reports success. A COMException
                    // during subscription is swallowed the same way.
                    if (_sensorDataSubscriptionManager.Subscribe("CmsInput.15.CTDProfile", this, ref _subscriptionId) != 0)
                    {
                        MsgLog.LogDebugMessage("Failed to subscribe to: CmsInput.15.CTDProfile");
                    }
                }
                return true;
            }
            catch (COMException)
            {
                return true;
            }
        }

        public bool Stop()
        {
            // No unsubscribe is attempted while the subscription id is still 0.
            if (_sensorDataSubscriptionManager != null && _subscriptionId != 0)
            {
                _sensorDataSubscriptionManager.UnSubscribe("CmsInput.15.CTDProfile", this, _subscriptionId);
            }

            return true;
        }

        public bool ReleaseServices()
        {
            _sensorDataSubscriptionManager = null;
            return true;
        }

        /// <summary>
        /// Untagged deliveries and timeouts are ignored. Only the tagged callback below stores
        /// profiles.
        /// </summary>
        public void DataReceived(ref object vSensorData, int nDataId)
        {
        }

        public void SensorDataReceivedTagedNamed(ref object vSensorData, int nDataId, object pIUnkData, uint dwTimeTagLow,
            uint dwTimeTagHigh, string bstrReceiver)
        {
            try
            {
                // Joins the two halves into a 64-bit Windows file time in UTC. For example, high 1
                // and low 0 gives 2^32 ticks of 100 ns after 1601.
                var timeOfTelegram = DateTime.FromFileTimeUtc(((long)dwTimeTagHigh << 32) + dwTimeTagLow);

                // Telegrams for any other subscription id are ignored.
                if (nDataId == _subscriptionId)
                {
                    var content = vSensorData as object[];
                    if (content == null)
                    {
                        MsgLog.LogDebugMessage("CmsCtdReceiver.SensorDataReceivedTagedNamed, null CTD profile telegram content");
                        return;
                    }
                    
                    if (content.Length != 4)
                    {
                        MsgLog.LogDebugMessage("CmsCtdReceiver.SensorDataReceivedTagedNamed, invalid CTD profile telegram format");
                        return;
                    }
                    
                    // The telegram must hold four elements: name, lengths, position and samples. A
                    // wrong element type shows up as null and is rejected below.
                    var profileName = content[0] as string;//Profile Name,
                    var arrayLengths = content[1] as int[];//Array Lengths(For safe conversion using marshaling in C++)
                    var positionArray = content[2] as double[];//Position
                    var dataArray = content[3] as float[];//Profile data;

                    if (profileName != null && arrayLengths != null && positionArray != null && dataArray != null && _edfFileGenerator != null)
                    {
                        // The samples are flat triples, so their count must be three times
                        // arrayLengths[2]. For example, 2 entries need 6 floats. The position must
                        // hold exactly two values.
                        if (arrayLengths.Length != 3 ||
                            dataArray.Length != 3 * arrayLengths[2] ||
                            positionArray.Length != 2)
                        {
                            MsgLog.LogDebugMessage("CmsCtdReceiver.SensorDataReceivedTagedNamed, invalid CTD profile telegram format");
                            return;
                        }

                        _edfFileGenerator.OverrideFileExtension("");
                        // Uses the profile name as given. The folder check below rejects names
                        // that resolve outside the CTD folder.
                        var fileName = _ctdFilePath + profileName;
                        try
                        {
                            if (!IsInsideCtdFolder(fileName))
                            {
                                MsgLog.LogErrorMessageByID("AYE1", "(Msg. to be overridden) Failed to write CTD profile file to disk. ", "Invalid profile name: " + profileName);
                                return;
                            }

                            // A false result is logged as an existing file, and the profile is
                            // dropped without writing.
                            if (!_edfFileGenerator.CreateNewEdfFile(fileName, false))
                            {
                                MsgLog.LogErrorMessageByID("AYE1", "(Msg. to be overridden) Failed to write CTD profile file to disk. ", "File already exists: " + fileName);
                                return;
                            }
                            _edfFileGenerator.AddMemoField("File created from CMS telegram");
                            
                            //Store start position.
                            _edfFileGenerator.OverridePosition(positionArray[0].ToString(CultureInfo.InvariantCulture), positionArray[1].ToString(CultureInfo.InvariantCulture));

                            //Store time of profile.
                            _edfFileGenerator.OverrideDateTime(timeOfTelegram.Date.ToString("yyyy.MM.dd"), timeOfTelegram.ToString("HH:mm:ss"));

                            _edfFileGenerator.InitDataRecord(true, true, true, true, true, false);

                            //Store profile data.
                            for (var index = 0; index < arrayLengths[2]; index++)//Number of entries.
                            {
                                // Entry index reads floats 3*index through 3*index+2. For example,
                                // entry 1 reads positions 3, 4 and 5 as conductivity, temperature
                                // and depth.
                                double conductivity = dataArray[index * 3];
                                double temperature = dataArray[index * 3 + 1];
                                double depth = dataArray[index * 3 + 2];

                                double salinity = 0;
                                double soundSpeed = 0;
                                // Without a calculator, salinity and sound speed are written as 0.
                                if (_environmentCalculator != null)
                                {
                                    salinity = _environmentCalculator.CalculateSalinity(conductivity, temperature);
                                    soundSpeed = _environmentCalculator.CalculateSoundSpeed(true, salinity, depth, temperature);
                                }
                                _edfFileGenerator.AddDataRecord(depth, temperature, conductivity, salinity, soundSpeed, 0);
                            }

                            _edfFileGenerator.SaveFile();
                            MsgLog.LogInfoMessageByID("AYE2", "(Msg. to be overridden) New CTD profile from CMS stored as file: ", fileName);
                        }
                        catch (Exception ex)
                        {
                            // File write failures are logged as errors. Decoding failures reach
                            // the outer catch and are logged only at debug level.
                            MsgLog.LogErrorMessageByID("AYE1", "(Msg. to be overridden) Failed to write CTD profile file to disk. ", ex.Message);
                        }
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("CmsCtdReceiver.SensorDataReceivedTagedNamed, CTD profile telegram contain null elements");
                    }

                    
                }
            }
            catch (Exception exept)
            {
                MsgLog.LogDebugMessage("CmsCtdReceiver.SensorDataReceivedTagedNamed, Exception in CTD profile decoding. " + exept.Message);
            }
        }


        public void SensorDataTimeout(int nDataId)
        {
        }

        private bool IsInsideCtdFolder(string fileName)
        {
            // Both paths are made absolute, and the base gets a trailing separator so a sibling
            // folder with the same prefix cannot match. The file must be strictly longer than the
            // base and start with it, ignoring case. For example, the name "..\x" resolves outside
            // the base and fails the check.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(_ctdFilePath) ? "." : _ctdFilePath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(fileName);
            return fullPath.Length > basePath.Length &&
                   fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
