/*
 * Event payload carrying one button's display and input state, with every value fixed at
 * construction through private setters or a readonly field.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class ButtonParameterEventArgs : EventArgs
	{
		/// <summary>
		/// The empty default is always overwritten by the constructor, so Value is null whenever
		/// null is passed in.
		/// </summary>
		private readonly string _parameterValue = "";

		public ButtonParameterEventArgs(bool visible, bool enabled, bool locked, bool blink, InputStatus inputStatus, string parameterValue, string unit, int selectedIndex, PlusMinusState plusMinus, bool isDefaultValue, bool changedSign, bool applyToAll, string titleTail)
		{
			Visible = visible;
			Enabled = enabled;
			Locked = locked;
			Blink = blink;
			InputStatus = inputStatus;
			_parameterValue = parameterValue;
			Unit = unit;
			SelectedIndex = selectedIndex;
			PlusMinus = plusMinus;
			IsDefaultValue = isDefaultValue;
			ChangedSign = changedSign;
			ApplyToAll = applyToAll;
			TitleTail = titleTail;
		}

		public PlusMinusState PlusMinus { get; private set; }

		public bool Enabled { get; private set; }

		public bool Visible { get; private set; }

		public InputStatus InputStatus { get; private set; }

		public bool Locked { get; private set; }

		public bool Blink { get; private set; }

		/// <summary>
		/// Joins value and unit with one space, so an empty unit leaves a trailing space: value
		/// "12" with unit "" gives "12 ".
		/// </summary>
		public string ValueWithUnit { get { return _parameterValue + " " + Unit; } }

		public string Value { get { return _parameterValue; } }

		public string Unit { get; private set; }

		public int SelectedIndex { get; private set; }

		public bool IsDefaultValue { get; private set; }

		public bool ChangedSign { get; private set; }

		public bool ApplyToAll { get; private set; }

		public string TitleTail { get; private set; }
	}
}
