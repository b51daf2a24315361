namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Depth calculator of a towed body view, handed to IPoDManager.SetDepthCalculator.
    /// </summary>
    public interface ITowedBodyViewDepthCalculator
    {
    }
}
