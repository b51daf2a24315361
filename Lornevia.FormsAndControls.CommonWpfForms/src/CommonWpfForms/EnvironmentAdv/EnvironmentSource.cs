/*
 * Four environment sources, implicitly numbered 0 to 3: Profile, Calculated, Manual, Probe.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv
{
    public enum EnvironmentSource
    {
        Profile,
        Calculated,
        Manual,
        Probe
    }
}
