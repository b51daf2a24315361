using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxy of a double parameter: GetValue gives the local value, SetValue edits it locally.
    /// </summary>
    public interface IDoubleParameterProxy : IParameterProxy
    {
        void SetValue(double newValue);
        double GetValue();
    }
}
