using System;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ScreenManagement.WindowManager.FunctionKeys
{
    /// <summary>
    /// Double parameter stepped by a function key; keeps the parameter's value list (e.g. the
    /// selectable ranges).
    /// </summary>
    internal class DoubleFkParameterProxy : DoubleParameterProxy
    {
        /// <summary> The integrator of the function key handler </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary> The value list entries, null until the parameter has sent a list </summary>
        public string[] ValueList { get; private set; }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            base.ValueChanged(val, time, pIUnkParam);
            ValueList = FkValueList.Read(pIUnkParam) ?? ValueList;
        }

        protected override void AttributeChanged(string attributeName, object attributeValue, object pIUnkParam)
        {
            if (attributeName == ParamAttributes.ValueList)
                ValueList = FkValueList.Split(attributeValue as string);
        }
    }
}
