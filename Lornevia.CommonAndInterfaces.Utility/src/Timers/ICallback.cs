namespace Lornevia.CommonAndInterfaces.Utility.Timers
{
    /// <summary>
    /// Receives the data of a CyclicTimer at the interval it was added with.
    /// </summary>
    public interface ICallback<T>
    {
        void Callback(T data);
    }
}
