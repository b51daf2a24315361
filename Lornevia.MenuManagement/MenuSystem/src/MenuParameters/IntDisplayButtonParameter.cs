/*
 * Handles a number parameter of type int, reported as type "int". ToParameterType rounds the
 * computed double to the nearest whole number before the cast.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A int parameter on a menu button.
    /// </summary>
    public class IntDisplayButtonParameter : NumberDisplayButtonParameter
    {
        public IntDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        public override string ParameterType
        {
            get { return "int"; }
        }

        protected override object ToParameterType(double value)
        {
            // Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(value);
        }
    }
}
