using System;
using System.Windows;
using System.Windows.Data;

namespace Lornevia.FormsAndControls.CommonWpfControls.PaneViewManagement
{
    /// <summary>
    /// The pane PaneViewManager wraps a plain control in: a PaneViewBase with the PaneViewBase
    /// template of Themes/Generic.xaml, whose view model holds the control as its content.
    /// </summary>
    public class PaneView : PaneViewBase
    {
        static PaneView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PaneView), new FrameworkPropertyMetadata(typeof(PaneViewBase)));
        }

        public PaneView(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            DataContext = new PaneViewViewModel(serviceProvider);
            SetBinding(ContentProperty, new Binding("PaneViewContentControl"));
            SetBinding(OpacityProperty, new Binding("PaneOpacity"));
        }
    }
}
