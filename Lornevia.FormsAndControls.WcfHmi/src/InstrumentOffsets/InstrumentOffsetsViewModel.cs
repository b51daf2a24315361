using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// Page showing the offset of one instrument from its data model. Values received from the
    /// model are shown; edited values are written to the model when the page is accepted.
    /// </summary>
    public class InstrumentOffsetsViewModel : FormControlViewModel
    {
        private readonly IInstrumentInstallationDataModel _dataModel;
        private readonly IOffsetDataModel _offsetDataModel;
        private XyzValue _xyz;

        public InstrumentOffsetsViewModel(IFormService formService, IOffsetDataModel dataModel)
            : this(formService, (IInstrumentInstallationDataModel)dataModel, dataModel)
        {
        }

        /// <summary>
        /// The offset model is null for pages whose model sends the offset with other values.
        /// </summary>
        protected InstrumentOffsetsViewModel(IFormService formService, IInstrumentInstallationDataModel dataModel, IOffsetDataModel offsetDataModel)
            : base(formService)
        {
            _dataModel = dataModel;
            _offsetDataModel = offsetDataModel;
            Name = GetType().Name;
        }

        public string Title { get; set; }

        /// <summary>
        /// The offset with the range of each axis.
        /// </summary>
        public XyzValue Offset
        {
            get { return _xyz; }
        }

        public double X
        {
            get { return _xyz.X.Value; }
            set
            {
                _xyz.X.Value = value;
                HasChanges = true;
                OnPropertyChanged("X");
            }
        }

        public double Y
        {
            get { return _xyz.Y.Value; }
            set
            {
                _xyz.Y.Value = value;
                HasChanges = true;
                OnPropertyChanged("Y");
            }
        }

        public double Z
        {
            get { return _xyz.Z.Value; }
            set
            {
                _xyz.Z.Value = value;
                HasChanges = true;
                OnPropertyChanged("Z");
            }
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (_offsetDataModel != null)
            {
                _offsetDataModel.OnOffsetDataChanged += SetOffset;
            }

            // Subscribed before the model connects, so the values it sends on acquire are shown.
            _dataModel.AcquireServices(ServiceProvider);
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            if (_offsetDataModel != null)
            {
                _offsetDataModel.OnOffsetDataChanged -= SetOffset;
            }

            _dataModel.ReleaseServices();
            base.OnReleaseServices();
        }

        public override bool OnAcceptChanges()
        {
            if (HasChanges)
            {
                SendValues();
            }

            return base.OnAcceptChanges();
        }

        /// <summary>
        /// Writes the shown values to the data model.
        /// </summary>
        protected virtual void SendValues()
        {
            _offsetDataModel.SetXyzValue(X, Y, Z);
        }

        protected void SetOffset(XyzValue xyz)
        {
            _xyz = xyz;
            OnPropertyChanged("Offset");
            OnPropertyChanged("X");
            OnPropertyChanged("Y");
            OnPropertyChanged("Z");
        }
    }
}
