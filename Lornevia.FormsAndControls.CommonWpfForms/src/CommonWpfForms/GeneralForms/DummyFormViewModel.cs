/*
 * Opens another form from a menu entry, in one of two ways chosen by the menu XML. A Dialog node
 * makes the button launch a form from an assembly, and a Parameter node makes it write the value 1
 * to an int parameter. OnLoadMenuConfig must run before OnAcquireServices, because only then is
 * the open type known and the parameter subscription made. When neither node is present, the
 * button is disabled and clicking does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using GalaSoft.MvvmLight.Command;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
	public class DummyFormViewModel : FormControlViewModel
	{
		private string _assemblyPath = String.Empty;
		private string _assemblyNamespace = String.Empty;
		private string _tabIndex = String.Empty;
		private string _parameterName = String.Empty;
		private string _parameterType = "int";
		private string _parameterCommand = "1";
		private bool _isOpenFormAvailable = true;

		private RelayCommand<RoutedEventArgs> _handleOpenFormCommand;
		private OpenType _openType;

		/// <summary>
		/// Stays unsubscribed until InitializeParameters binds it under the configured parameter
		/// name.
		/// </summary>
		private readonly IntParameterProxy _parameterProxy = new IntParameterProxy();

		private enum OpenType
		{
			/// <summary>
			/// None is the default value, and it stays when the menu node has neither a Dialog nor
			/// a Parameter child.
			/// </summary>
			None,
			Dialog,
			Parameter
		}

		public DummyFormViewModel(IFormService formService) : base(formService){}

		public override void OnLoadMenuConfig(System.Xml.XmlNode menuNode)
		{
			//
			// get the node with the path to the Dialog
			//
			var node = menuNode.SelectSingleNode("Dialog");
			if (node != null)
			{
				this._openType = OpenType.Dialog;
				// The application bin path and the relative path attribute are joined with a
				// backslash, so a bin path B and the attribute Forms.dll give B\Forms.dll.
				this._assemblyPath = ApplicationProperties.ApplicationBinPath + "\\" + XmlUtilities.GetXmlAttribute(node, "path");
				this._assemblyNamespace = XmlUtilities.GetXmlAttribute(node, "type");
				// The current value is passed as the fallback, so an absent tabIndex leaves the
				// empty string, and OpenForm then passes no arguments.
				this._tabIndex = XmlUtilities.GetXmlAttribute(node, "tabIndex", this._tabIndex);
			}

			node = menuNode.SelectSingleNode("Parameter");
			if (node != null)
			{
				// The Parameter node is checked second, so when both nodes exist Parameter mode
				// wins, although the dialog fields stay filled.
				this._openType = OpenType.Parameter;

				this._parameterName = XmlUtilities.GetXmlAttribute(node, "name", this._parameterName);
				this._parameterType = XmlUtilities.GetXmlAttribute(node, "type", this._parameterType);
				this._parameterCommand = XmlUtilities.GetXmlAttribute(node, "command", this._parameterCommand);
			}

			// Neither node matched, so the bound button is disabled.
			if (this._openType == OpenType.None)
			{
				this.IsOpenFormAvailable = false;
			}

			base.OnLoadMenuConfig(menuNode);
		}

		public override void OnAcquireServices(object[] parameters)
		{
			// The parameter server is located only in Parameter mode; Dialog mode needs no
			// subscription.
			if(this._openType == OpenType.Parameter)
				this.InitializeParameters(LocateService<IParameterServer>());
			base.OnAcquireServices(parameters);
		}

		/// <summary>
		/// Subscribes the parameter proxy at the parameter server
		/// </summary>
		/// <param name="parameterServer"></param>
		private void InitializeParameters(IParameterServer parameterServer)
		{
			// A failure is only logged at debug level, so the form still loads but the proxy may
			// stay unsubscribed.
			try
			{
				var parameterProxySet = new ParameterProxySet(parameterServer);
				parameterProxySet.Add(this._parameterProxy.Initialize(this._parameterName));

				parameterProxySet.Subscribe("Local");
			}
			catch (Exception ex)
			{
				MsgLog.LogDebugMessage("Failed in MenuManager.InitializeParameters: " + ex.ToString());
			}
		}

		/// <summary>
		/// MvvmLight command for open form handling
		/// </summary>
		public RelayCommand<RoutedEventArgs> OpenFormCommand
		{
			// Created on first access and cached, so every binding gets the same command instance.
			get { return this._handleOpenFormCommand ?? (this._handleOpenFormCommand = new RelayCommand<RoutedEventArgs>(this.OnOpenFormButtonClick)); }
		}

		public bool IsOpenFormAvailable
		{
			get
			{
				return this._isOpenFormAvailable;
			}

			set
			{
				this._isOpenFormAvailable = value;
				this.OnPropertyChanged("IsOpenFormAvailable");
			}
		}

		private void OnOpenFormButtonClick(RoutedEventArgs obj)
		{
			// OpenType.None falls through the switch without action.
			switch (this._openType)
			{
				case OpenType.Dialog:
					this.OpenForm();
					break;
				case OpenType.Parameter:
					this.OpenFormViaParameter();
					break;
			}
		}

		private void OpenFormViaParameter()
		{
			this._parameterProxy.Set(1);
		}

		private void OpenForm()
		{
			object[] objects = null;
			// The tab index goes to the form as its single argument only when configured;
			// otherwise null is passed.
			if (!String.IsNullOrEmpty(this._tabIndex))
			{
				objects = new object[]{ this._tabIndex };
			}
			this.LaunchForm(this._assemblyPath, this._assemblyNamespace, false, objects);
		}
	}
}
