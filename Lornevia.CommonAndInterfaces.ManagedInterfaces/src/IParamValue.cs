using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

  /// <summary>
  /// Generic interface 
  /// </summary>
  /// <typeparam name="T">Adapt with all kind os simple structure types</typeparam>
  public interface IParamValue<T>
  {
    /// <summary>
    /// Basic value reading interface 
    /// </summary>
    T Value { get; }

    /// <summary>
    /// Provide time when value was updated
    /// </summary>
    UInt64 Timestamp { get; }

    /// <summary>
    /// Provide name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Notify when value changed.
    /// </summary>
    event ValueChangedHandler<T> ValueChanged;
  }
}
