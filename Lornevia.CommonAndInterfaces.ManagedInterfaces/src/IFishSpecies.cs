/*
 * Holds the selected species index and looks species up by name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFishSpecies
    {
        int SelectedSpecies { get; set; }
        ISpecies GetSpecies(string speciesName);
    }

}
