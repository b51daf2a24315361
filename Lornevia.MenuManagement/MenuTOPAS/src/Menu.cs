/*
 * Registers this assembly and four menu assemblies loaded from files under RootPath, then loads
 * the menu named MenuTOPAS.
 */
using System.Reflection;
using Lornevia.Display.UserControls;
using Lornevia.Menu;
using Lornevia.Menu.Xml;
using Lornevia.MenuManagement;
using Lornevia.MenuSetting;

namespace Lornevia.MenuManagement {
    public class Menu : BasicMenuXML {
        public override void LoadMenu() {
            // With a null RootPath nothing is registered or loaded.
            if (RootPath != null) {
                AddMenuAssembly(Assembly.GetExecutingAssembly());
                // RootPath is joined to the file name with no separator, so it must end with one.
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuSMSBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuESBaseXML.dll"));
                AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuGP1000.dll"));
                LoadMenu("MenuTOPAS");
            }
        }
    }
}
