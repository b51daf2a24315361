/*
 * Sounder types numbered 0 to 16 in declaration order; inserting a member renumbers every member
 * after it.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumSounderType
    {
        ER60,
        BI60,
        ES70,
        EK15,
        EK80,
        MBES,
        MBS,
        SA9510,
        ST2400,
        SN90,
        Sonar,
        EA440,
        EA640,
        ES80,
        GP1000,
        SS2030,
        TOPAS,
    }
}
