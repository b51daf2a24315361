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
        // The names 041 uses: narrowband (CW) and broadband (FM sweep).
        PT_NB = CW,
        FM = LFM,
        PulseFormBB = LFM,
    }
}
