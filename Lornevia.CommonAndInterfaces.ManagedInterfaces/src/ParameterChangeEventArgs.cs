/*
 * Event argument carrying a parameter's new value together with the parameter object itself, as
 * readonly public fields set once in the constructor.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class ParameterChangeEventArgs : EventArgs
    {
        public readonly object parameterValue;
        public readonly object parameterObject;

        public ParameterChangeEventArgs(object val, object param)
            : base()
        {
            parameterValue = val;
            parameterObject = param;
        }
    }
}
