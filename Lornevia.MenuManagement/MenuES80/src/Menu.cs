/*
 * When RootPath is set, passes this assembly and four DLLs under RootPath to AddMenuAssembly, then
 * loads the menu named MenuES80.
 */
using System.Reflection;


namespace Lornevia.MenuManagement {
   public class Menu : BasicMenuXML  {
      /// <summary>
      /// Load menu (if RootPath is set)
      /// </summary>
      public override void LoadMenu() {
         if (RootPath != null) {
            AddMenuAssembly(Assembly.GetExecutingAssembly());
            // RootPath is joined by plain concatenation, so it needs a trailing path separator.
            AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuSMSBaseXML.dll"));
            AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuBaseXML.dll"));
            AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuESBaseXML.dll"));
            AddMenuAssembly(Assembly.LoadFrom(RootPath + "MenuEK80.dll"));
            LoadMenu("MenuES80");
         }
      }
   }
}
