/*
 * Updates the transformation of a named view of a given type from a parameter name and value.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IParameterToTranformationUpdater
  {
    void UpdateTranformation(string viewName, ViewType viewType, string parameter, object value);
  }
}
