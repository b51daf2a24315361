using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using Lornevia.CommonAndInterfaces.Interop.EngineeringUnit;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// One engineering unit (e.g. "Depth") as the display shows it: converts internal values to
    /// the unit the operator selected and formats them. The selection and the conversion come
    /// from the core's unit of that type (IGlobalDisplayCtrl.GetUnitPtr); without one, values
    /// are shown as they are and without a unit. Subscribers are told "UnitChange" when another
    /// unit is selected.
    /// </summary>
    public class EngineeringUnit : IEngineeringUnit, IEngUnitObserver
    {
        private const string UnitChangeEvent = "UnitChange";

        private readonly IEngUnit _engUnit;
        private readonly ILanguageManager _languageManager;
        private SubscriptionDataChanged _subscribers;

        /// <param name="unitType">The unit type, e.g. "Depth".</param>
        /// <param name="serviceProvider">An IServiceLocator, or the integrator or another IServiceProvider.</param>
        /// <param name="format">The number format of the shown values.</param>
        public EngineeringUnit(string unitType, object serviceProvider, string format = "F1")
        {
            UnitType = unitType;
            BaseFormat = format;
            IServiceLocator locator = serviceProvider as IServiceLocator ?? new ServiceLocator(serviceProvider);
            _languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            var globalDisplay = locator.LocateService(typeof(IGlobalDisplayCtrl)) as IGlobalDisplayCtrl;
            if (globalDisplay != null)
            {
                object unit;
                globalDisplay.GetUnitPtr(unitType, out unit);
                _engUnit = unit as IEngUnit;
            }
            if (_engUnit != null)
            {
                _engUnit.Attach(this);
            }
        }

        /// <summary>
        /// The name of the selected unit; empty without the core's unit.
        /// </summary>
        public string Unit
        {
            get
            {
                string unit = null;
                if (_engUnit != null)
                {
                    _engUnit.GetCurrentMenuText(out unit);
                }
                return unit ?? string.Empty;
            }
        }

        public string UnitType { get; private set; }

        /// <summary>
        /// Set by callers that show range values.
        /// </summary>
        public bool IsRange { get; set; }

        /// <summary>
        /// The number format of the shown values, e.g. "F1".
        /// </summary>
        public string BaseFormat { get; set; }

        /// <summary>
        /// Selects the unit with the given index among the units of this type.
        /// </summary>
        public void SetUnit(short unitId)
        {
            if (_engUnit == null)
            {
                return;
            }
            object units;
            _engUnit.EnumUnits(out units);
            var names = units as IEnumString;
            if (names == null)
            {
                return;
            }
            var name = new string[1];
            names.Reset();
            if (unitId >= 0 && names.Skip(unitId) == 0 && names.Next(1, name, IntPtr.Zero) == 0)
            {
                _engUnit.SelectUnit(name[0]);
            }
        }

        public double DisplayValue(double internalValue)
        {
            if (_engUnit == null)
            {
                return internalValue;
            }
            double displayValue;
            _engUnit.DisplayValue(internalValue, out displayValue);
            return displayValue;
        }

        public double InternalValue(double displayValue)
        {
            if (_engUnit == null)
            {
                return displayValue;
            }
            double internalValue;
            _engUnit.InternalValue(displayValue, out internalValue);
            return internalValue;
        }

        public string DisplayValueWithUnit(double internalValue)
        {
            string unit = DisplayUnit(Unit);
            string value = DisplayValueWithoutUnit(internalValue);
            return string.IsNullOrEmpty(unit) ? value : value + " " + unit;
        }

        /// <summary>
        /// The value in the selected unit, formatted with BaseFormat; internalValue is a number or
        /// its invariant text.
        /// </summary>
        public string DisplayValueWithoutUnit(object internalValue)
        {
            return DisplayValue(Convert.ToDouble(internalValue, CultureInfo.InvariantCulture)).ToString(BaseFormat);
        }

        /// <summary>
        /// The text shown for a unit name, in the current language when a language manager is
        /// found.
        /// </summary>
        public string DisplayUnit(string unit)
        {
            if (_languageManager == null || string.IsNullOrEmpty(unit))
            {
                return unit;
            }
            return _languageManager.GetString(unit) ?? unit;
        }

        /// <summary>
        /// Values between the two (internal) limits that are round numbers in the selected unit,
        /// about nDesiredSplit divisions apart (a step of 1, 2 or 5 times a power of ten); they
        /// are returned as internal values, and their count is returned.
        /// </summary>
        public short NiceValues(double dLowLimit, double dHighLimit, short nDesiredSplit, out double[] psaValues)
        {
            double low = DisplayValue(dLowLimit);
            double high = DisplayValue(dHighLimit);
            if (low > high)
            {
                double swap = low;
                low = high;
                high = swap;
            }
            var values = new List<double>();
            double step = NiceStep((high - low) / Math.Max((short)1, nDesiredSplit));
            if (step > 0)
            {
                double first = Math.Ceiling(low / step);
                for (int i = 0; (first + i) * step <= high + step * 1e-9; i++)
                {
                    values.Add(InternalValue((first + i) * step));
                }
            }
            psaValues = values.ToArray();
            return (short)psaValues.Length;
        }

        public void Subscribe(SubscriptionDataChanged subscriber)
        {
            _subscribers += subscriber;
        }

        public void CloseSubscription(SubscriptionDataChanged subscriber)
        {
            _subscribers -= subscriber;
        }

        void IEngUnitObserver.NotifyUnitChanged()
        {
            var subscribers = _subscribers;
            if (subscribers != null)
            {
                subscribers(this, new EventSubscriptionArgs(UnitChangeEvent, Unit));
            }
        }

        private static double NiceStep(double rawStep)
        {
            if (rawStep <= 0 || double.IsNaN(rawStep) || double.IsInfinity(rawStep))
            {
                return 0;
            }
            double power = Math.Pow(10, Math.Floor(Math.Log10(rawStep)));
            double fraction = rawStep / power;
            double nice = fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10;
            return nice * power;
        }
    }
}
