/*
 * Registers this assembly and three menu DLLs from the root path with the base class, then loads
 * the named menu; does nothing without a root path.
 */
using System.Reflection;

namespace Lornevia.MenuManagement
{
	public class Menu : BasicMenuXML
	{
		public override void LoadMenu()
		{
			if (base.RootPath != null)
			{
				base.AddMenuAssembly(Assembly.GetExecutingAssembly());
				// The path is built by plain concatenation, so RootPath must already end with a
				// directory separator.
				base.AddMenuAssembly(Assembly.LoadFrom(base.RootPath + "MenuSMSBaseXML.dll"));
				base.AddMenuAssembly(Assembly.LoadFrom(base.RootPath + "MenuBaseXML.dll"));
				base.AddMenuAssembly(Assembly.LoadFrom(base.RootPath + "MenuESBaseXML.dll"));
				base.LoadMenu("MenuEK80");
			}
		}
	}
}
