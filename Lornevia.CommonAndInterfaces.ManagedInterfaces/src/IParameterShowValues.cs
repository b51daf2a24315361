/*
 * Holds a parameter's displayed value, a default sign string and its untranslated value.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IParameterShowValues
  {
    string DefaultSign { get; set; }

    string TheValue { get; set; }
    string UntranslatedValue { get; }
  }
}
