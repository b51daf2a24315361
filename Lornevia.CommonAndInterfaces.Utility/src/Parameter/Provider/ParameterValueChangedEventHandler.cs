namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Raised by a parameter of value type TValue with the parameter itself as sender.
    /// </summary>
    public delegate void ParameterValueChangedEventHandler<TSender, TValue>(TSender sender, ParameterValueChangedEventArgs<TValue> args);
}
