/*
 * Registers the executing assembly and four DLLs from RootPath as menu assemblies, then loads the
 * "MenuEA640" menu; with RootPath null it does nothing.
 */
using System.Reflection;
using System.Windows;

namespace Lornevia.MenuManagement
{
    public class Menu : BasicMenuXML
    {
        public override void LoadMenu()
        {
            if (RootPath != null)
            {
                AddMenuAssembly(Assembly.GetExecutingAssembly());
                // LoadFrom throws if this DLL is absent from RootPath, which skips the remaining
                // registrations and the menu load.
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "\\MenuSMSBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "\\MenuBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "\\MenuESBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "\\MenuEK80.dll"));
                LoadMenu("MenuEA640");
            }
        }

        public Menu()
        {
        }
    }
}
