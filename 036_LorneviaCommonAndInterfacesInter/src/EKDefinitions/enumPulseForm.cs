namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// CW is 0 and is therefore the default pulse form.
    /// </summary>
    public enum enumPulseForm
    {
        CW,
        LFM,
        HFM,
        UserDefined,
        Ricker,
    }
}
