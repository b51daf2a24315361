/*
 * Handles a number parameter of type long, reported as type "long". ToParameterType rounds the
 * computed double to the nearest whole number before the cast.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A long parameter on a menu button.
    /// </summary>
    public class LongLongDisplayButtonParameter : NumberDisplayButtonParameter
    {
        public LongLongDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        public override string ParameterType
        {
            get { return "long"; }
        }

        protected override object ToParameterType(double value)
        {
            // Halves round to even, so 2.5 gives 2. Because values pass through a double, not
            // every long above 2^53 can be reached exactly.
            return (long)Math.Round(value);
        }
    }
}
