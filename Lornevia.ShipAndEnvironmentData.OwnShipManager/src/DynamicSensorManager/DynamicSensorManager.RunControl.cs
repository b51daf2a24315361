namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager
{
    /// <summary>
    /// Run control of the dynamic sensor manager: the sensors are configured by the own ship
    /// manager (LoadSensorConfigurationFromConfig), so starting and stopping have nothing more to
    /// do; releasing drops the sensor control service.
    /// </summary>
    public partial class DynamicSensorManager
    {
        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            _sensorControl = null;
            return true;
        }
    }
}
