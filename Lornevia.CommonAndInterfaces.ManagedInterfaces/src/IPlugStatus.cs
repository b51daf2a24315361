/*
 * Name, number and on/off state of one power plug.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPlugStatus
    {
        string Name { get; set; }
        int Number { get; set; }
        bool On { get; set; }
    }
}
