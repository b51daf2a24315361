using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// Page showing the ship origin and ship size from its data model.
    /// </summary>
    public class InstrumentOffsetAndDimensionsViewModel : InstrumentOffsetsViewModel
    {
        private readonly IOffsetAndDimensionsDataModel _dimensionsDataModel;
        private DimValue _dim;

        public InstrumentOffsetAndDimensionsViewModel(IFormService formService, IOffsetAndDimensionsDataModel dataModel)
            : base(formService, (IInstrumentInstallationDataModel)dataModel, null)
        {
            _dimensionsDataModel = dataModel;
        }

        /// <summary>
        /// The size with the range of each dimension.
        /// </summary>
        public DimValue Dimensions
        {
            get { return _dim; }
        }

        public double Length
        {
            get { return _dim.Length.Value; }
            set
            {
                // Only marks the page changed; the value reaches the data model when SendValues
                // runs.
                _dim.Length.Value = value;
                HasChanges = true;
                OnPropertyChanged("Length");
            }
        }

        public double Width
        {
            get { return _dim.Width.Value; }
            set
            {
                _dim.Width.Value = value;
                HasChanges = true;
                OnPropertyChanged("Width");
            }
        }

        public double Height
        {
            get { return _dim.Height.Value; }
            set
            {
                _dim.Height.Value = value;
                HasChanges = true;
                OnPropertyChanged("Height");
            }
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Subscribed before the base acquires its services, so a change raised during that
            // step is received; on release the order is reversed.
            _dimensionsDataModel.OffsetAndDimensionsDataChanged += DataModelOffsetAndDimensionsDataChanged;
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            _dimensionsDataModel.OffsetAndDimensionsDataChanged -= DataModelOffsetAndDimensionsDataChanged;
            base.OnReleaseServices();
        }

        protected override void SendValues()
        {
            // Offset and size go out together in one call.
            _dimensionsDataModel.SetXyzDimValue(X, Y, Z, Length, Width, Height);
        }

        private void DataModelOffsetAndDimensionsDataChanged(XyzDimValue xyzDimValue)
        {
            SetOffset(xyzDimValue.XyzValue);
            // An incoming change replaces the whole size, overwriting unsent edits; all four
            // properties are then raised so the view rereads them.
            _dim = xyzDimValue.DimValue;
            OnPropertyChanged("Dimensions");
            OnPropertyChanged("Length");
            OnPropertyChanged("Width");
            OnPropertyChanged("Height");
        }
    }
}
