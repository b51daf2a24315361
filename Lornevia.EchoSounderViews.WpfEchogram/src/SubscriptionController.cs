using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Runs a processed-data echogram (one that is not fed by the fan parcels) only while its
    /// layer is visible and its ping has a fan: the echogram is started on the first ping that
    /// finds both, and stopped when the layer is hidden or the fan goes.
    /// </summary>
    public class SubscriptionController
    {
        private IComponentRunControl _echogram;
        private bool _layerVisible = true;
        private bool _fanPresent = true;
        private bool _running;

        public SubscriptionController(IServiceProvider serviceProvider, IComponentRunControl echogram)
        {
            _echogram = echogram;
        }

        public bool LayerVisible
        {
            get { return _layerVisible; }
            set
            {
                _layerVisible = value;
                if (!value)
                    StopEchogram();
            }
        }

        /// <summary>
        /// The ping configuration tells whether the echogram's ping has a fan.
        /// </summary>
        public void FanPresent(bool present)
        {
            _fanPresent = present;
            if (!present)
                StopEchogram();
        }

        /// <summary>
        /// A ping started: the echogram starts when it may run and does not yet.
        /// </summary>
        public void PingStarted()
        {
            if (_echogram != null && !_running && _layerVisible && _fanPresent)
                _running = _echogram.Start();
        }

        public void Terminate()
        {
            StopEchogram();
            _echogram = null;
        }

        private void StopEchogram()
        {
            if (_echogram != null && _running)
            {
                _echogram.Stop();
                _running = false;
            }
        }
    }
}
