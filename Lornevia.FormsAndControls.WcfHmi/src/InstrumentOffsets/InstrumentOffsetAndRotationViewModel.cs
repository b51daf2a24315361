using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// Page showing the offset and rotation of one instrument (a transducer) from its data model.
    /// </summary>
    public class InstrumentOffsetAndRotationViewModel : InstrumentOffsetsViewModel
    {
        private readonly IOffsetAndRotationDataModel _rotationDataModel;
        private RotValue _rot;

        public InstrumentOffsetAndRotationViewModel(IFormService formService, IOffsetAndRotationDataModel dataModel)
            : base(formService, (IInstrumentInstallationDataModel)dataModel, null)
        {
            // The same object is also held by the base as IInstrumentInstallationDataModel.
            _rotationDataModel = dataModel;
        }

        /// <summary>
        /// The rotation with the range of each angle.
        /// </summary>
        public RotValue Rotation
        {
            get { return _rot; }
        }

        public double AroundX
        {
            get { return _rot.AroundX.Value; }
            set
            {
                // Only marks the page changed; the angle reaches the data model when SendValues
                // runs.
                _rot.AroundX.Value = value;
                HasChanges = true;
                OnPropertyChanged("AroundX");
            }
        }

        public double AroundY
        {
            get { return _rot.AroundY.Value; }
            set
            {
                _rot.AroundY.Value = value;
                HasChanges = true;
                OnPropertyChanged("AroundY");
            }
        }

        public double AroundZ
        {
            get { return _rot.AroundZ.Value; }
            set
            {
                _rot.AroundZ.Value = value;
                HasChanges = true;
                OnPropertyChanged("AroundZ");
            }
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Subscribed before the base acquires its services, so a change raised during that
            // step is received; on release the order is reversed.
            _rotationDataModel.OffsetAndRotationDataChanged += DataModelOffsetAndRotationDataChanged;
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            _rotationDataModel.OffsetAndRotationDataChanged -= DataModelOffsetAndRotationDataChanged;
            base.OnReleaseServices();
        }

        protected override void SendValues()
        {
            // Offset and angles go out together in one call.
            _rotationDataModel.SetXyzRotValue(X, Y, Z, AroundX, AroundY, AroundZ);
        }

        private void DataModelOffsetAndRotationDataChanged(XyzRotValue xyzRotValue)
        {
            SetOffset(xyzRotValue.XyzValue);
            // An incoming change replaces the whole rotation, overwriting unsent edits; all four
            // properties are then raised so the view rereads them.
            _rot = xyzRotValue.RotValue;
            OnPropertyChanged("Rotation");
            OnPropertyChanged("AroundX");
            OnPropertyChanged("AroundY");
            OnPropertyChanged("AroundZ");
        }
    }
}
