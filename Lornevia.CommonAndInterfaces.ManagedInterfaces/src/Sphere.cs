/*
 * Holds one calibration sphere's physical values and copies them to and from a hierarchical
 * parameter storage node. SaveConfiguration writes each value under a key equal to its property
 * name, and LoadConfiguration reads the same keys back, so a key renamed in one method must be
 * renamed in the other.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A calibration sphere held as plain values; one storage node per sphere.
    /// </summary>
    public class Sphere : ISphere
    {
        public string Name { get; set; }

        public double Diameter { get; set; }

        public double LongitudinalSoundSpeed { get; set; }

        public double TransversalSoundSpeed { get; set; }

        public double Density { get; set; }

        public double[] FrequencyResponse { get; set; }

        public double FrequencyResponseStartFrequency { get; set; }

        public double FrequencyResponseEndFrequency { get; set; }

        public void SaveConfiguration(IHierarchicalParameterStg3 stg)
        {
            stg.SetValue("Name", Name);
            stg.SetValue("Diameter", Diameter);
            stg.SetValue("LongitudinalSoundSpeed", LongitudinalSoundSpeed);
            stg.SetValue("TransversalSoundSpeed", TransversalSoundSpeed);
            stg.SetValue("Density", Density);
            stg.SetValue("FrequencyResponseStartFrequency", FrequencyResponseStartFrequency);
            stg.SetValue("FrequencyResponseEndFrequency", FrequencyResponseEndFrequency);
            // A null array writes no key at all; LoadConfiguration passes null as the default when
            // it reads this key.
            if (FrequencyResponse != null)
            {
                stg.SetValue("FrequencyResponse", FrequencyResponse);
            }
        }

        /// <summary>
        /// A node without a name holds no sphere.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg3 stg)
        {
            Name = stg.GetValue("Name", (string)null);
            // When this returns false, Name has already been overwritten, while every other
            // property keeps the value it held before the call.
            if (string.IsNullOrEmpty(Name))
            {
                return false;
            }
            // Each numeric value is read with 0.0 as the default handed to GetValue, so a node
            // holding only Name and Diameter leaves the sound speeds, density and frequencies at
            // that default.
            Diameter = stg.GetValue("Diameter", 0.0);
            LongitudinalSoundSpeed = stg.GetValue("LongitudinalSoundSpeed", 0.0);
            TransversalSoundSpeed = stg.GetValue("TransversalSoundSpeed", 0.0);
            Density = stg.GetValue("Density", 0.0);
            FrequencyResponseStartFrequency = stg.GetValue("FrequencyResponseStartFrequency", 0.0);
            FrequencyResponseEndFrequency = stg.GetValue("FrequencyResponseEndFrequency", 0.0);
            FrequencyResponse = stg.GetValue("FrequencyResponse", (double[])null);
            return true;
        }
    }
}
