namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Implemented by objects registered with the options manager </summary>
    public interface IOptionProvider
    {
        /// <summary> Called by the options manager when the option states may have changed </summary>
        void VerifyOptionState();
    }
}
