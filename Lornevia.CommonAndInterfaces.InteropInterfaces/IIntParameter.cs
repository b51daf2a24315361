using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// An int parameter object, reached through the generic parameter members.
    /// </summary>
    public interface IIntParameter : IGenericParameter<int>
    {
    }
}
