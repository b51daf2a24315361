/*
 * Registers this assembly and three DLLs loaded from RootPath as menu assemblies, then loads the
 * menu named MenuEA440; nothing happens while RootPath is null.
 */
using System.Reflection;
using Lornevia.MenuManagement;

namespace Lornevia.MenuManagement
{
    public class Menu : BasicMenuXML
    {
        public override void LoadMenu()
        {
            if (RootPath != null)
            {
                AddMenuAssembly(Assembly.GetExecutingAssembly());
                // RootPath is joined to the file name without a separator, so it must end with
                // one.
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuSMSBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuESBaseXML.dll"));

                LoadMenu("MenuEA440");
            }
        }
    }
}
