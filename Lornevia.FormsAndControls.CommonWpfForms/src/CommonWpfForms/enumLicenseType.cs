namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// The licence a transceiver channel runs under, which decides the transducers it may take.
    /// </summary>
    public enum enumLicenseType
    {
        LICENSE_NONE,
        LICENSE_SINGLE,
        LICENSE_LORNEVIA_PA,
        LICENSE_TOPAS_PA,
        LICENSE_TOPAS_PA_SINGLE,
        LicenseDemo,
    }
}
