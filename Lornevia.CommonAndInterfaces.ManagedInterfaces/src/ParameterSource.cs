/*
 * Tells whether a value comes from a list or from a parameter.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum ParameterSource
    {
        List,
        Parameter,
    }
}
