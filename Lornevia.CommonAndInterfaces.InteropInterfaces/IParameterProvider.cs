namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Named parameters of one object, read and written by name; failures throw.
    /// </summary>
    public interface IParameterProvider
    {
        object GetParameter(string bstrParameterName);
        void SetParameter(string bstrParameterName, object vPar);
    }
}
