namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The engineering units shared by the controls, made once from the application's services.
    /// Null until Initialize has run.
    /// </summary>
    public static class EngineeringUnitHelper
    {
        public static IEngineeringUnit Depth { get; private set; }
        public static IEngineeringUnit Length { get; private set; }
        public static IEngineeringUnit Distance { get; private set; }
        public static IEngineeringUnit Speed { get; private set; }
        public static IEngineeringUnit Temperature { get; private set; }
        public static IEngineeringUnit Latitude { get; private set; }
        public static IEngineeringUnit Longitude { get; private set; }

        /// <summary>
        /// Makes the units from the integrator (an IServiceProvider or a service locator).
        /// </summary>
        public static void Initialize(object serviceProvider)
        {
            Depth = new EngineeringUnit("Depth", serviceProvider);
            Length = new EngineeringUnit("Length", serviceProvider);
            Distance = new EngineeringUnit("Distance", serviceProvider);
            Speed = new EngineeringUnit("Speed", serviceProvider);
            Temperature = new EngineeringUnit("Temperature", serviceProvider);
            Latitude = new EngineeringUnit("Latitude", serviceProvider);
            Longitude = new EngineeringUnit("Longitude", serviceProvider);
        }
    }
}
