/*
 * Lists three languages, coded 0 to 2.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum LanguageType
    {
        English = 0x0,
        Norwegian = 0x1,
        Japanese = 0x2
    }

}
