namespace Lornevia.CommonAndInterfaces.Interop.Communication
{
    /// <summary>
    /// A communication port that hands the data it receives to its subscribers (their ICommNotify).
    /// </summary>
    public interface ICommDataSubscription
    {
        void Subscribe(object subscriber);

        void UnSubscribe(object subscriber);
    }
}
