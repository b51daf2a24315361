namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A dialog that is created by name, then initialised and shown.
    /// </summary>
    public interface IFormControl
    {
        /// <summary>
        /// p is an object array whose item 0 is the service provider (the integrator).
        /// </summary>
        void Initialize(object p);

        /// <summary>
        /// Shows the dialog, modeless when lModeless is non-zero; returns 0 (S_OK) on success.
        /// </summary>
        uint Activate(int lModeless);
    }
}
