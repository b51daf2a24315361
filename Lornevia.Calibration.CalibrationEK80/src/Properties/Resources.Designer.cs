namespace Lornevia.Calibration.CalibrationEK80.Properties
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lornevia.Calibration.CalibrationEK80.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Prefix of a target curve's name in the frequency response chart.
        /// </summary>
        internal static string TooltipRange
        {
            get { return ResourceManager.GetString("TooltipRange"); }
        }
    }
}
