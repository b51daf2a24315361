using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxy of a UInt64 parameter: GetValue gives the local value, SetValue edits it locally.
    /// </summary>
    public interface ILongLongParameterProxy : IParameterProxy
    {
        void SetValue(UInt64 newValue);
        UInt64 GetValue();
    }
}
