/*
 * Proxy for one parameter, addressed by path and data source, that is itself an
 * IParameterSubscriber2. Initialize returns a proxy for a parameter path, and subscribing,
 * optionally by parameter name, turns on the value, attribute and state change events. Values are
 * written directly or with a 64-bit time stamp, read on demand by polling, and local edits are
 * tracked through a changed flag that can be accepted or rejected.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System;
  using InteropInterfaces;

  public interface IParameterProxy : IParameterSubscriber2
  {
    string Path { get; set; }
    string DataSource { get; set; }
    object Server { get; set; }
    object Publisher { get; set; }
    IParameterProxy Initialize(String parameterPath);
    void Terminate();
    event ValueChangeEventHandler ValueChangeEvent;
    event AttributeChangeEventHandler AttributeChangeEvent;
    event ParameterStateChangeEventHandler StateChangeEvent;
    void Subscribe();
    void Subscribe(string parameterName);
    void Unsubscribe();
    bool IsValid();
    void AcceptChanges();
    void RejectChanges();
    bool HasChanged();
    void SetChanged();
    void Set(Object val);
    void SetByTime(Object val, UInt64 dwlTime);
    void PollValue();
    void PollValue(string parameterName);
  }
}
