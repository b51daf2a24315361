using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// One of the parameters a combined button (MenuItemWaterDepth) shows in turn: a number parameter
    /// that tells its changes through ValueChanged and reports whether it stepped.
    /// </summary>
    public class ButtonParameterList : DoubleDisplayButtonParameter, IParameterUser
    {
        public event EventHandler<ButtonParameterEventArgs> ValueChanged;

        public ButtonParameterList(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
            Advice(this);
        }

        public new bool Increment(Accelerate accelerate)
        {
            base.Increment(accelerate);
            return ParameterValue != null;
        }

        public new bool Decrement(Accelerate accelerate)
        {
            base.Decrement(accelerate);
            return ParameterValue != null;
        }

        public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
    }
}
