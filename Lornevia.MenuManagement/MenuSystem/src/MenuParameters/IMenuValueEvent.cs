namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// What a menu value change tells its display value.
    /// </summary>
    public interface IMenuValueEvent<T> : IMenuAttributes<T>
    {
        T Value { get; }
        bool IsTimeout { get; }
        bool IsDefault { get; }
    }
}
