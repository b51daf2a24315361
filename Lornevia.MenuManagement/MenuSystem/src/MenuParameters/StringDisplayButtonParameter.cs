/*
 * Sets a text parameter from typed text, a command text or its pick list, passing the text to the
 * proxy unchanged, with no number parsing and no multiplyFactor. Plus and minus only move the list
 * selection, and the min/max state comes from the list alone.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A text parameter on a menu button: plus and minus step through its list, wrapping round when
    /// the node says wrap="true".
    /// </summary>
    public class StringDisplayButtonParameter : DisplayButtonParameter
    {
        public StringDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        public override string ParameterType
        {
            get { return "string"; }
        }

        public override string InternalValue
        {
            get { return base.InternalValue; }
            // The base stores the text first, then every value is set on the proxy as is.
            set
            {
                base.InternalValue = value;
                parameter.Set(value);
            }
        }

        public override void Increment(Accelerate accelerate)
        {
            base.Increment(accelerate);
            StepList(1);
        }

        public override void Decrement(Accelerate accelerate)
        {
            base.Decrement(accelerate);
            StepList(-1);
        }

        /// <summary>
        /// A null command does nothing; any other text is set exactly as given.
        /// </summary>
        public override void DoCommand()
        {
            if (CommandText != null)
            {
                parameter.Set(CommandText);
            }
        }

        protected override void CheckMinMax()
        {
            CheckListMinMax(false);
        }

        /// <summary>
        /// A text value is shown as its own string, with no culture formatting.
        /// </summary>
        protected override string GetParameterText(object parameterValue)
        {
            return parameterValue.ToString();
        }

        protected override object MultiplyWithFactor(object parameterValue)
        {
            return parameterValue;
        }

        /// <summary>
        /// A missing or empty list leaves the selection as it is. With wrap and 3 items, index 2
        /// plus one gives 3 % 3 = 0. Without wrap, -1 or Count is passed to SelectIndex.
        /// </summary>
        private void StepList(int direction)
        {
            if (List == null || List.Count == 0)
                return;
            int index = List.SelectedIndex + direction;
            if (ShouldWrap)
                index = (index + List.Count) % List.Count;
            SelectIndex = index;
        }
    }
}
