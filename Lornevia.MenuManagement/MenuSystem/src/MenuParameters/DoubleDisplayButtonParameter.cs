/*
 * Handles a number parameter of type double. ToParameterType passes the computed value on
 * unchanged, so unlike the int and long variants it does no rounding.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A double parameter on a menu button.
    /// </summary>
    public class DoubleDisplayButtonParameter : NumberDisplayButtonParameter
    {
        public DoubleDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        public override string ParameterType
        {
            get { return "double"; }
        }

        protected override object ToParameterType(double value)
        {
            // The value is returned boxed as a double; fractions such as 0.25 survive.
            return value;
        }
    }
}
