/*
 * Tests the view-management services by resolving them from a MEF CompositionContainer that
 * Compose builds anew for each test, joining the services' own assembly with nested test parts
 * exported under metadata names. Each test asks the container for a service interface, drives it
 * with names or parameter changes, and checks which instances or values come back. Where a test
 * fetches the same export twice, it is checking that one container hands out one shared instance.
 * PropertyBag builds an IViewTransformation as a RealProxy, giving the range updater an object to
 * write into and the test a way to read it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.ViewManagement.ViewUtilities;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The view services of 021 (ViewManagement.dll) in a MEF container built as MainFrame's bootstrapper
    /// builds it: an assembly catalog of the part, the container exported as "CompositionContainer".
    /// </summary>
    public class ViewServicesTests
    {
        [Fact]
        public void ViewResolverCreatesANewViewModelForEachRequestByName()
        {
            // Compose is called inside each test, so views and layers created here never carry
            // over into another test's container.
            var resolver = Compose().GetExportedValue<IViewResolverService>();

            // SounderViewModel declares no creation policy, so two distinct results show that the
            // resolver itself creates a new instance for each request by name.
            var first = resolver.CreateViewModelByName("SounderView");
            var second = resolver.CreateViewModelByName("SounderView");

            Assert.IsType<SounderViewModel>(first);
            Assert.NotSame(first, second);
            Assert.IsType<ScopeViewModel>(resolver.CreateViewModelByName("ScopeView"));
        }

        [Fact]
        public void ViewResolverGivesNullForAnUnknownOrMiscasedName()
        {
            var resolver = Compose().GetExportedValue<IViewResolverService>();

            Assert.Null(resolver.CreateViewModelByName("NoSuchView"));
            // This name differs from the exported "SounderView" only in case, so the name match is
            // case-sensitive.
            Assert.Null(resolver.CreateViewModelByName("sounderview"));
        }

        [Fact]
        public void ViewCreatedByTypeIsFoundAgainByItsViewName()
        {
            var resolver = Compose().GetExportedValue<IViewResolverService>();

            // ScopeViewModel is also exported under its own type, which is what lets it be created
            // by type and registered under the name "Scope1".
            var view = resolver.CreateViewModelByType(typeof(ScopeViewModel), false, "Scope1");

            Assert.IsType<ScopeViewModel>(view);
            // The resolver keeps the view under the name given at creation: GetViewByName returns
            // that same instance, and null for a name never registered.
            Assert.Same(view, resolver.GetViewByName("Scope1"));
            Assert.Null(resolver.GetViewByName("Scope2"));
            // A second view under a name already in use raises ArgumentException, so view names
            // must be unique within one resolver.
            Assert.Throws<ArgumentException>(() => resolver.CreateViewModelByType(typeof(ScopeViewModel), false, "Scope1"));
        }

        [Fact]
        public void LayerResolverCreatesLayersByTypeAndLayerViewModelsByName()
        {
            var resolver = Compose().GetExportedValue<ILayerResolverService>();

            // CreateLayer matches the "LayerType" metadata ("Bottom"), while
            // CreateLayerViewModelByName matches the "Name" metadata ("BottomLayer"). A name with
            // no matching export gives null rather than an exception.
            Assert.IsType<BottomLayer>(resolver.CreateLayer("Bottom"));
            Assert.Null(resolver.CreateLayer("Surface"));
            Assert.IsType<BottomLayerViewModel>(resolver.CreateLayerViewModelByName("BottomLayer"));
            Assert.Null(resolver.CreateLayerViewModelByName("SurfaceLayer"));
        }

        [Fact]
        public void LocatorsTurnAMemberReadIntoAViewModelByName()
        {
            var container = Compose();
            // Typed as dynamic so that a member read such as views.SounderView goes to the
            // locator's runtime member lookup, with the member name used as the view model name.
            dynamic views = container.GetExportedValue<IViewModelLocator>();
            dynamic layers = container.GetExportedValue<ILayerViewModelLocator>();

            // Fetching the locator again yields the same object, so one locator serves the whole
            // container.
            Assert.Same(views, container.GetExportedValue<IViewModelLocator>());
            Assert.IsType<SounderViewModel>(views.SounderView);
            Assert.IsType<BottomLayerViewModel>(layers.BottomLayer);
            // An unknown name resolves to null rather than failing the binding.
            Assert.Null(views.NoSuchView);
        }

        [Fact]
        public void GlobalProviderSharesOneItemPerParameterName()
        {
            var provider = Compose().GetExportedValue<IGlobalViewItemProvider>();
            // Each handler appends a tagged entry, so the list shows both which handlers ran and
            // in what order.
            var seen = new List<string>();
            var first = new ActiveViewItem("Range") { DefaultValue = 10.0, EventHandler = v => { seen.Add("first " + v); return v; } };
            var second = new ActiveViewItem("Range") { DefaultValue = 99.0, EventHandler = v => { seen.Add("second " + v); return v; } };

            // The first item attached for a name seeds the shared value from its DefaultValue,
            // here 10.0, and Attach returns that value.
            Assert.Equal(10.0, provider.Attach(first));
            // True because an item is attached for "Range"; first's handler runs and records
            // "first 25".
            Assert.True(provider.UpdateValue("Range", 25.0));
            // A later item for the same name gets the shared value, and its handler is chained on.
            Assert.Equal(25.0, provider.Attach(second));
            // Now both handlers are chained: 30 runs first's handler and then second's. second's
            // own default of 99.0 is never used, because the name already had a value.
            Assert.True(provider.UpdateValue("Range", 30.0));

            // The earlier item's CurrentValue follows the shared value, not just the handler
            // calls.
            Assert.Equal(30.0, first.CurrentValue);
            Assert.Equal(new[] { "first 25", "first 30", "second 30" }, seen);
            // No item was ever attached for "Gain", so the update reports false.
            Assert.False(provider.UpdateValue("Gain", 1.0));
        }

        [Fact]
        public void ActiveViewControllerRoutesAGlobalMenuChangeToTheGlobalItem()
        {
            var container = Compose();
            // FakeMenuParameters is a Shared part, so the instance fetched by its own type is the
            // same one the container exports as IMenuParameters.
            var menu = container.GetExportedValue<FakeMenuParameters>();
            // Listing "Palette" makes IsParameterGlobal true for it, which sends the change down
            // the global path.
            menu.GlobalNames.Add("Palette");
            var item = new ActiveViewItem("Palette") { DefaultValue = 0 };
            // The item is attached before the change is raised so that the global provider has an
            // item to update.
            container.GetExportedValue<IGlobalViewItemProvider>().Attach(item);
            var controller = (IPartRunControl)container.GetExportedValue<IActiveViewController>();

            // Nothing else in this test calls Start on the menu parameters, so StartCount of 1
            // below shows that the controller's Start starts them exactly once.
            Assert.True(controller.Start());
            // RaiseParameterChanged invokes the event with no null check, so it would throw if the
            // controller had not subscribed during Start.
            menu.RaiseParameterChanged("Palette", 3);

            // The raised value reaches the global item's CurrentValue, showing the controller
            // routed the change through the global provider.
            Assert.Equal(3, item.CurrentValue);
            Assert.Equal(1, menu.StartCount);
        }

        [Fact]
        public void ActiveViewControllerPassesOverAViewChangeWhileNoViewIsActive()
        {
            // Views (IDisplayElement) are WPF elements that Mono cannot load, so none is registered here.
            var container = Compose();
            var menu = container.GetExportedValue<FakeMenuParameters>();
            // Only the interface is exported, so the controller is cast to IPartRunControl to
            // start it.
            var controller = (IPartRunControl)container.GetExportedValue<IActiveViewController>();
            controller.Start();

            menu.RaiseParameterChanged("Range", 40.0);

            // "Range" is not listed as global and no view is active, so the change is dropped and
            // UpdateBackingParameter is never called.
            Assert.Empty(menu.Backing);
        }

        [Fact]
        public void ChartFeatureSettingsIsOneSharedInstanceThatReportsNewFeatures()
        {
            var container = Compose();
            // This reference is taken before a second fetch from the container, so handlers
            // attached here firing for a change made through that second fetch proves both are one
            // instance.
            var features = container.GetExportedValue<IChartFeatures>();
            var changed = 0;
            var properties = new List<string>();
            features.ChartFeaturesChanged += (s, e) => changed++;
            features.PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            // One SetChartFeatures call must raise ChartFeaturesChanged once and PropertyChanged
            // once, for "ChartFeatures".
            container.GetExportedValue<IChartFeatures>().SetChartFeatures(new List<string> { "Depth contours", "Wrecks" });

            Assert.Equal(new[] { "Depth contours", "Wrecks" }, features.ChartFeatures);
            Assert.Equal(1, changed);
            Assert.Equal(new[] { "ChartFeatures" }, properties);
        }

        [Fact]
        public void ViewRangeParameterSetsTheViewTransformationsRangeVector()
        {
            var container = Compose();
            // Because the transformation is a PropertyBag proxy, the ViewRangeVector the updater
            // sets is stored and can be read back below.
            var transformation = new PropertyBag<IViewTransformation>();
            // The lookup registered under the contract name "GetViewTransformation" answers only
            // for ("Echogram1", Vertical); every other pair gives null, which the updater must
            // tolerate.
            AttributedModelServices.ComposeExportedValue<Func<string, ViewType, IViewTransformation>>(container, "GetViewTransformation",
                (name, type) => name == "Echogram1" && type == ViewType.Vertical ? transformation.Instance : null);
            var updater = container.GetExportedValue<IParameterToTranformationUpdater>();

            updater.UpdateTranformation("Echogram1", ViewType.Vertical, "ViewRange", 50.0);
            // Other parameters and views without a transformation are passed over.
            updater.UpdateTranformation("Echogram1", ViewType.Vertical, "Gain", 3.0);
            updater.UpdateTranformation("Echogram9", ViewType.Vertical, "ViewRange", 80.0);

            var range = transformation.Instance.ViewRangeVector;
            // All three axes hold 50.0: the ViewRange value is written to X, Y and Z. The later
            // calls for "Gain" and for "Echogram9" left it unchanged, rather than setting 3.0 or
            // 80.0.
            Assert.Equal(new[] { 50.0, 50.0, 50.0 }, new[] { range.X, range.Y, range.Z });
        }

        private static CompositionContainer Compose()
        {
            // The assembly catalog supplies the view services; the type catalog adds the nested
            // test parts and GeoObjectsFactory alongside them.
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ViewResolverService).Assembly),
                new TypeCatalog(typeof(SounderViewModel), typeof(ScopeViewModel), typeof(BottomLayer),
                    typeof(BottomLayerViewModel), typeof(FakeMenuParameters), typeof(GeoObjectsFactory)));
            var container = new CompositionContainer(catalog);
            // The container exports itself under the name "CompositionContainer" so that parts
            // importing it by that name can reach it.
            AttributedModelServices.ComposeExportedValue(container, "CompositionContainer", container);
            // Satisfies any import of IServiceProvider with an object whose every lookup comes
            // back empty.
            AttributedModelServices.ComposeExportedValue<IServiceProvider>(container, new ServiceContainerStandIn());
            return container;
        }

        private sealed class ServiceContainerStandIn : IServiceProvider
        {
            public object GetService(Type serviceType)
            {
                // Every service request yields null, whatever the type.
                return null;
            }
        }

        /// <summary>
        /// A transparent proxy for an interface: a property set is kept and read back by its get, any
        /// other member gives its return type's default.
        /// </summary>
        private sealed class PropertyBag<T> : RealProxy
        {
            /// <summary>
            /// Values are keyed by property name without the accessor prefix, so "set_X" and
            /// "get_X" share the entry "X".
            /// </summary>
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public PropertyBag()
                : base(typeof(T))
            {
                // Every member call on Instance is routed to Invoke below.
                Instance = (T)GetTransparentProxy();
            }

            public T Instance { get; private set; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object result = null;
                // A setter's only argument is its value; "set_ViewRangeVector" stores it under
                // "ViewRangeVector".
                if (method.Name.StartsWith("set_"))
                {
                    _values[method.Name.Substring(4)] = call.Args[0];
                }
                else if (method.Name.StartsWith("get_"))
                {
                    // A property never set leaves result null.
                    _values.TryGetValue(method.Name.Substring(4), out result);
                }
                // A null cannot be unboxed into a value-type return, so such members get the
                // type's default instance; void is excluded because Activator cannot create it.
                if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                {
                    result = Activator.CreateInstance(method.ReturnType);
                }
                // Returns the result with no out arguments, in the call's own context.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Export(typeof(IViewModel))]
        [ExportMetadata("Name", "SounderView")]
        public class SounderViewModel : IViewModel
        {
        }

        /// <summary>
        /// NonShared gives a new ScopeViewModel for each request, whether it comes by name or by
        /// type.
        /// </summary>
        [Export(typeof(IViewModel))]
        [Export(typeof(ScopeViewModel))]
        [ExportMetadata("Name", "ScopeView")]
        [PartCreationPolicy(CreationPolicy.NonShared)]
        public class ScopeViewModel : IViewModel
        {
        }

        /// <summary>
        /// CreateLayer looks this part up by its "LayerType" value, "Bottom".
        /// </summary>
        [Export(typeof(ILayer))]
        [ExportMetadata("LayerType", "Bottom")]
        public class BottomLayer : ILayer
        {
            public ILayerViewModel ViewModel { get; set; }
            public string ParentViewName { get; set; }
        }

        /// <summary>
        /// CreateLayerViewModelByName looks this part up by its "Name" value, "BottomLayer".
        /// </summary>
        [Export(typeof(ILayerViewModel))]
        [ExportMetadata("Name", "BottomLayer")]
        public class BottomLayerViewModel : ILayerViewModel
        {
            public ViewType ViewType { get; set; }
            public string ParentViewName { get; set; }
            public IViewDataManager ViewDataManager { get; set; }
            public bool IsVisible { get; set; }
            public bool IsParentViewVisible { get; set; }
            public string LayerId { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Stands in for the menu system's parameters (031): records backing updates and starts, and raises
        /// ParameterChanged as the menu does when the operator turns a key.
        /// </summary>
        [Export(typeof(IMenuParameters))]
        [Export(typeof(FakeMenuParameters))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        public class FakeMenuParameters : IMenuParameters, IComponentRunControl
        {
            /// <summary>
            /// Names listed here are the only ones IsParameterGlobal reports as global.
            /// </summary>
            public readonly List<string> GlobalNames = new List<string>();
            /// <summary>
            /// Records each UpdateBackingParameter call, keeping only the last value per name.
            /// </summary>
            public readonly Dictionary<string, object> Backing = new Dictionary<string, object>();
            /// <summary>
            /// Counts Start calls so that a test can check how often it was started.
            /// </summary>
            public int StartCount;

            public event ParameterChangedEventHandler ParameterChanged;
            public event BackingParameterChangedEventHandler BackingParameterChanged;

            public void RaiseParameterChanged(string name, object value)
            {
                ParameterChanged(this, new ParameterChangedEventArgs(value, name));
            }

            public void Initialize() { }
            public void TurnOffAllButtonsVisualState() { }
            public void TurnOnButtonVisualState(string paramName) { }
            public void SetValue(string paramName, object currentValue) { }
            /// <summary>
            /// Always hands back the caller's default, as if no value had been stored.
            /// </summary>
            public object GetValue(string paramName, object defaultValue) { return defaultValue; }
            public bool DoApplyToAll(string parameterName) { return false; }
            public void UpdateBackingParameter(string parameterName, object newValue) { Backing[parameterName] = newValue; }
            public bool IsParameterGlobal(string parameterName) { return GlobalNames.Contains(parameterName); }
            public void SaveState(IParamStg paramStg) { }
            public void LoadState(IParamStg paramStg) { }
            public bool LoadConfiguration(IHierarchicalParameterStg stg) { return true; }
            public bool AcquireServices(IServiceProvider integrator) { return true; }
            public bool Start() { StartCount++; return true; }
            public bool Stop() { return true; }
            public bool ReleaseServices() { return true; }
        }
    }
}
