using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.RegionsManager.DepthLayers
{
    /// <summary>
    /// The depth layers of one echogram and the one selected among them; selecting a layer is
    /// told through LayerSelectionChanged. The layers draw nothing of their own on the echogram,
    /// so scrolling, redrawing and a change of echogram type leave them as they are.
    /// </summary>
    public class DepthLayerHost
    {
        private readonly List<IBaseRegion> _layers = new List<IBaseRegion>();
        private IBaseRegion _currentLayer;

        public event EventHandler<SelectedLayerChangedEventArgs> LayerSelectionChanged;

        public IBaseRegion CurrentLayer
        {
            get { return _currentLayer; }
            set
            {
                _currentLayer = value;
                var handler = LayerSelectionChanged;
                if (handler != null)
                    handler(this, new SelectedLayerChangedEventArgs(value));
            }
        }

        public void AddBackgroundLayer(IBackgroundLayerChannel backgroundLayer)
        {
            if (!_layers.Contains(backgroundLayer))
                _layers.Add(backgroundLayer);
        }

        public void ScrollLayers(int dx)
        {
        }

        public void RedrawLayers()
        {
        }

        public void EchogramTypeChanged()
        {
        }

        /// <summary>
        /// Lets go of the layers.
        /// </summary>
        public void ReleaseServices()
        {
            _layers.Clear();
            _currentLayer = null;
        }
    }
}
