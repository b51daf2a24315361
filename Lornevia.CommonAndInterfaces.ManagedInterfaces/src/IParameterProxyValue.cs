/*
 * Typed getter and setter pair for a single parameter value of type T.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public interface IParameterProxyValue<T>
	{
		void SetValue(T newValue);
		T GetValue();
	}
}
