/*
 * Builds a module information string for a binary path, optionally recursively, counts modules and
 * exposes an OnFoundComponent event.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public interface IModulesInfo
	{
		string MakeModulesInfo(string binPath);
		string MakeModulesInfo(string binPath, bool recursive);
		int NumberOfModules(string path, bool recursive);
    event OnFoundComponentEventHandler OnFoundComponent;
  }
}
