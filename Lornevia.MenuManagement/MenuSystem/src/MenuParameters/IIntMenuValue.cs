namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A int menu value.
    /// </summary>
    public interface IIntMenuValue : IMenuValue<int>
    {
    }
}
