/*
 * Parses a comma-separated string of three button section sizes, and carries a list-index event
 * payload.
 */
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public struct ThreePartiteButton
	{
		public double LeftPercent;
		public double CenterPercent;
		public double RightPercent;

		public ThreePartiteButton(string buttonSizes)
		{
			string[] arr = buttonSizes.Split(new[] { ',' });
			// Any part count other than three falls back to 25/50/25; for example "0.2,0.6" has
			// two parts. A non-numeric part among three throws FormatException instead.
			if (arr.Length == 3)
			{
				// Only the currency separator is set, but a fresh NumberFormatInfo already parses
				// numbers with '.'.
				var nf = new NumberFormatInfo { CurrencyDecimalSeparator = "." };
				LeftPercent = Convert.ToDouble(arr[0], nf);
				CenterPercent = Convert.ToDouble(arr[1], nf);
				RightPercent = Convert.ToDouble(arr[2], nf);
			}
			else
			{
				// Invalid config string - Set default 25%,50%,25%
				LeftPercent = 0.25;
				CenterPercent = 0.5;
				RightPercent = 0.25;
			}
		}
	}
}
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class ListIndexEventArgs : EventArgs
	{
		public int ListIndex { get; set; }

		public ListIndexEventArgs(int listIndex)
		{
			ListIndex = listIndex;
		}
	}
}
