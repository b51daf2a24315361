/*
 * Registers the executing assembly and three DLLs found under RootPath with the base menu loader,
 * then loads the menu named MenuES70.
 */
using System.Reflection;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Main class for loading menu XML into a BasicMenu based structure.
    /// </summary>
    public class Menu : BasicMenuXML
    {
        public Menu()
            : base()
        {
        }

        public override void LoadMenu()
        {
            // A null RootPath skips all loading. RootPath is joined to file names by plain
            // concatenation, so it must end with a path separator.
            if (base.RootPath != null)
            {
                AddMenuAssembly(Assembly.GetExecutingAssembly());
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuSMSBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuESBaseXML.dll"));

                LoadMenu("MenuES70");

            }

        }
    }
}
