namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Told by the operation control publisher when operation starts (normal or replay) and ends.
    /// </summary>
    public interface IOperationControlObserver
    {
        void StartOperation(bool bReplay, string bstrFiles);
        void TerminateOperation();
    }
}
