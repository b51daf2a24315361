using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using CustomBA.Models;
using CustomBA.ViewModels;
using CustomBA.Views;
using System.Windows.Threading;


namespace CustomBA
{
    /// <summary>
    /// Custom bootstrapper application for WPF with an MVVM design.
    /// </summary>
    public class CustomBootstrapperApplication : BootstrapperApplication
    {
        public static Dispatcher Dispatcher { get; set; }

        public static InstallView View { get; private set; }
        

        /// <summary>
        /// Overrides default <see cref="BootstrapperApplication.Run"/> method with a custom,
        /// two-way view/viewmodel communication implementation.
        /// </summary>
        protected override void Run()
        {
            // Captured before any window is created so other code can marshal work onto this UI
            // thread through the static property.
            Dispatcher = Dispatcher.CurrentDispatcher;
            var model = new BootstrapperApplicationModel(this);
            var view = new InstallView(new InstallViewModel(model));

            // The model needs the window handle before detection starts, so this runs ahead of
            // Engine.Detect.
            model.SetWindowHandle(view);
            Engine.Detect();
            View = view;

            // If appropriate, show the managed UI.
            if (model.BootstrapperApplication.Command.Display == Display.Passive
                || model.BootstrapperApplication.Command.Display == Display.Full)
            {
                view.Show();
            }

            // Blocks here pumping messages until something shuts the dispatcher down; only then
            // does the engine get its result.
            Dispatcher.Run();

            // The exit code passed to the engine is whatever the model holds when the dispatcher
            // loop ends.
            Engine.Quit(model.FinalResult);
        }
    }
}
