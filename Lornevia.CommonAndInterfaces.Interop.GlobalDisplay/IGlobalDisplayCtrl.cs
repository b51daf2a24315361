namespace Lornevia.CommonAndInterfaces.Interop.GlobalDisplay
{
    /// <summary>
    /// The core's global display control: holds the display-wide objects such as the palette and
    /// the engineering units.
    /// </summary>
    public interface IGlobalDisplayCtrl
    {
        /// <summary>
        /// Gives the object of the given name ("Palette", or a unit type such as "Depth").
        /// </summary>
        void GetUnitPtr(string name, out object unit);
    }
}
