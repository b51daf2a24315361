namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A calibration sphere: its material and size, and its TS frequency response over a frequency
    /// range. Each sphere reads and writes itself in one node of the sphere file.
    /// </summary>
    public interface ISphere
    {
        string Name { get; set; }

        double Diameter { get; set; }

        double LongitudinalSoundSpeed { get; set; }

        double TransversalSoundSpeed { get; set; }

        double Density { get; set; }

        /// <summary>
        /// TS values, evenly spaced from FrequencyResponseStartFrequency to FrequencyResponseEndFrequency.
        /// </summary>
        double[] FrequencyResponse { get; set; }

        double FrequencyResponseStartFrequency { get; set; }

        double FrequencyResponseEndFrequency { get; set; }

        /// <summary>
        /// Writes the sphere into the current node of the storage.
        /// </summary>
        void SaveConfiguration(IHierarchicalParameterStg3 stg);

        /// <summary>
        /// Reads the sphere from the current node of the storage; false when the node holds no sphere.
        /// </summary>
        bool LoadConfiguration(IHierarchicalParameterStg3 stg);
    }
}
