using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.ScreenManagement.WindowManager;
using Lornevia.ScreenManagement.WindowManager.Replay_Line;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The parts of the window manager (062) that load without WPF: its MEF composition, the replay
    /// line's player and the operation mode that shows the replay line. MainFrame itself, the
    /// function key handler, the power-off dialog and the proxy-lost overlay use WPF types and are
    /// followed through the code.
    /// </summary>
    public class WindowManagerTests
    {
        /// <summary>Serves the operation control, as the integrator does.</summary>
        private sealed class Services : IServiceProvider
        {
            public IOperationControl OperationControl;

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IOperationControl) ? OperationControl : null;
            }
        }

        /// <summary>The imports MainFrame takes from the MEF container for its views.</summary>
        public class LocatorImports
        {
            [Import(typeof(IViewModelLocator))]
            public IViewModelLocator ViewModelLocator { get; set; }

            [Import(typeof(ILayerViewModelLocator))]
            public ILayerViewModelLocator LayerViewModelLocator { get; set; }
        }

        [Fact]
        public void MefBootstrapperImportsTheViewModelLocatorsOfTheConfiguredAssemblies()
        {
            // The bootstrapper takes the configured names from the working directory, the bin folder.
            string previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(MefBootstrapper).Assembly.Location));
            try
            {
                var bootstrapper = new MefBootstrapper(new List<string> { "ViewManagement.dll" });
                MefPartInitializer.InitializeParts(bootstrapper, new Services());
                var imports = new LocatorImports();

                bootstrapper.AssembleComponents(imports);

                Assert.NotNull(imports.ViewModelLocator);
                Assert.NotNull(imports.LayerViewModelLocator);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }
        }

        [Fact]
        public void ReplayLinePlayerRunsTheReplayAndFollowsItsPlayState()
        {
            var operationControl = new OperationControlStandIn();
            var player = new PlayerControlViewModel();
            var replayLine = new ReplayLineViewModel(player, Dispatcher.CurrentDispatcher);
            replayLine.AcquireServices(new Services { OperationControl = operationControl });

            player.PlayState = PlayState.Playing;
            Assert.Equal(TopsidePlayState.Running, operationControl.PlayState);

            // The replay stops on its own (end of the files): the player pauses.
            Assert.Single(operationControl.Subscribers).PlayStateChanged(TopsidePlayState.Stopped);
            Assert.Equal(PlayState.Paused, player.PlayState);
            Assert.Equal(TopsidePlayState.Stopped, operationControl.PlayState);

            replayLine.ReleaseServices();
            Assert.Empty(operationControl.Subscribers);
        }

        [Fact]
        public void OperationModeSubscriberReportsTheReplayModeThatShowsTheReplayLine()
        {
            var subscriber = new OperationControlSubscriber();
            var modes = new List<TopsideOperationMode>();
            subscriber.OperationModeChangedEvent += (sender, e) => modes.Add(subscriber.OperationMode);

            subscriber.OperationModeChanged(TopsideOperationMode.Replay);
            subscriber.OperationModeChanged(TopsideOperationMode.Normal);

            // The mode is stored before the event, so MainFrame reads the new one.
            Assert.Equal(new List<TopsideOperationMode> { TopsideOperationMode.Replay, TopsideOperationMode.Normal }, modes);
        }
    }
}
