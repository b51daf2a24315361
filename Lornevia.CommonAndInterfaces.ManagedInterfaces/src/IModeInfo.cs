/*
 * Exposes a mode's identifier and its name before any translation.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IModeInfo
  {
    string Id { get; }
    string UntranslatedName { get; }
  }
}
