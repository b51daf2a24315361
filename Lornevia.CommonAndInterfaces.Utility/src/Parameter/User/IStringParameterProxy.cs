using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxy of a string parameter: GetValue gives the local value, SetValue edits it locally.
    /// </summary>
    public interface IStringParameterProxy : IParameterProxy
    {
        void SetValue(string newValue);
        string GetValue();
    }
}
