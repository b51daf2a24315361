/*
 * Edits BOOTP server settings. Four parameter proxies (active flag, host range bounds, local IP)
 * are bound to configuration paths in OnAcquireServices. The adapter-to-client map comes from
 * IBootpServer as one separator-delimited string and is parsed into IpPair rows. Proxy change
 * events refresh bindings and, for changes tagged ChangeType.Me, set HasChanges; most IpPair edits
 * set it through the parent. OnAcceptChanges joins the kept pairs back into one string and writes
 * it to the server only when it differs from what was read, and IpSubnetMap returns null until
 * OnAcquireServices has located the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.BootpDialog
{
	public class BootpSetupViewModel : FormControlViewModel, IBootpServerViewModel
	{
		#region property attributes

		private IBootpServer _bootpServer;
		private readonly IntParameterProxy _bootpActive = new IntParameterProxy();
		private readonly IntParameterProxy _minHostIp = new IntParameterProxy();
		private readonly IntParameterProxy _maxHostIp = new IntParameterProxy();
		private readonly StringParameterProxy _localIp = new StringParameterProxy();
		/// <summary>
		/// This holds the map string last read from the server with trailing separators trimmed;
		/// OnAcceptChanges compares against it to skip an unchanged write.
		/// </summary>
		private string _ipPairString;
		private string _hostIpRange = "";
		private ObservableCollection<IpPair> _ipPairCollection;
		#endregion

		public BootpSetupViewModel(IFormService formService)
			: base(formService)
		{
			HelpId = "transceiver_ip_address.html";
			Name = "BootpSetupViewModel";
			_ipPairCollection = new ObservableCollection<IpPair>();
		}

		public int BootpActive
		{
			get { return _bootpActive.GetValue(); }
			set { _bootpActive.SetValue(value); }
		}

		public int MinHostIp
		{
			get { return _minHostIp.GetValue(); }
			set
			{
				_minHostIp.SetValue(value);
				OnPropertyChanged("MaxHostIpLowerLimit");
				OnPropertyChanged("HostIpRange");
			}
		}

		/// <summary>
		/// Each limit reports the opposite bound, so the inputs limit each other: min can rise to
		/// the current max, and max can fall to the current min.
		/// </summary>
		public int MinHostIpUpperLimit
		{
			get { return _maxHostIp.GetValue(); }
		}

		public int MaxHostIp
		{
			get { return _maxHostIp.GetValue(); }
			set
			{
				_maxHostIp.SetValue(value);
				OnPropertyChanged("MinHostIpUpperLimit");
				OnPropertyChanged("HostIpRange");
			}
		}

		public int MaxHostIpLowerLimit
		{
			get { return _minHostIp.GetValue(); }
		}

		/// <summary>
		/// Each read rebuilds the list from the server string unless there are unsaved changes, in
		/// which case the current pairs are kept.
		/// </summary>
		public ObservableCollection<IpPair> IpSubnetMap
		{
			get
			{
				if (_bootpServer == null)
					return null;

				if (HasChanges && _ipPairCollection.Count > 0)
				{
					// A new collection with the same pairs lets bindings pick up the current range.
					_ipPairCollection = new ObservableCollection<IpPair>(_ipPairCollection);
					return _ipPairCollection;
				}

				var rawIpPairString = _bootpServer.IpSubnetMap;

				// Trimming keeps Split from producing an empty last entry. Entries that still fail
				// to parse leave AdapterIp empty and are skipped below.
				rawIpPairString = rawIpPairString.TrimEnd(ParamAttributes.ValueListSeparator.ToCharArray());

				_ipPairString = rawIpPairString;

				var rawIpPairs = new List<string>(rawIpPairString.Split(ParamAttributes.ValueListSeparator.ToCharArray()));

				var ipPairList = new List<IpPair>();
				foreach (string rawIpPair in rawIpPairs)
				{
					var pair = new IpPair(rawIpPair, this) { HostIpRange = _hostIpRange };
					if (string.IsNullOrEmpty(pair.AdapterIp))
						continue;
					ipPairList.Add(pair);
				}

				// Active adapters come first, and within each group pairs are ordered by the first
				// client octet. For example, (passive, 10), (active, 192), (active, 172) sorts to
				// (active, 172), (active, 192), (passive, 10).
				ipPairList.Sort(delegate(IpPair x, IpPair y)
				{
					if (!x.AdapterIsActive && !y.AdapterIsActive)
					{
						if (x.BootpClientIp1 > y.BootpClientIp1) return 1;
						return x.BootpClientIp1 < y.BootpClientIp1 ? -1 : 0;
					}
					if (!x.AdapterIsActive && y.AdapterIsActive)
					{
						return 1;
					}
					if (x.AdapterIsActive && !y.AdapterIsActive)
					{
						return -1;
					}
					if (x.BootpClientIp1 > y.BootpClientIp1) return 1;
					return x.BootpClientIp1 < y.BootpClientIp1 ? -1 : 0;
				});

				_ipPairCollection.Clear();
				_ipPairCollection = new ObservableCollection<IpPair>(ipPairList);

				return _ipPairCollection;
			}
			set
			{
				_ipPairCollection = value;
				OnPropertyChanged("IpSubnetMap");
			}
		}

		/// <summary>
		/// With min 100 and max 200 this gives "100 - 200", written to every current pair and kept
		/// for pairs parsed later.
		/// </summary>
		private void UpdateHostIpRange()
		{
			_hostIpRange = _minHostIp.GetValue() + " - " + _maxHostIp.GetValue();

			foreach (IpPair pair in _ipPairCollection)
			{
				pair.HostIpRange = _hostIpRange;
			}
			OnPropertyChanged("IpSubnetMap");
		}

		/// <summary>
		/// Each RemoveIpPair set raises the parent's HasChanges, so when at least one pair is
		/// passive, the HasChanges check in OnAcceptChanges passes and the marked pairs are left
		/// out of the written map.
		/// </summary>
		public void ButtonResetClick(System.Windows.RoutedEventArgs e)
		{
			foreach (IpPair pair in _ipPairCollection)
			{
				if (pair.AdapterIsActive == false)
				{
					pair.RemoveIpPair = true;
				}
			}
			AcceptChanges();
			OnPropertyChanged("IpSubnetMap");
		}

		private RelayCommand<System.Windows.RoutedEventArgs> _handleResetClick;

		public RelayCommand<System.Windows.RoutedEventArgs> ButtonResetClickCommand
		{
			get { return _handleResetClick ?? (_handleResetClick = new RelayCommand<System.Windows.RoutedEventArgs>(ButtonResetClick)); }
		}

		#region service handling

		/// <summary>
		/// Proxies are bound to their paths before the handlers are subscribed; OnReleaseServices
		/// removes the same four handlers and drops the server.
		/// </summary>
		public override void OnAcquireServices(object[] parameters)
		{
			_bootpServer = LocateService<IBootpServer>();

			AddParameter(_bootpActive, BootpServer.BootpServerString + "/" + BootpServer.BootpActiveString);
			AddParameter(_minHostIp, BootpServer.BootpServerString + "/" + BootpServer.IpRangeLowerLimitString);
			AddParameter(_maxHostIp, BootpServer.BootpServerString + "/" + BootpServer.IpRangeUpperLimitString);
			AddParameter(_localIp, BootpServer.BootpServerString + "/BootpIP");

			_bootpActive.ValueChangeEvent += BootpActiveValueChangeEvent;
			_minHostIp.ValueChangeEvent += MinHostIpValueChangeEvent;
			_maxHostIp.ValueChangeEvent += MaxHostIpValueChangeEvent;
			_localIp.ValueChangeEvent += LocalIpValueChangeEvent;

			base.OnAcquireServices(parameters);
		}

		public override void OnReleaseServices()
		{
			_bootpActive.ValueChangeEvent -= BootpActiveValueChangeEvent;
			_minHostIp.ValueChangeEvent -= MinHostIpValueChangeEvent;
			_maxHostIp.ValueChangeEvent -= MaxHostIpValueChangeEvent;
			_localIp.ValueChangeEvent -= LocalIpValueChangeEvent;

			_bootpServer = null;
			base.OnReleaseServices();
		}

		public override bool OnAcceptChanges()
		{
			if (HasChanges)
			{
				HasChanges = false;

				var ipPairString = "";
				foreach (IpPair pair in _ipPairCollection)
				{
					if (!pair.RemoveIpPair)
					{
						ipPairString += pair.RawIpPair;
						ipPairString += ParamAttributes.ValueListSeparator;
					}
				}

				if (_bootpServer != null)
				{
					// Every kept pair carries a trailing separator while _ipPairString was
					// trimmed, so an unchanged list equals _ipPairString plus one separator and
					// nothing is written. Removing every pair writes an empty string.
					if (ipPairString != _ipPairString + ParamAttributes.ValueListSeparator)
					{
						_bootpServer.IpSubnetMap = ipPairString;
					}
				}
			}
			OnPropertyChanged("IpSubnetMap");

			return base.OnAcceptChanges();
		}

		/// <summary>
		/// Every change refreshes the binding, but only changes tagged ChangeType.Me set
		/// HasChanges.
		/// </summary>
		private void BootpActiveValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			OnPropertyChanged("BootpActive");
			if (args.changeType == ChangeType.Me)
			{
				HasChanges = true;
			}
		}

		private void MinHostIpValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			OnPropertyChanged("MinHostIp");
			OnPropertyChanged("MaxHostIpLowerLimit");
			UpdateHostIpRange();
			if (args.changeType == ChangeType.Me)
			{
				HasChanges = true;
			}
		}

		private void MaxHostIpValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			OnPropertyChanged("MaxHostIp");
			OnPropertyChanged("MinHostIpUpperLimit");
			UpdateHostIpRange();
			if (args.changeType == ChangeType.Me)
			{
				HasChanges = true;
			}
		}

		/// <summary>
		/// This only makes bindings re-read IpSubnetMap, which reparses the server string unless
		/// there are unsaved changes.
		/// </summary>
		private void LocalIpValueChangeEvent(object sender, ValueChangeEventArgs args)
		{
			OnPropertyChanged("IpSubnetMap");
		}
		#endregion
	}

	public class IpPair
	{
		#region property attributes
		private IBootpServerViewModel _parent;
		private string _adapterIp;

		private int _bootpClientIp1;
		private int _bootpClientIp2;
		private int _bootpClientIp3;
		private int _bootpClientIp4;

		private bool _removePair;
		#endregion

		/// <summary>
		/// RawIpPair is parsed before _parent is set, so the octet setters see a null parent and
		/// parsing does not raise HasChanges; only later edits do.
		/// </summary>
		public IpPair(string rawIpPair, IBootpServerViewModel parent)
		{
			RawIpPair = rawIpPair;
			_parent = parent;
		}

		public string RawIpPair
		{
			get { return AdapterIp + "=" + BootpClientIp; }
			set
			{
				// Exactly two '='-separated parts are needed; otherwise nothing is set, AdapterIp
				// stays null, and IpSubnetMap skips the pair.
				var ipPair = new List<string>(value.Split('='));

				if (ipPair.Count != 2)
					return;

				var adapterIp = ipPair[0];
				
				if (adapterIp.Contains("P") == false)
				{
					AdapterIsActive = true;
				}
				// remove suffexies like 'AP' for passive active adapters
				var characters = new[] { 'A', 'P' };
				adapterIp = adapterIp.TrimEnd(characters);

				AdapterIp = adapterIp;
				BootpClientIp = ipPair[1];
			}
		}

		public string AdapterIp
		{
			get { return _adapterIp; }
			set { _adapterIp = value; }
		}

		public string BootpClientIp
		{
			get { return BootpClientIp1 + "." + BootpClientIp2 + "." + BootpClientIp3 + "." + BootpClientIp4; }
			set
			{
				// Exactly four '.'-separated parts are needed, each parsed as a 16-bit integer;
				// any other count leaves the octets unchanged.
				var bootpClientIp = new List<string>(value.Split('.'));

				if (bootpClientIp.Count != 4)
					return;

				BootpClientIp1 = Convert.ToInt16(bootpClientIp[0]);
				BootpClientIp2 = Convert.ToInt16(bootpClientIp[1]);
				BootpClientIp3 = Convert.ToInt16(bootpClientIp[2]);
				BootpClientIp4 = Convert.ToInt16(bootpClientIp[3]);
			}
		}

		/// <summary>
		/// The first octet decides which middle octets can be edited: 10 enables both, 172 only the
		/// third, and 192 neither. Unlike the other octets, it does not raise the parent's
		/// HasChanges.
		/// </summary>
		public int BootpClientIp1
		{
			get { return _bootpClientIp1; }
			set
			{
				_bootpClientIp1 = value;
				BootpClientIp3Enabled = _bootpClientIp1 < 192;
				BootpClientIp2Enabled = _bootpClientIp1 < 128;
			}
		}

		public int BootpClientIp2
		{
			get { return _bootpClientIp2; }
			set 
			{ 
				_bootpClientIp2 = value;
				if (_parent != null)
				{
					_parent.HasChanges = true;
				}
			}
		}
		public int BootpClientIp3
		{
			get { return _bootpClientIp3; }
			set 
			{
				_bootpClientIp3 = value;
				if (_parent != null)
				{
					_parent.HasChanges = true;
				}
			}
		}
		public int BootpClientIp4
		{
			get { return _bootpClientIp4; }
			set
			{
				_bootpClientIp4 = value;
				if (_parent != null)
				{
					_parent.HasChanges = true;
				}
			}
		}

		public bool BootpClientIp2Enabled { get; set; }
		public bool BootpClientIp3Enabled { get; set; }
		public bool AdapterIsActive { get; set; }

		public bool RemoveIpPair
		{
			get { return _removePair; }
			set
			{
				_removePair = value;
				if (_parent != null)
				{
					_parent.HasChanges = true;
				}
			}
		}

		public string HostIpRange { get; set; }
	}
}
