namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Base class for menus
    /// </summary>
    public class MenuBaseXML
    {
        /// <summary>
        /// Does nothing yet; derived menu constructors call it implicitly through base().
        /// </summary>
        public MenuBaseXML()
        {
        }
    }
}
