/*
 * Passes this assembly and three DLLs found under RootPath to AddMenuAssembly, then calls LoadMenu
 * with "MenuGP1000".
 */
using System.Reflection;

namespace Lornevia.MenuManagement
{
    public class Menu : BasicMenuXML
    {
        public override void LoadMenu()
        {
            // A null RootPath loads nothing.
            if (this.RootPath != null)
            {
                AddMenuAssembly(Assembly.GetExecutingAssembly());
                // RootPath is joined to the file name as is, so it must end with a separator.
                AddMenuAssembly(Assembly.LoadFrom(this.RootPath + "MenuSMSBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(this.RootPath + "MenuBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(this.RootPath + "MenuESBaseXML.dll"));
                LoadMenu("MenuGP1000");
            }
        }
    }
}
