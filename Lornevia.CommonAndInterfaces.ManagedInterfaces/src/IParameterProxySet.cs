/*
 * Groups IParameterProxy instances so they can be subscribed, polled, accepted, rejected and
 * terminated together, optionally limited to one data source application. It exposes
 * ParameterChanged and StateChanged events with matching OnParameterEvent and OnStateEvent
 * methods. Parameters returns the members as a non-generic ArrayList, so items need casting.
 */
using System;
using System.Collections;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IParameterProxySet
  {
    void Add(IParameterProxy p);
    void Terminate();
    event ParameterChangeEventHandler ParameterChanged;
    event StateChangeEventHandler StateChanged;
    void Subscribe();
    void Subscribe(string dataSourceApplication);
    void Unsubscribe();
    void PollValues();
    void PollValues(string dataSourceApplication);
    void AcceptChanges();
    void RejectChanges();
    bool HasChanges();
    bool IsValid();
    void ParameterChangedHandler(Object sender, ValueChangeEventArgs args);
    void OnParameterEvent(ParameterChangeEventArgs e);
    void OnStateEvent(EventArgs e);
    void SetStr(string path, string val);
    ArrayList Parameters { get; }
  }
}
