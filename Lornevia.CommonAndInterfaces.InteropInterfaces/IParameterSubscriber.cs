namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The first parameter callback of the core: a parameter's new value by name.
    /// </summary>
    public interface IParameterSubscriber
    {
        void Update(string bstrParameterName, object vPar);
    }
}
