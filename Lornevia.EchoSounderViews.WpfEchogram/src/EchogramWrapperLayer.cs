using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// The view of the echogram wrapper layer: an EchogramView in a Canvas (the wrapper hosts its
    /// panes in that Canvas) filling the layer; the view model it is given gets the echogram as
    /// its EchogramControl.
    /// </summary>
    [Export(typeof(ILayer))]
    [ExportMetadata("LayerType", "Echogram")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EchogramWrapperLayer : LayerBase
    {
        private readonly EchogramView _echogram = new EchogramView();

        public EchogramWrapperLayer()
        {
            var canvas = new Canvas();
            canvas.Children.Add(_echogram);
            canvas.SizeChanged += (sender, args) =>
            {
                _echogram.Width = args.NewSize.Width;
                _echogram.Height = args.NewSize.Height;
            };
            Content = canvas;
            DataContextChanged += LayerDataContextChanged;
        }

        private void LayerDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as EchogramWrapperViewModel;
            if (viewModel != null)
                viewModel.EchogramControl = _echogram;
        }
    }
}
