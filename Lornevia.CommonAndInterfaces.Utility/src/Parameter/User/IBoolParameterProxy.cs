using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxy of a bool parameter: GetValue gives the local value, SetValue edits it locally.
    /// </summary>
    public interface IBoolParameterProxy : IParameterProxy
    {
        void SetValue(bool newValue);
        bool GetValue();
    }
}
