/*
 * Transducer mountings numbered 0 to 3; HullMounted is the zero default.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumTransducerMounting
    {
        HullMounted,
        Towed,
        DropKeel,
        Subsea,
    }
}
