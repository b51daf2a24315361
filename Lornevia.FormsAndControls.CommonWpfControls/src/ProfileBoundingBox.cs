namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Class Describing sound velocity profile boundaries.
    /// </summary>
    /// <since>2.1</since>
    public class ProfileBoundingBox
    {
        /// <summary>
        /// Create an object bounding the extent of a measured sound velocity profile
        /// </summary>
        /// <param name="minDepth"></param>
        /// <param name="maxDepth"></param>
        /// <param name="minSoundVelocity"></param>
        /// <param name="maxSoundVelocity"></param>
        /// <since>3.1.7</since>
        public ProfileBoundingBox(double minDepth, double maxDepth, double minSoundVelocity, double maxSoundVelocity)
        {
            // Values are stored as given, with no check that a minimum is below its maximum, so
            // callers must pass them in order.
            MinDepth = minDepth;
            // These readonly fields can only be set here, so a bounding box never changes after
            // construction and a new extent needs a new object.
            MaxDepth = maxDepth;
            MinSoundVelocity = minSoundVelocity;
            MaxSoundVelocity = maxSoundVelocity;
        }

        ///<summary>
        /// Minimum depth
        /// </summary>
        public readonly double MinDepth;
        ///<summary>
        /// Maximum depth
        /// </summary>
        public readonly double MaxDepth;
        ///<summary>
        /// Minimum sound velocity
        /// </summary>
        public readonly double MinSoundVelocity;
        ///<summary>
        /// Maximum sound velocity
        /// </summary>
        public readonly double MaxSoundVelocity;
        
    }
}
