namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A volatile parameter keeps its value while it has users.
    /// </summary>
    public interface IVolatileParameterControl
    {
        void AddUser(object user);
        void RemoveUser(object user);
    }
}
