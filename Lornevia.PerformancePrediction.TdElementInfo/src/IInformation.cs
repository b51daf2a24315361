namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// The viewer's top level as its views see it: they report to it by key (SetInfo) and ask it
    /// for shared objects such as "CommunicationObject" (GetInfo).
    /// </summary>
    public interface IInformation
    {
        void SetInfo(string InfoType, object o);
        void GetInfo(string InfoType, out object o);
    }
}
