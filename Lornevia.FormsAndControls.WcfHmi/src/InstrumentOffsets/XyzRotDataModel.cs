/*
 * Extends the XYZ offset model with three rotation angles, each bound to its own parameter in the
 * same ParameterProxySet. A remote change to any of the six parameters replaces one entry in _xyz
 * or _rot and raises OffsetAndRotationDataChanged with the whole state. SetXyzRotValue writes all
 * six without raising it. The base class runs AddParameters and RemoveParameters inside
 * AcquireServices and ReleaseServices.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class XyzRotDataModel : XyzDataModelBase, IOffsetAndRotationDataModel, IInstrumentInstallationDataModel
    {
        private readonly string _aroundXPath;
        private readonly string _aroundYPath;
        private readonly string _aroundZPath;

        /// <summary>
        /// Cached angles around X, Y and Z. The handlers below replace one whole entry, while
        /// SetXyzRotValue overwrites only the Value fields.
        /// </summary>
        protected RotValue _rot;

        /// <summary>
        /// One proxy per angle, added to the set in AddParameters and written by SetXyzRotValue.
        /// </summary>
        protected readonly DoubleParameterProxy _aroundXParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _aroundYParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _aroundZParameter = new DoubleParameterProxy();


        /// <summary>
        /// Angle paths use the suffixes AlphaX, AlphaY and AlphaZ, so "OwnShip/SHH/Transducer"
        /// gives OwnShip/SHH/TransducerAlphaX and the like, next to OwnShip/SHH/TransducerOffsetX
        /// from the base.
        /// </summary>
        public XyzRotDataModel(string parameterPath) : base(parameterPath)
        {
            _aroundXPath = parameterPath + "AlphaX";
            _aroundYPath = parameterPath + "AlphaY";
            _aroundZPath = parameterPath + "AlphaZ";
        }

        /// <summary>
        /// All six paths are used exactly as given.
        /// </summary>
        public XyzRotDataModel(string xPath, string yPath, string zPath, string aroundXPath, string aroundYPath, string aroundZPath) : base(xPath, yPath, zPath)
        {
            _aroundXPath = aroundXPath;
            _aroundYPath = aroundYPath;
            _aroundZPath = aroundZPath;
        }

        /// <summary>
        /// The offset goes through SetXyzValueInternal. Then only the Value of each cached angle
        /// changes, keeping its Minimum and Maximum, and then the three proxies are written. No
        /// OffsetAndRotationDataChanged is raised here.
        /// </summary>
        public void SetXyzRotValue(double x, double y, double z, double aroundX, double aroundY, double aroundZ)
        {
            SetXyzValueInternal(x, y, z);
            _rot.AroundX.Value = aroundX;
            _rot.AroundY.Value = aroundY;
            _rot.AroundZ.Value = aroundZ;
            _aroundXParameter.Set(aroundX);
            _aroundYParameter.Set(aroundY);
            _aroundZParameter.Set(aroundZ);
        }

        /// <summary>
        /// Calls the base first, so the offset parameters come before the angles in the set. Each
        /// angle handler is attached after its proxy is added.
        /// </summary>
        protected override void AddParameters()
        {
            base.AddParameters();

            _parameterSet.Add(_aroundXParameter.Initialize(_aroundXPath));
            _parameterSet.Add(_aroundYParameter.Initialize(_aroundYPath));
            _parameterSet.Add(_aroundZParameter.Initialize(_aroundZPath));

            _aroundXParameter.ValueChangeEvent += AroundXParameterValueChangeEvent;
            _aroundYParameter.ValueChangeEvent += AroundYParameterValueChangeEvent;
            _aroundZParameter.ValueChangeEvent += AroundZParameterValueChangeEvent;
        }

        /// <summary>
        /// Detaches the base handlers and then the angle handlers. ReleaseServices unsubscribes the
        /// set itself.
        /// </summary>
        protected override void RemoveParameters()
        {
            base.RemoveParameters();

            _aroundXParameter.ValueChangeEvent -= AroundXParameterValueChangeEvent;
            _aroundYParameter.ValueChangeEvent -= AroundYParameterValueChangeEvent;
            _aroundZParameter.ValueChangeEvent -= AroundZParameterValueChangeEvent;
        }

        protected void AroundXParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            // Only this axis changes. The offset and the other angles keep their last known
            // values.
            _rot.AroundX = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// AroundY counterpart of the AroundX handler.
        /// </summary>
        protected void AroundYParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _rot.AroundY = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// AroundZ counterpart of the AroundX handler.
        /// </summary>
        protected void AroundZParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _rot.AroundZ = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// Sends the current _xyz and _rot together. For example, after a remote AroundZ of 90 the
        /// event carries the last known offset, AroundX and AroundY unchanged, and AroundZ 90 with
        /// the Minimum and Maximum from that parameter's attributes.
        /// </summary>
        protected override void OnDataChanged()
        {
            if (OffsetAndRotationDataChanged != null)
            {
                OffsetAndRotationDataChanged(new XyzRotValue() { XyzValue = _xyz, RotValue = _rot });
            }
        }

        /// <summary>
        /// Raised only from OnDataChanged, so only remote changes reach listeners.
        /// </summary>
        public event OffsetAndRotationDataDelegate OffsetAndRotationDataChanged;
    }
}
