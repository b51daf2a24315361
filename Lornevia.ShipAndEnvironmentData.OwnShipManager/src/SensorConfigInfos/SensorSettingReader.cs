/*
 * Reads the name, port and protocol configured for each sensor module under the "Sensors"
 * container of the ISensorIOControl service, and writes a new port number back to a module picked
 * by name. Lookups go from the service to that container and then to its sensor modules. Only
 * modules that also act as parameter providers are read, each one through a
 * ParameterProviderHelper into a SensorSetting. Reading never lets an exception reach the caller,
 * while writing lets exceptions pass through.
 */
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.Utility.ParameterUtilities;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.SensorConfigInfos
{
    /// <summary>
    /// Holds one sensor's configuration, plus the provider it was read from so the caller can reach
    /// the module again.
    /// </summary>
    public class SensorSetting
    {
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        public string SensorName { get; set; }
        public string PortNo { get; set; }
        public string Protocol { get; set; }
        // ReSharper restore UnusedAutoPropertyAccessor.Global

        public SensorSetting(IParameterProviderDN pp)
        {
            ParameterProvider = pp;
        }

        public IParameterProviderDN ParameterProvider { get; private set; }

        /// <summary>
        /// Missing parameters fall back to empty strings. The result is true only when both name
        /// and port are non-empty, and the reader drops any setting that returns false. Protocol
        /// may stay empty.
        /// </summary>
        public bool ReadFrom(IParameterProviderHelper pp)
        {
            SensorName = pp.GetParameter("Name", string.Empty);
            PortNo = pp.GetParameter("PortNo", string.Empty);
            Protocol = pp.GetParameter("Protocol", string.Empty);

            return !string.IsNullOrEmpty(SensorName) && !string.IsNullOrEmpty(PortNo);
        }
    }

    class SensorSettingReader
    {
        internal static List<SensorSetting> ReadSensorSettings(System.IServiceProvider serviceProvider)
        {
            // Any failure, such as SingleOrDefault throwing when two sub-objects are named
            // "Sensors", ends in an empty list rather than an exception.
            try
            {
                var sensorIOControl = (serviceProvider.GetService(typeof(ISensorIOControl)) as ISensorIOControl);
                if (sensorIOControl == null)
                    return new List<SensorSetting>();

                var sensorModules = GetSensorModules(sensorIOControl);

                return ReadSensorSettings(sensorModules);
            }
            catch (System.Exception)
            {
                // fail silently, return empty list
                return new List<SensorSetting>();
            }
        }

        internal static bool SetSensorPortAndProtocol(System.IServiceProvider serviceProvider, string sensorName, string portNo, string protocol)
        {
            var ioControl = serviceProvider.GetService(typeof(ISensorIOControl)) as ISensorIOControl;

            // GetSensorModuleByName returns null when no module has this name and throws if
            // several share it, and nothing here catches that.
            var iParameterProviderHelper = new ParameterProviderHelper(GetSensorModuleByName(ioControl, sensorName));
            
            var ret = iParameterProviderHelper.SetParameter("PortNo", portNo);
            
            // as of now we do nothing with the protocol
            return ret;
        }

        static List<SensorSetting> ReadSensorSettings(IEnumerable<ISensorModule> sensorModules)
        {
            var ret = new List<SensorSetting>();

            // Modules that do not implement IParameterProviderDN are skipped without notice.
            foreach (var sensorModule in sensorModules.OfType<IParameterProviderDN>())
            {
                var ss = new SensorSetting(sensorModule);
                if (ss.ReadFrom(new ParameterProviderHelper(sensorModule)))
                    ret.Add(ss);
            }

            return ret;
        }

        static ISensorModule GetSensorModuleByName(ISensorIOControl sensoIoControl, string sensorName)
        {
            var modules = GetSensorModules(sensoIoControl);

            if (modules == null)
                return null;

            var sensorModules = modules.ToList();

            // The Any check only saves the search, because an empty list would also yield null.
            return (sensorModules.Any()
                       ? sensorModules.SingleOrDefault(m => m.GetName() == sensorName)
                       : null);
        }

        static IPortModule GetPortModuleByName(IHWPortManager hwPortManager, string port)
        {
            var modules = GetPortModules(hwPortManager);

            if (modules == null)
                return null;

            var portModules = modules.ToList();

            return (portModules.Any()
                       ? portModules.SingleOrDefault(m => m.GetName() == port)
                       : null);
        }

        static IEnumerable<ISensorModule> GetSensorModules(ISensorIOControl sensoIoControl)
        {
            // Only one sub-object may be named "Sensors", since SingleOrDefault throws if there
            // are more. When there is none, the result is an empty list.
            var sensorsContainer = sensoIoControl.SubObjectsOfType<IObjectInfo>().SingleOrDefault(oi => oi.GetName() == "Sensors");

            return (sensorsContainer != null
                       ? sensorsContainer.SubObjectsOfType<ISensorModule>().ToList()
                       : new List<ISensorModule>());
        }

        static IEnumerable<IPortModule> GetPortModules(IHWPortManager hwPortManager)
        {
            return hwPortManager.SubObjectsOfType<IPortModule>();
        }

        static IHWPortManager GetHwPortManager(ISensorIOControl sensorIOControl)
        {
            if (sensorIOControl == null)
                return null;

            // Returns null when there is no port manager, and throws if the control holds more
            // than one.
            return sensorIOControl.SubObjectsOfType<IHWPortManager>().SingleOrDefault();
        }

    }
}
