/*
 * Converts between the number a menu button shows and the value its parameter proxy holds, and
 * steps that value for the plus and minus buttons. MultiplyWithFactor multiplies a proxy value by
 * the node's multiplyFactor, and Unscaled divides by it before a value is set or compared with
 * minimum and maximum. Each derived type supplies ToParameterType, so every Set call hands the
 * proxy its own number type. Increment and Decrement call the base first and then Step, which
 * either moves the list selection or computes, clamps or wraps the new value.
 */
using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The stepping of the number parameters (int, long, double): a list parameter steps through its
    /// list; otherwise plus and minus add the step (in the shown unit, scaled by the accelerate
    /// factors) within minimum and maximum, wrapping round when the node says wrap="true". A
    /// free-running button only tells the core its button state and lets the core change the value.
    /// </summary>
    public abstract class NumberDisplayButtonParameter : DisplayButtonParameter
    {
        protected NumberDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        /// <summary>
        /// The number as the parameter's own type.
        /// </summary>
        protected abstract object ToParameterType(double value);

        /// <summary>
        /// The base stores the text first. Only text that parses as an invariant-culture number
        /// reaches the proxy, divided by multiplyFactor: "2.5" with factor 10 sets 0.25. Text that
        /// does not parse is stored but not set.
        /// </summary>
        public override string InternalValue
        {
            get { return base.InternalValue; }
            set
            {
                base.InternalValue = value;
                double number;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    parameter.Set(ToParameterType(Unscaled(number)));
                }
            }
        }

        /// <summary>
        /// Plus steps by +1 and reports the "Plus" button state; Decrement below does the same with
        /// -1 and "Minus".
        /// </summary>
        public override void Increment(Accelerate accelerate)
        {
            base.Increment(accelerate);
            Step(accelerate, 1, "Plus");
        }

        public override void Decrement(Accelerate accelerate)
        {
            base.Decrement(accelerate);
            Step(accelerate, -1, "Minus");
        }

        /// <summary>
        /// The command number is set as written, without Unscaled, unlike InternalValue. A null or
        /// non-numeric CommandText does nothing.
        /// </summary>
        public override void DoCommand()
        {
            double command;
            if (CommandText != null && double.TryParse(CommandText, NumberStyles.Float, CultureInfo.InvariantCulture, out command))
            {
                parameter.Set(ToParameterType(command));
            }
        }

        /// <summary>
        /// Returns early when CheckListMinMax returns true or there is no value. Both comparisons
        /// are inclusive, and the maximum is tested first. A value equal to the maximum is
        /// TopReached, and when minimum equals maximum that value is TopReached too.
        /// </summary>
        protected override void CheckMinMax()
        {
            if (CheckListMinMax(false) || ParameterValue == null)
                return;
            double value = Unscaled(Convert.ToDouble(ParameterValue, CultureInfo.InvariantCulture));
            if (MaximumValue != null && value >= Convert.ToDouble(MaximumValue, CultureInfo.InvariantCulture))
                PlusMinusState = PlusMinusState.TopReached;
            else if (MinimumValue != null && value <= Convert.ToDouble(MinimumValue, CultureInfo.InvariantCulture))
                PlusMinusState = PlusMinusState.BottomReached;
            else
                PlusMinusState = PlusMinusState.Active;
        }

        /// <summary>
        /// Invariant culture keeps a decimal point in the text whatever the UI culture is.
        /// </summary>
        protected override string GetParameterText(object parameterValue)
        {
            return Convert.ToString(parameterValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With no factor the value comes back unchanged. With a factor, the product is converted
        /// back to the parameter's own type, so an int parameter gets whatever ToParameterType
        /// makes of the product.
        /// </summary>
        protected override object MultiplyWithFactor(object parameterValue)
        {
            if (!MultiplyFactor.HasValue)
                return parameterValue;
            return ToParameterType(Convert.ToDouble(parameterValue, CultureInfo.InvariantCulture) * MultiplyFactor.Value);
        }

        /// <summary>
        /// With a list, the index moves by direction. With wrap, (index + Count) % Count takes the
        /// last item plus one to 0 and item 0 minus one to Count - 1. Without wrap, the
        /// out-of-range index is passed on unchanged.
        /// </summary>
        private void Step(Accelerate accelerate, int direction, string buttonState)
        {
            if (List != null)
            {
                int index = List.SelectedIndex + direction;
                if (ShouldWrap)
                    index = (index + List.Count) % List.Count;
                SelectIndex = index;
                return;
            }

            // SetAccelerate may change the step through ref. The button state is reported before
            // the early return, so a free-running button still tells the core its state but its
            // value is not changed here.
            double step = GetStep();
            SetAccelerate(accelerate, ref step);
            if (CanHaveFreeRunning)
                SetButtonState(accelerate, buttonState);
            if (FreeRunning || step == 0 || ParameterValue == null)
                return;

            // Going past a limit jumps to the opposite limit when wrapping, and no remainder is
            // carried; otherwise the value stops at the limit. For example, value 9, step 2,
            // minimum 0, maximum 10 gives 11, which becomes 0 with wrap or 10 without. Wrap needs
            // the opposite limit to be set.
            double value = Unscaled(Convert.ToDouble(ParameterValue, CultureInfo.InvariantCulture)) + direction * step;
            if (MaximumValue != null && value > Convert.ToDouble(MaximumValue, CultureInfo.InvariantCulture))
                value = ShouldWrap && MinimumValue != null ? Convert.ToDouble(MinimumValue, CultureInfo.InvariantCulture) : Convert.ToDouble(MaximumValue, CultureInfo.InvariantCulture);
            else if (MinimumValue != null && value < Convert.ToDouble(MinimumValue, CultureInfo.InvariantCulture))
                value = ShouldWrap && MaximumValue != null ? Convert.ToDouble(MaximumValue, CultureInfo.InvariantCulture) : Convert.ToDouble(MinimumValue, CultureInfo.InvariantCulture);
            parameter.Set(ToParameterType(value));
        }

        /// <summary>
        /// The value without the node's multiplyFactor.
        /// </summary>
        private double Unscaled(double value)
        {
            // A factor of 0 is treated as no factor, so the division never runs with 0.
            return MultiplyFactor.HasValue && MultiplyFactor.Value != 0 ? value / MultiplyFactor.Value : value;
        }
    }
}
