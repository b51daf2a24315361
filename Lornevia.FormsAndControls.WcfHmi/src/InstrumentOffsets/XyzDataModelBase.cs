/*
 * Keeps a cached XYZ offset in step with three parameters on a parameter server. A constructor
 * fixes the three paths. AcquireServices builds a ParameterProxySet, registers the proxies through
 * the virtual AddParameters and subscribes with "Local", and ReleaseServices detaches the handlers
 * and unsubscribes. A remote change replaces one axis of _xyz and calls the virtual OnDataChanged,
 * which derived models override to raise their own events. Local writes go through
 * SetXyzValueInternal and raise no notification. Derived classes extend AddParameters and
 * RemoveParameters to bind more values to the same set.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public abstract class XyzDataModelBase
    {
        /// <summary>
        /// Created in AcquireServices. While it is null, ReleaseServices skips its work.
        /// </summary>
        protected ParameterProxySet _parameterSet;
        private readonly string _xPath;
        private readonly string _yPath;
        private readonly string _zPath;

        /// <summary>
        /// Cached offset shared with derived classes. After a remote change, an axis holds the
        /// value together with the Minimum and Maximum read from that parameter's attributes.
        /// </summary>
        protected XyzValue _xyz;
        /// <summary>
        /// One proxy per axis, initialized with its path in AddParameters and written by
        /// SetXyzValueInternal.
        /// </summary>
        protected readonly DoubleParameterProxy _xParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _yParameter = new DoubleParameterProxy();
        protected readonly DoubleParameterProxy _zParameter = new DoubleParameterProxy();

        /// <summary>
        /// The suffixes are appended with no separator, so "OwnShip/Vessel/Radar" yields
        /// OwnShip/Vessel/RadarOffsetX, OwnShip/Vessel/RadarOffsetY and
        /// OwnShip/Vessel/RadarOffsetZ.
        /// </summary>
        public XyzDataModelBase(string parameterPath)
        {
            _xPath = parameterPath + "OffsetX";
            _yPath = parameterPath + "OffsetY";
            _zPath = parameterPath + "OffsetZ";
        }

        /// <summary>
        /// Uses the three paths exactly as given, for parameters that don't share a prefix.
        /// </summary>
        public XyzDataModelBase(string xPath, string yPath, string zPath)
        {
            _xPath = xPath;
            _yPath = yPath;
            _zPath = zPath;
        }

        /// <summary>
        /// Each proxy is initialized with its path and added to the set before its change handler
        /// is attached. Overrides call this first, so the offset parameters enter the set ahead of
        /// the ones they add, and all of them are in the set by the time AcquireServices calls
        /// Subscribe.
        /// </summary>
        protected virtual void AddParameters()
        {
            _parameterSet.Add(_xParameter.Initialize(_xPath));
            _parameterSet.Add(_yParameter.Initialize(_yPath));
            _parameterSet.Add(_zParameter.Initialize(_zPath));

            _xParameter.ValueChangeEvent += XParameterValueChangeEvent;
            _yParameter.ValueChangeEvent += YParameterValueChangeEvent;
            _zParameter.ValueChangeEvent += ZParameterValueChangeEvent;
        }

        /// <summary>
        /// Only detaches the change handlers. The proxies stay in the set, and ReleaseServices
        /// unsubscribes the set afterwards.
        /// </summary>
        protected virtual void RemoveParameters()
        {
            _xParameter.ValueChangeEvent -= XParameterValueChangeEvent;
            _yParameter.ValueChangeEvent -= YParameterValueChangeEvent;
            _zParameter.ValueChangeEvent -= ZParameterValueChangeEvent;
        }

        /// <summary>
        /// Looks up IParameterServerDN with an as cast and hands the result to a new
        /// ParameterProxySet, then registers the parameters and subscribes. Values set before this
        /// runs are written to proxies that have not yet been initialized with a path.
        /// </summary>
        public virtual void AcquireServices(IServiceProvider serviceProvider)
        {
            IParameterServerDN parameterServer = serviceProvider.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
            _parameterSet = new ParameterProxySet(parameterServer);

            if (_parameterSet != null)
            {
                AddParameters();

                _parameterSet.Subscribe("Local");
            }
        }

        /// <summary>
        /// Detaches the handlers before unsubscribing. _parameterSet is kept, and a later
        /// AcquireServices replaces it with a new set.
        /// </summary>
        public virtual void ReleaseServices()
        {
            if (_parameterSet != null)
            {
                RemoveParameters();

                _parameterSet.Unsubscribe();
            }
        }

        /// <summary>
        /// Updates the cached axes first and then writes each proxy. It raises no OnDataChanged,
        /// and the handlers below ignore any change event flagged as local.
        /// </summary>
        protected void SetXyzValueInternal(double x, double y, double z)
        {
            _xyz.X.Value = x;
            _xyz.Y.Value = y;
            _xyz.Z.Value = z;
            _xParameter.Set(x);
            _yParameter.Set(y);
            _zParameter.Set(z);
        }

        /// <summary>
        /// Changes flagged IsLocalChange are ignored, so they neither overwrite the cache nor
        /// notify. A remote change replaces the whole X entry, value and range, and then notifies.
        /// </summary>
        protected void XParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            // Only this axis is replaced. The other axes keep their last known values, or their
            // defaults if no value has arrived or been set yet.
            _xyz.X = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// Y counterpart of the X handler.
        /// </summary>
        protected void YParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _xyz.Y = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// Z counterpart of the X handler.
        /// </summary>
        protected void ZParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                return;
            }

            _xyz.Z = GetParameterValue(args);
            OnDataChanged();
        }

        /// <summary>
        /// Empty hook called after each remote axis change. XyzDataModel, XyzDimDataModel and
        /// XyzRotDataModel override it to raise their events.
        /// </summary>
        protected virtual void OnDataChanged()
        {
        }

        protected DoubleValueWithAttribute GetParameterValue(ValueChangeEventArgs args)
        {
            DoubleValueWithAttribute data = new DoubleValueWithAttribute();

            data.Value = Convert.ToDouble(args.parameterValue);

            AttributeCollection attributes = args.Attributes;
            if (attributes != null)
            {
                data.Minimum = GetParameterAttribute(attributes, "Minimum");
                data.Maximum = GetParameterAttribute(attributes, "Maximum");
            }
            return data;
        }

        protected static double GetParameterAttribute(AttributeCollection attributes, string attributeName)
        {
            double result = 0;
            IParameterAttribute param = attributes[attributeName];
            if (param != null)
            {
                result = Convert.ToDouble(param.Value);
            }

            return result;
        }
    }
}
