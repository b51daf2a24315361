/*
 * Event payload carrying untyped minimum and maximum bounds, both set at construction and
 * read-only.
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class ParameterValidationEventArgs : EventArgs
	{
		public ParameterValidationEventArgs(object minimum, object maximum)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		public object Minimum { get; private set; }

		public object Maximum { get; private set; }
	}
}
