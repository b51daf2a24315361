/*
 * Adds a WPF window startup location to the COM-visible form contract.
 */
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IForm2 : IForm2ForCOM
    {
        WindowStartupLocation StartupLocation { get; set; }
    }
}
