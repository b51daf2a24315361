namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Steering part of a view transformation (IHorizontalFanViewTransformation).
    /// </summary>
    public interface ITransformationSteering
    {
    }
}
