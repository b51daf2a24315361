/*
 * Makes an on/off parameter on a menu button, always writing 0 or 1 to the parameter proxy. Each
 * override lets the base class run first and then sets the proxy itself. Plus and minus force 1
 * and 0; when wrap is on, either one flips the current value instead. CheckMinMax enables only the
 * button that would still change the value, unless the list check handles the state.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// An on/off parameter on a menu button, carried as 0 and 1: plus sets 1 and minus sets 0, or
    /// either toggles when the node says wrap="true".
    /// </summary>
    public class BoolDisplayButtonParameter : DisplayButtonParameter
    {
        public BoolDisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
        }

        public override string ParameterType
        {
            get { return "bool"; }
        }

        public override string InternalValue
        {
            get { return base.InternalValue; }
            set
            {
                base.InternalValue = value;
                // The proxy gets 1 only for the exact texts "1" or "true", so "True" or "yes" set
                // 0.
                parameter.Set(value == "1" || value == "true" ? 1 : 0);
            }
        }

        public override void Increment(Accelerate accelerate)
        {
            base.Increment(accelerate);
            // With wrap on, 1 - IntValue flips the value, so 0 becomes 1 and 1 becomes 0. Without
            // wrap, plus always sets 1, even when the value is already 1.
            parameter.Set(ShouldWrap ? 1 - IntValue : 1);
        }

        public override void Decrement(Accelerate accelerate)
        {
            base.Decrement(accelerate);
            parameter.Set(ShouldWrap ? 1 - IntValue : 0);
        }

        public override void DoCommand()
        {
            if (CommandText != null)
            {
                // A null CommandText leaves the parameter unchanged.
                parameter.Set(CommandText == "1" || CommandText == "true" ? 1 : 0);
            }
        }

        protected override void CheckMinMax()
        {
            if (!CheckListMinMax(true))
            {
                // A value of 0 leaves only plus active, since only plus can move it to 1. Any
                // other value leaves only minus active.
                PlusMinusState = IntValue == 0 ? PlusMinusState.PlusActive : PlusMinusState.MinusActive;
            }
        }

        protected override string GetParameterText(object parameterValue)
        {
            return Convert.ToString(parameterValue);
        }

        protected override object MultiplyWithFactor(object parameterValue)
        {
            return parameterValue;
        }

        private int IntValue
        {
            // Any nonzero value counts as 1, so 5 reads as on, and a null value reads as off. This
            // keeps the 1 - IntValue flip inside 0 and 1.
            get { return ParameterValue == null ? 0 : (Convert.ToInt32(ParameterValue) != 0 ? 1 : 0); }
        }
    }
}
