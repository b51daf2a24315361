/*
 * Event payload holding a name and an arbitrary extra object, both set in the constructor and
 * exposed read-only.
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class EventSubscriptionArgs : EventArgs
	{
		String name;
		object extraInformation;

		public string Name
		{
			get { return name; }
		}

		public object ExtraInformation
		{
			get { return extraInformation; }
		}

		public EventSubscriptionArgs(String theName, object extraInformation)
		{
			name = theName;
			this.extraInformation = extraInformation;

		}
	}
}
