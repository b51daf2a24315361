/*
 * Raises sub control resize events, refreshes value state and takes a parameter user through
 * Advice.
 */
using System.Windows.Controls;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDynamicMenuUser
    {
        event SubControlResizedEventHandler OnSubControlResized;
        void RefreshValueState();
        void Advice(IParameterUser parameterUser);
    }
}
