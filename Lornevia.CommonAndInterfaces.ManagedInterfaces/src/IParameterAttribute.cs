/*
 * A named attribute of a parameter, holding its value as an untyped object.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IParameterAttribute
  {
    string Name { get; }
    object Value { get; }
  }
}
