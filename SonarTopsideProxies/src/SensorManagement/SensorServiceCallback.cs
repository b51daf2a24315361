using System;
using System.Collections.Generic;
using System.Linq;



using Lornevia.TopsideApiContracts.SensorManagement;

namespace SonarTopsideProxies.SensorManagement
{
	using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

	using Lornevia.WcfUtilities.Client;

	/// <summary>
	/// Relays sensor status notices from the service to every registered subscriber; the subscriber
	/// list is locked for add, remove and count.
	/// </summary>
	internal class SensorServiceCallback : ServiceCallbackBase, ISensorServiceClient
	{
		private readonly List <ISensorStatusSubscriber> _subscribers = new List <ISensorStatusSubscriber> ();

		public void NewSensorStatus ( int messageCount , int status )
		{
			try
			{
				// Delivery runs on a scheduled task, so this callback returns without waiting for
				// subscribers, and an exception thrown by a subscriber is not caught by the catch
				// below.
				ScheduleAsyncHandlingOfTask
				(
					() =>
					{
						// A copy of the list is taken under the lock that AddSubscriber and
						// RemoveSubscriber take, and the copy is iterated.
						ISensorStatusSubscriber[] snapshot ;
						lock ( _subscribers )
						{
							snapshot = _subscribers.ToArray () ;
						}
						foreach ( ISensorStatusSubscriber subscriber in snapshot )
						{
							subscriber.NewSensorStatus ( messageCount , status );
						} // end - foreach

						return ;
					}
				) ;
			} // end - try
			catch ( Exception e )
			{
				LogMessage ( "ComPortsUpdated failed: " + e.Message ) ;
			} // end - catch
		} // end - method

		/// <summary>
		/// Duplicates are not checked, so a subscriber added twice is notified twice per status.
		/// </summary>
		public bool AddSubscriber ( ISensorStatusSubscriber subscriber )
		{
			lock ( _subscribers )
			{
				_subscribers.Add ( subscriber ) ;

				return ( true ) ;
			}
		} // end - method

		/// <summary>
		/// Removes one occurrence only; returns false when the subscriber was not registered.
		/// </summary>
		public bool RemoveSubscriber ( ISensorStatusSubscriber subscriber )
		{
			lock ( _subscribers )
			{
				// See if the subscriber is in the list
				if ( _subscribers.Contains ( subscriber ) )
				{
					_subscribers.Remove ( subscriber ) ;

					return ( true ) ;
				} // end - if
			}

			return ( false ) ;
		} // end - override

		public int SubscriberCount
		{
			get
			{
				lock ( _subscribers )
				{
					return ( _subscribers.Count ) ;
				}
			}
		} // end - subscriberCount

	} // end - class
} // end - namespace
