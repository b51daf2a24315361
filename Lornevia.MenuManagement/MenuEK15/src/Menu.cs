/*
 * Registers the executing assembly plus three menu DLLs from RootPath, then loads menu MenuEK15; a
 * null RootPath skips everything.
 */
namespace Lornevia.MenuManagement
{
    using System.Reflection;

    public class Menu : BasicMenuXML
    {
        public override void LoadMenu()
        {
            //Find out where the menu managers are located
            if (this.RootPath != null)
            {
                this.AddMenuAssembly(System.Reflection.Assembly.GetExecutingAssembly());

                // RootPath is joined by plain concatenation, so it must end with a path separator.
                this.AddMenuAssembly(Assembly.LoadFrom(this.RootPath + @"MenuSMSBaseXML.dll"));
                this.AddMenuAssembly(Assembly.LoadFrom(this.RootPath + @"MenuBaseXML.dll"));

                // ES base menus
                this.AddMenuAssembly(Assembly.LoadFrom(this.RootPath + @"MenuESBaseXML.dll"));

                // Called only after all four assemblies are registered.
                this.LoadMenu("MenuEK15");
            }

        }
    }
}
