/*
 * Extends the XYZ offset model with length, width and height, each bound to its own parameter in
 * the same ParameterProxySet. A remote change to any of the six parameters replaces one entry in
 * _xyz or _dim and raises OffsetAndDimensionsDataChanged with both. SetXyzDimValue writes all six
 * without raising it. The base class runs AddParameters and RemoveParameters inside
 * AcquireServices and ReleaseServices.
 */
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class XyzDimDataModel : XyzDataModelBase, IOffsetAndDimensionsDataModel, IInstrumentInstallationDataModel
    {
        private readonly string _lengthPath;
        private readonly string _widthPath;
        private readonly string _heightPath;

        /// <summary>
        /// Cached dimensions. The handlers below replace one whole entry at a time, while
        /// SetXyzDimValue overwrites only the Value fields.
        /// </summary>
        protected DimValue _dim;

        /// <summary>
        /// One proxy per dimension, added to the set in AddParameters and written by
        /// SetXyzDimValue.
        /// </summary>
        protected readonly DoubleParameterProxy _lengthParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _widthParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _heightParameter = new DoubleParameterProxy();

        /// <summary>
        /// Dimension paths use the bare suffixes without the Offset prefix the base adds, so a
        /// prefix "A/B" gives A/BLength, A/BWidth and A/BHeight next to A/BOffsetX to A/BOffsetZ.
        /// </summary>
        public XyzDimDataModel(string parameterPath) : base(parameterPath)
        {
            _lengthPath = parameterPath + "Length";
            _widthPath = parameterPath + "Width";
            _heightPath = parameterPath + "Height";
        }

        /// <summary>
        /// All six paths are used exactly as given.
        /// </summary>
        public XyzDimDataModel(string xPath, string yPath, string zPath, string lengthPath, string widthPath, string heightPath) : base(xPath, yPath, zPath)
        {
            _lengthPath = lengthPath;
            _widthPath = widthPath;
            _heightPath = heightPath;
        }

        /// <summary>
        /// The offset goes through SetXyzValueInternal. Then only the Value of each cached
        /// dimension changes, keeping its Minimum and Maximum, and then the three proxies are
        /// written. No event is raised here.
        /// </summary>
        public void SetXyzDimValue(double x, double y, double z, double length, double width, double height)
        {
            SetXyzValueInternal(x, y, z);
            _dim.Length.Value = length;
            _dim.Width.Value = width;
            _dim.Height.Value = height;
            _lengthParameter.Set(length);
            _widthParameter.Set(width);
            _heightParameter.Set(height);
        }

        /// <summary>
        /// Calls the base first, so the offset parameters enter the set before the three dimension
        /// parameters. Each dimension handler is attached after its proxy is added.
        /// </summary>
        protected override void AddParameters()
        {
            base.AddParameters();

            _parameterSet.Add(_lengthParameter.Initialize(_lengthPath));
            _parameterSet.Add(_widthParameter.Initialize(_widthPath));
            _parameterSet.Add(_heightParameter.Initialize(_heightPath));

            _lengthParameter.ValueChangeEvent += LengthParameterValueChangeEvent;
            _widthParameter.ValueChangeEvent += WidthParameterValueChangeEvent;
            _heightParameter.ValueChangeEvent += HeightParameterValueChangeEvent;
        }

        /// <summary>
        /// Detaches the base handlers and then the dimension handlers. ReleaseServices unsubscribes
        /// the set itself.
        /// </summary>
        protected override void RemoveParameters()
        {
            base.RemoveParameters();

            _lengthParameter.ValueChangeEvent -= LengthParameterValueChangeEvent;
            _widthParameter.ValueChangeEvent -= WidthParameterValueChangeEvent;
            _heightParameter.ValueChangeEvent -= HeightParameterValueChangeEvent;
        }

        protected void LengthParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            // Only the length changes. The offset and the other dimensions keep their last
            // known values.
            _dim.Length = GetParameterValue(args);
            OnDataChanged();
        }
        /// <summary>
        /// Width counterpart of the length handler.
        /// </summary>
        protected void WidthParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _dim.Width = GetParameterValue(args);
            OnDataChanged();
        }
        /// <summary>
        /// Height counterpart of the length handler.
        /// </summary>
        protected void HeightParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _dim.Height = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// Sends the current _xyz and _dim together, so a listener gets all six values even when
        /// only one parameter changed. For example, a remote Width of 12 after an earlier Length of
        /// 40 yields an event with Length 40 and Width 12.
        /// </summary>
        protected override void OnDataChanged()
        {
            if (OffsetAndDimensionsDataChanged != null)
            {
                OffsetAndDimensionsDataChanged(new XyzDimValue() { XyzValue = _xyz, DimValue = _dim });
            }
        }

        /// <summary>
        /// Raised only from OnDataChanged, so listeners hear of remote changes and never of
        /// SetXyzDimValue.
        /// </summary>
        public event OffsetAndDimensionsDataDelegate OffsetAndDimensionsDataChanged;
    }
}
