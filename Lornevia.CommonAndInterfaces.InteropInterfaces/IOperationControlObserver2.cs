namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Told by the operation control publisher which operation mode starts, and when it ends.
    /// </summary>
    public interface IOperationControlObserver2
    {
        void StartNormalOperation();
        void StartReplayOperation(string bstrFiles);
        void StartSimulationOperation();
        void TerminateOperation();
    }
}
