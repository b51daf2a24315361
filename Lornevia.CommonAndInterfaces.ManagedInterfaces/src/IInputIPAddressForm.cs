/*
 * Input form that also exposes the entered value as an IPAddress.
 */
using System.Net;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IInputIPAddressForm : IInputForm
    {
        IPAddress IPAddress { get; set; }
    }
}
