/*
 * Licence kinds numbered 0 to 2; Licence16char is the zero default.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumLicenceType
    {
        Licence16char,
        Licence32char,
        LicenceMixed,
    }
}
