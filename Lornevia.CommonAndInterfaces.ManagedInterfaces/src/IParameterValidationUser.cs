/*
 * Receives notifications that a parameter's validation state has changed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IParameterValidationUser
    {
        void OnParameterValidationChanged(object sender, ParameterValidationEventArgs e);
    }
}
