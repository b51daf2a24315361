namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Callback of a parameter subscription; lCookie tells which subscription the change belongs to.
    /// </summary>
    public interface IParameterSubscriber2
    {
        void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam);
        void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam);
    }
}
