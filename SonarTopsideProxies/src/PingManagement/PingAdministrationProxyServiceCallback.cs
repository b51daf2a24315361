using System;
using System.Collections.Generic;
using System.Linq;

using Lornevia.WcfUtilities.Client;

using Lornevia.TopsideApiContracts.PingManagement ;

namespace SonarTopsideProxies.PingManagement
{
	using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
	using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

	// Local callback class
    internal class PingAdministrationProxyServiceCallback
    : ServiceCallbackBase
    , IPingAdministrationServiceCallback
    {
		/// <summary>
		/// Locked for add and remove; notifications iterate a copy taken under the lock.
		/// </summary>
		private List <IPingAdministrationServiceClient> _subscribers = new List <IPingAdministrationServiceClient> () ;

		public void NotifyPingTxConfigurationUpdated ( Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxConfigurations pingTxConfigurations, string hint)
		{
			// The console lines and the per-ping log lines are diagnostic output only; subscribers
			// are notified after them.
			System.Console.WriteLine ( "" ) ;
			System.Console.WriteLine ( "Selected Ping: " + pingTxConfigurations.SelectedPing ) ;
			System.Console.WriteLine ( "List of Pings:" ) ;
			foreach(PingTxConfiguration ptc in pingTxConfigurations.PingTxConfiguration)
			{
				// Frequency and PulseDuration are read with .Value, so a missing value throws
				// before any subscriber is notified. Pulse duration is formatted to four decimals.
				string txtConfiguration = ptc.PingName + " Freq: " + ptc.Frequency.Value + " Pulse duration: " + ptc.PulseDuration.Value.ToString("F4");
				LogMethodCallInfo(txtConfiguration);
			} // end - foreach

			foreach ( IPingAdministrationServiceClient subscriber in Subscribers () )
			{
				subscriber.NotifyPingTxConfigurationUpdated ( pingTxConfigurations, hint );
			} // end - foreach
		} // end - NotifyPingTxConfigurationUpdated
      
		public void NotifyAvailableFansUpdated ( string[] availableFans )
		{
			System.Console.WriteLine ( "" ) ;
			System.Console.WriteLine ( "List of Fans:" ) ;
			foreach ( string fan in availableFans )
			{
				LogMethodCallInfo ( fan ) ;

			} // end - foreach

			foreach ( IPingAdministrationServiceClient subscriber in Subscribers () )
			{
				subscriber.NotifyAvailableFansUpdated ( availableFans ) ;
			} // end - foreach
		} // end - NotifyAvailableFansUpdated
		
		public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
		{
			foreach(IPingAdministrationServiceClient subscriber in Subscribers())
			{
				subscriber.NotifyTxDelaysUpdated(pingTxDelays);
			} // end - foreach
		} // end - NotifyTxDelaysUpdated

		/// <summary>
		/// A copy of the subscribers taken under the lock, so a notification can iterate it while
		/// others add or remove.
		/// </summary>
		private IPingAdministrationServiceClient [ ] Subscribers ()
		{
			lock ( _subscribers )
			{
				return _subscribers.ToArray () ;
			}
		}

		public void AddSubscriber(IPingAdministrationServiceClient subscriber)
		{
			lock ( _subscribers )
			{
				_subscribers.Add(subscriber);
			}
		} // end - AddSubscriber

		public void RemoveSubscriber(IPingAdministrationServiceClient subscriber)
		{
			lock ( _subscribers )
			{
				_subscribers.Remove(subscriber);
			}
		} // end - RemoveSubscriber

		public int SubscriberCount
		{
			get
			{
				return ( _subscribers.Count ) ;
			} // end - get
		} // end - SubscriberCount
	} // end - class
} // end - namespace
