/*
 * Licence types numbered 0 to 5. LastLicenseType is tied by name to CombiSingle2, so a member
 * appended later lies past it.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumLicenseType
    {
        LicenseTypeSingle,
        LicenseTypeSplit4,
        LicenseTypeSplit3,
        LicenseTypeCombiSplit3Single,
        LicenseTypeSplit3Single,
        LicenseTypeCombiSingle2,
        LastLicenseType = LicenseTypeCombiSingle2, // 0x00000005
    }
}
