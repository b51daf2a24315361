/*
 * Connects a typed menu value to a data provider that is chosen when the value is loaded from XML.
 * Load looks up the node's "name" path first as a menu element plugin, then as a command target.
 * Only if neither yields a provider does it fall back to the default parameter provider, which
 * reads the "Local" data source from the parameter server. The chosen provider is then subscribed
 * with the node, and the base Load reads the disabled values.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class MenuValue<T> : MenuValueBase<T>
    {
        private const string DefaultDataSource = "Local";

        public MenuValue(IServiceProvider serviceProvider, Dispatcher dispatcher)
            : base(serviceProvider, dispatcher)
        {
        }

        protected override void Initialize()
        {
            // The provider must be assigned before base.Initialize, which attaches the value and
            // attribute change handlers to it.
            var dataProvider = new MenuElementParameterDataProvider<T>();
            MenuElementDataProvider = dataProvider;
            base.Initialize();
            
            dataProvider.DataSource = DefaultDataSource;
            if (ServiceProvider != null)
            {
                dataProvider.Server = ServiceProvider.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
            }
        }

        public override void Load(System.Xml.XmlNode parameterNode)
        {
            string path = XmlUtilities.GetXmlAttribute(parameterNode, "name");
            var menuElementInfo = GetMenuElementPlugin(path);
            if (menuElementInfo != null)
            {
                MenuElementDataProvider = new MenuElementPluginDataProvider<T>(menuElementInfo);
                base.Initialize();
            }
            else
            {
                ICommandTarget commandTarget = GetCommandTarget(path);
                if (commandTarget != null)
                {
                    MenuElementDataProvider = new MenuElementCommandTargetDataProvider<T>(commandTarget, Dispatcher);
                    base.Initialize();
                }
                        
                // This fallback runs only when no provider has been assigned yet, so a provider
                // set before Load is kept if no command target is found.
                if (MenuElementDataProvider == null)
                {
                    Initialize();
                }
            }   
                         
            // Subscription comes after the provider's events are hooked, so values it raises from
            // then on are handled.
            MenuElementDataProvider.Subscribe(parameterNode, ServiceProvider);
            
            base.Load(parameterNode);
        }

        private MenuElementInfo GetMenuElementPlugin(string path)
        {
            var pluginsManager = ServiceProvider.GetService<IMenuElementPluginsManager>();
            if (pluginsManager != null)
            {
                return pluginsManager.GetMenuElementPlugin(path);
            }
            return null;
        }

        private ICommandTarget GetCommandTarget(string commandTargetUrl)
        {
            var commandTargetRepository = ServiceProvider.GetService<ICommandTargetRepository>();
            if (commandTargetRepository == null)
            {
                return null;
            }
            // Command targets are acquired under the fixed client name "MenuSystem".
            return commandTargetRepository.AcquireCommandTarget(commandTargetUrl, "MenuSystem");
        }

        public override void SetAttribute(string name, object value)
        {
            // Nothing is stored locally here. The local attributes change through
            // ParameterAttributeChangeEvent when the provider raises AttributeChangeEvent.
            MenuElementDataProvider.SetAttribute(name, value);
        }
    }
}
