/*
 * Client-side proxy for a remote IPingConfigurationService. It reads and updates ping Rx, Tx and
 * transceiver configurations, sets bearing and tilt, and passes change notifications to local
 * subscribers through its callback. ConnectToServer must be called before the subscriber methods,
 * because it creates the callback they use. The server subscription is counted over local
 * subscribers, as in the administration proxy. Here, though, failures to subscribe, unsubscribe,
 * shut down or read the status are logged and swallowed instead of rethrown.
 */
using System;

using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

using Lornevia.TopsideApiContracts.PingManagement ;

namespace SonarTopsideProxies.PingManagement
{
	using Lornevia.WcfUtilities.Base;
	using Lornevia.WcfUtilities.Intranet;

	// Parent client class - handles new clients and propagate these to sub-services
	[ServiceProxyBehavior]
	public class PingConfigurationProxy
	: IntranetProxyBase <IPingConfigurationService>
	, IPingConfiguration
	{
		private PingConfigurationProxyServiceCallback _callback ;

		/// <summary>
		/// Failures are marked and logged but not rethrown, so a Terminate failure does not reach
		/// the caller.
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
				LogMessage ( "UnsubscribePingConfigurationChanges failed: " + exception.Message ) ;
			}
		} // end - shutdown

		public override void ConnectToServer ( string baseAddress )
		{
			// Setup connection to the services
			_callback = new PingConfigurationProxyServiceCallback () ;
			Initialize ( _callback , baseAddress ) ;
		} // end - ConnectServices

		/// <summary>
		/// The exception is swallowed, so callers such as the subscriber overload cannot tell
		/// whether the server subscription succeeded.
		/// </summary>
		public void SubscribePingConfigurationChanges ()
		{
			try
			{
				Service.SubscribePingConfigurationChanges () ;
			}
			catch ( Exception exception )
			{
				SetServiceFaulted() ;
				LogMessage ( "SubscribePingConfigurationChanges failed: " + exception.Message ) ;
			}
		} // end - method

		public void UnsubscribePingConfigurationChanges ()
		{
			try
			{
				Service.UnsubscribePingConfigurationChanges () ;
			}
			catch ( Exception exception )
			{
				SetServiceFaulted() ;
				LogMessage ( "UnsubscribePingConfigurationChanges failed: " + exception.Message ) ;
			}
		} // end - method

		/// <summary>
		/// The getters and updates below forward directly with no catch. Their exceptions reach the
		/// caller and do not mark the proxy faulted.
		/// </summary>
		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.RxConfigurationMode GetCurrentRxConfigurationMode()
		{
			return Service.GetCurrentRxConfigurationMode() ;
		}

		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ConfigurationData GetFanConfiguration()
		{
			return Service.GetFanConfiguration();
		}
		
		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes. PingRxConfigurations GetPingRxConfigurations ()
		{
			return Service.GetPingRxConfigurations();
		}
		
		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxConfigurations GetPingTxConfigurations ()
		{
			return Service.GetPingTxConfigurations() ;
		}
		
		public Lornevia.CommonAndInterfaces.TopsideApiDataTypes. TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration ()
		{
			return Service.GetTransceiverBasedRxConfiguration();
		}
		
		/// <summary>
		/// The hint string is passed to the service unchanged, and the bool result is whatever the
		/// service returns.
		/// </summary>
		public bool UpdatePingRxConfiguration( Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingRxConfigurations pingRxConfigurations, string hint )
		{
			return Service.UpdatePingRxConfiguration( pingRxConfigurations, hint ) ;
		} // end - UpdatePingRxConfiguration
		
		public bool UpdatePingTxConfiguration( Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxConfigurations pingTxConfigurations, string hint )
		{
			return Service.UpdatePingTxConfiguration( pingTxConfigurations, hint ) ;
		} // end - UpdatePingTxConfiguration
		
		public bool UpdateTransceiverBasedRxConfiguration ( Lornevia.CommonAndInterfaces.TopsideApiDataTypes.TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint )
		{
			return Service.UpdateTransceiverBasedRxConfiguration ( transceiversBasedRxConfiguration, hint ) ;
		} // end - UpdateTransceiverBasedRxConfiguration

		public string SelectedPingName
		{
			get
			{
				return "" ;
			} // end - get

			set
			{

			} // end - set
		} // end - selectedPingName

		/// <summary>
		/// On any failure the proxy is marked faulted and an empty string is returned instead of an
		/// exception.
		/// </summary>
		public string StatusText
		{
			get
			{
				try
				{
					return ( Service.GetStatusText () ) ;
				} // end - try
				catch ( Exception exception )
				{
					SetServiceFaulted () ;
					LogMessage ( "StatusText failed: " + exception.Message ) ;
				} // end - catch

				return ( "" ) ;
			} // end - get
		} // end - StatusText

		/// <summary>
		/// The first local subscriber opens the server subscription. That call swallows errors, so
		/// the subscriber is added even if the server subscription failed, and later subscribers do
		/// not retry it.
		/// </summary>
		public bool SubscribePingConfigurationChanges ( IPingConfigurationServiceClient theSubscriber )
		{
			if ( _callback.SubscriberCount == 0 )
			{
				SubscribePingConfigurationChanges () ;
			} // end - if

			_callback.AddSubscriber ( theSubscriber ) ;

			return ( true ) ;
		} // end - SubscribePingConfigurationChanges

		/// <summary>
		/// This removes one matching entry. Once the count is zero the server subscription is
		/// closed, which also happens for a never-added subscriber when the list is already empty.
		/// </summary>
		public bool UnsubscribePingConfigurationChanges ( IPingConfigurationServiceClient theSubscriber )
		{
			_callback.RemoveSubscriber ( theSubscriber ) ;

			if ( _callback.SubscriberCount == 0 )
			{
				UnsubscribePingConfigurationChanges () ;
			} // end - if

			return ( true ) ;
		} // end - method

		/// <summary>
		/// The bearing and tilt setters forward their values unchanged and have no catch. The audio
		/// variants take no ping name.
		/// </summary>
		public void SetBearing(string pingName, double bearingHcs)
		{
			Service.SetBearing(pingName, bearingHcs) ;
		}

		public void SetTilt(string pingName, double tiltHcs)
		{
			Service.SetTilt(pingName, tiltHcs);
		}

		public void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs)
		{
			Service.SetBearingAndTilt(pingName, bearingHcs, tiltHcs);
		}

		public void SetAudioBearing(double bearingHcs)
		{
			Service.SetAudioBearing(bearingHcs);
		} // end - method 

		public void SetAudioTilt(double tiltHcs)
		{
			Service.SetAudioTilt(tiltHcs);
		} // end - method
	} // end - local class
} // end - namespace
