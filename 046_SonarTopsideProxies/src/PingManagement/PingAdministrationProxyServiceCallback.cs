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
		/// Not locked. Adds and removes made while a notification is being delivered can make the
		/// foreach loops throw.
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

			foreach ( IPingAdministrationServiceClient subscriber in _subscribers )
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

			foreach ( IPingAdministrationServiceClient subscriber in _subscribers )
			{
				subscriber.NotifyAvailableFansUpdated ( availableFans ) ;
			} // end - foreach
		} // end - NotifyAvailableFansUpdated
		
		public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
		{
			foreach(IPingAdministrationServiceClient subscriber in _subscribers)
			{
				subscriber.NotifyTxDelaysUpdated(pingTxDelays);
			} // end - foreach
		} // end - NotifyTxDelaysUpdated

		public void AddSubscriber(IPingAdministrationServiceClient subscriber)
		{
			_subscribers.Add(subscriber);
		} // end - AddSubscriber

		public void RemoveSubscriber(IPingAdministrationServiceClient subscriber)
		{
			_subscribers.Remove(subscriber);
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
