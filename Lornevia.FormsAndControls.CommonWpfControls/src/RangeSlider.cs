using System;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// A headed slider over a table of range values (in the display unit) that edits one depth
    /// parameter: each thumb position is one table entry, and the value is shown with its unit.
    /// </summary>
    public class RangeSlider : HeaderedContentControl
    {
        private readonly Slider _slider = new Slider();
        private readonly TextBlock _valueText = new TextBlock();
        private DoubleParameterProxy _parameter;
        private IEngineeringUnit _unit;
        private double[] _table = new double[0];
        private bool _updating;

        public RangeSlider()
        {
            _slider.Minimum = 0;
            _slider.TickFrequency = 1;
            _slider.IsSnapToTickEnabled = true;
            _slider.ValueChanged += Slider_ValueChanged;
            DockPanel.SetDock(_valueText, Dock.Right);
            var panel = new DockPanel();
            panel.Children.Add(_valueText);
            panel.Children.Add(_slider);
            Content = panel;
        }

        /// <summary>
        /// When true, a parameter value between two table entries is moved to the nearest entry.
        /// </summary>
        public bool FollowTable { get; set; }

        /// <summary>
        /// Sets the header and the parameter the slider edits.
        /// </summary>
        public void Initialize(string header, DoubleParameterProxy parameter)
        {
            Header = header;
            _parameter = parameter;
            _parameter.ValueChangeEvent += Parameter_ValueChangeEvent;
        }

        /// <summary>
        /// Sets the table of values (in the unit's display unit) the thumb steps through.
        /// </summary>
        public void SetValues(double[] table, IEngineeringUnit unit)
        {
            _table = table;
            _unit = unit;
            _updating = true;
            _slider.Maximum = Math.Max(0, table.Length - 1);
            _updating = false;
            ShowValue();
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_updating || _parameter == null || _table.Length == 0)
            {
                return;
            }
            double displayValue = _table[(int)Math.Round(_slider.Value)];
            _parameter.SetValue(_unit != null ? _unit.InternalValue(displayValue) : displayValue);
            ShowValue();
        }

        private void Parameter_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(ShowValue));
                return;
            }
            ShowValue();
        }

        /// <summary>
        /// Puts the thumb on the table entry nearest the parameter's value and shows the value.
        /// </summary>
        private void ShowValue()
        {
            if (_parameter == null || _table.Length == 0)
            {
                return;
            }
            double value = _parameter.GetValue();
            double displayValue = _unit != null ? _unit.DisplayValue(value) : value;
            int nearest = 0;
            for (int i = 1; i < _table.Length; i++)
            {
                if (Math.Abs(_table[i] - displayValue) < Math.Abs(_table[nearest] - displayValue))
                {
                    nearest = i;
                }
            }
            _updating = true;
            _slider.Value = nearest;
            _updating = false;
            if (FollowTable && _table[nearest] != displayValue)
            {
                value = _unit != null ? _unit.InternalValue(_table[nearest]) : _table[nearest];
                _parameter.SetValue(value);
            }
            _valueText.Text = _unit != null ? _unit.DisplayValueWithUnit(value) : value.ToString();
        }
    }
}
