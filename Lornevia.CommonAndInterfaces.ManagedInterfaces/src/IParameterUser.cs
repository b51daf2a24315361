/*
 * Receives parameter change notifications carried in ButtonParameterEventArgs.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IParameterUser
  {
    void OnParameterChanged(object sender, ButtonParameterEventArgs e);
  }
}
