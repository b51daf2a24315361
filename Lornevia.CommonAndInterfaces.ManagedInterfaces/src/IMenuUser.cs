/*
 * Receives menu change notifications through OnMenuChanged with MenuEventArgs.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuUser
    {
        void OnMenuChanged(object sender, MenuEventArgs e);
    }
}
