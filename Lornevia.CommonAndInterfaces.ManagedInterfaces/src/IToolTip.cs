namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Base of IMenuControl: a control that shows tool tips.
    /// </summary>
    public interface IToolTip
    {
    }
}
