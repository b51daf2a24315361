using System;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ScreenManagement.WindowManager.FunctionKeys
{
    /// <summary>
    /// String parameter stepped by a function key through its value list (e.g. the power levels).
    /// </summary>
    internal class StringFkParameterProxy : StringParameterProxy
    {
        /// <summary> The parameter object the server sent with the last value </summary>
        private object _parameter;

        /// <summary> The integrator of the function key handler </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary> The value list entries, null until the parameter has sent a list </summary>
        public string[] ValueList { get; private set; }

        /// <summary>
        /// Reads the value list again: from the parameter of the last value, else by polling the
        /// value from the server. Returns whether a list is there.
        /// </summary>
        public bool UpdateValueList()
        {
            if (null != _parameter)
                ValueList = FkValueList.Read(_parameter);
            else
                PollValue();
            return null != ValueList;
        }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            base.ValueChanged(val, time, pIUnkParam);
            if (null == pIUnkParam)
                return;
            _parameter = pIUnkParam;
            ValueList = FkValueList.Read(pIUnkParam) ?? ValueList;
        }

        protected override void AttributeChanged(string attributeName, object attributeValue, object pIUnkParam)
        {
            if (attributeName == ParamAttributes.ValueList)
                ValueList = FkValueList.Split(attributeValue as string);
        }
    }
}
