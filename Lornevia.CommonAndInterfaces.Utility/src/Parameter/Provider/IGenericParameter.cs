namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// A parameter of value type T, as GenericParameterFactory hands it out.
    /// </summary>
    public interface IGenericParameter<T>
    {
        ParameterBase Initialize(string name, string description, T initialValue);
        void TimedUpdate(T val, ulong time);
        void UpdateAttribute(string Name, object o);
        T Value { get; }
    }
}
