/*
 * Client-side proxy that forwards ping administration calls to a remote IPingAdministrationService
 * and passes its notifications on to local subscribers. ConnectToServer must run first, because it
 * creates the callback that the subscriber methods read. The server subscription is counted over
 * local subscribers: adding the first subscriber opens it, and removing the last one closes it.
 */
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

using Lornevia.TopsideApiContracts.PingManagement ;

namespace SonarTopsideProxies.PingManagement
{
	using System;

	// Parent client class - handles new clients and propagate these to sub-services
	[ServiceProxyBehavior]
	public class PingAdministrationProxy
	: IntranetProxyBase <IPingAdministrationService>
	, IPingAdministration
	{
		// Service callback
		private PingAdministrationProxyServiceCallback _callback ;
		
		/// <summary>
		/// A Terminate failure marks the proxy faulted and is logged, then rethrown, so the caller
		/// still gets the original exception.
		/// </summary>
		public override void Shutdown ()
		{
			try
			{
				Terminate () ;
			}
			catch ( Exception exception )
			{
				SetServiceFaulted() ;
				LogMessage ( "Shutdown failed: " + exception.Message ) ;

				throw ;
			}
		} // end - shutdown

		public override void ConnectToServer ( string baseAddress )
		{
			// Setup connection to PingAdministration service.
			_callback = new PingAdministrationProxyServiceCallback () ;
			// A new callback replaces any earlier one, so subscribers held by the previous
			// callback are not carried over.
			Initialize ( _callback , baseAddress )  ;
		} // end - ConnectServices

		public void SubscribePingAdministration ()
		{
			try
			{
				Service.SubscribePingAdministration () ;
			}
			catch ( Exception exception )
			{
				SetServiceFaulted() ;
				LogMessage ( "SubscribePingAdministration failed: " + exception.Message ) ;

				throw ;
			}
		} // end - method

		public void UnsubscribePingAdministration ()
		{
			try
			{
				Service.UnsubscribePingAdministration () ;
			}
			catch ( Exception exception )
			{
				SetServiceFaulted() ;
				LogMessage ( "UnsubscribePingAdministration failed: " + exception.Message ) ;

				throw ;
			}
		} // end - method

		public string AddPing(string transceiverName, string pingName)
		{
			LogMethodCallInfo("New ping added...") ;
			
			// AddPing and the calls below it have no catch, so a failed call reaches the caller
			// without marking the proxy faulted.
			return Service.AddPing(transceiverName, pingName);
		} // end - method

		public bool DeletePing( string pingName )
		{
			return Service.DeletePing( pingName ) ;
		} // end - method

		public bool MovePingBack( string pingName )
		{
			return Service.MovePingBack( pingName ) ;
		} // end - method

		public bool MovePingForward( string pingName )
		{
			return Service.MovePingForward( pingName ) ;
		} // end - method


		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes. TransceiverPingInfo [ ] GetPingTypes ()
		{
			return Service.GetPingTypes () ;
		}

		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxConfigurations GetPingTxConfigurations ()
		{
			return Service.GetPingTxConfigurations () ;
		}

		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxDelay [ ] GetPingTxDelays ()
		{
			return Service.GetPingTxDelays () ;
		}

		public string[] FanNames
		{
			get
			{
				return Service.FanNames ;
			} // end - get
		} // end - FanNames

		public string [ ] DatasetNames
		{
			get
			{
				return Service.DatasetNames ;
			} // end - get
		} // end - DatasetNames

		public string SelectedPingName
		{
			get
			{
				return Service.SelectedPingName ;
			} // end - get

			set
			{
				Service.SelectedPingName = value ;
			} // end - set
		} // end - selectedPingName

		/// <summary>
		/// The server subscription is opened only for the first local subscriber. If that call
		/// throws, the exception propagates and the subscriber is not added. Adding the same
		/// subscriber twice keeps two entries.
		/// </summary>
		public bool SubscribePingAdministration ( IPingAdministrationServiceClient theSubscriber )
		{
			if ( _callback.SubscriberCount == 0 )
			{
				SubscribePingAdministration () ;
			} // end - if

			_callback.AddSubscriber ( theSubscriber ) ;

			return ( true ) ;
		} // end - SubscribePingAdministration

		/// <summary>
		/// This removes one matching entry. When none remain, the server subscription is closed,
		/// and that also happens for an unknown subscriber while the list is already empty.
		/// </summary>
		public bool UnsubscribePingAdministration( IPingAdministrationServiceClient theSubscriber )
		{
			_callback.RemoveSubscriber ( theSubscriber ) ;

			if ( _callback.SubscriberCount == 0 )
			{
				UnsubscribePingAdministration () ;
			} // end - if

			return( true ) ;
		} // end - method

  } // end - local class

} // end - namespace
