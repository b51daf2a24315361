using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxy of a int parameter: GetValue gives the local value, SetValue edits it locally.
    /// </summary>
    public interface IIntParameterProxy : IParameterProxy
    {
        void SetValue(int newValue);
        int GetValue();
    }
}
