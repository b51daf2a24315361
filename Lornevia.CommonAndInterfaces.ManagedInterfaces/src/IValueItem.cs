namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A value that can be shown on the top bar (IRegisterMenuItem.RegisteredItems).
    /// </summary>
    public interface IValueItem
    {
        string Name { get; }

        string ShortName { get; }

        bool IsRegistered { get; }

        bool IsVisible { get; }
    }
}
