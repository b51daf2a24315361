/*
 * Serves ship offset and dimensions from the IPhysicalConfiguration service instead of parameter
 * paths. AcquireServices looks up the service, subscribes to its ship data notifications and
 * pushes the current data at once. Each notification goes through OffsetToXyzValue and
 * DimensionToDimValue and comes out as one OffsetAndDimensionsDataChanged event. SetXyzDimValue
 * sends edits back through SetShipData, and ReleaseServices detaches the handler.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.TopsideApiInterfaces.OwnShip;
using System;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class ShipWcfDataModel : IOffsetAndDimensionsDataModel, IInstrumentInstallationDataModel
    {
        /// <summary>
        /// Null until AcquireServices finds the service, and it stays null if that lookup fails.
        /// </summary>
        private IPhysicalConfiguration _physicalConfiguration;

        public event OffsetAndDimensionsDataDelegate OffsetAndDimensionsDataChanged;

        public ShipWcfDataModel()
        {
        }

        public void AcquireServices(IServiceProvider serviceProvider)
        {
            // With a direct cast, a null result falls through to the check below, while an object
            // of another type would throw InvalidCastException.
            _physicalConfiguration = (IPhysicalConfiguration)serviceProvider.GetService(typeof(IPhysicalConfiguration));

            // Without the service the model logs and returns, so it has no subscription and sends
            // no initial data.
            if (_physicalConfiguration == null)
            {
                MsgLog.LogDebugMessage("Could not locate interface IPhysicalConfiguration");
                return;
            }

            _physicalConfiguration.NotifyShipDataChanged += _physicalConfiguration_NotifyShipDataChanged;

            // Pushes the current values right away, so listeners have data before the first change
            // notification.
            NotifyShipData(_physicalConfiguration.GetShipData());
        }

        private void NotifyShipData(OffsetAndDimension offsetAndDimensions)
        {
            if (OffsetAndDimensionsDataChanged != null)
            {
                OffsetAndDimensionsDataChanged(new XyzDimValue() {XyzValue = OffsetToXyzValue(offsetAndDimensions.Offset), DimValue = DimensionToDimValue(offsetAndDimensions.Dimension)});
            }
        }

        /// <summary>
        /// The ship data has no ranges, so each axis gets the range Double.MinValue to
        /// Double.MaxValue, which sets no limit.
        /// </summary>
        public static XyzValue OffsetToXyzValue(Offset offset)
        {
            return new XyzValue()
            {
                X = new DoubleValueWithAttribute() { Value = offset.X, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                Y = new DoubleValueWithAttribute() { Value = offset.Y, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                Z = new DoubleValueWithAttribute() { Value = offset.Z, Minimum = Double.MinValue, Maximum = Double.MaxValue }
            };
        }

        /// <summary>
        /// Only Length and Width come from the dimension. Height is always 0 with a range of 0 to
        /// 0, whatever the input holds.
        /// </summary>
        public static DimValue DimensionToDimValue(Dimension dim)
        {
            return new DimValue()
            {
                Length = new DoubleValueWithAttribute() { Value = dim.Length, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                Width = new DoubleValueWithAttribute() { Value = dim.Width, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                Height = new DoubleValueWithAttribute() { Value = 0, Minimum = 0, Maximum = 0 },
            };
        }

        void _physicalConfiguration_NotifyShipDataChanged(OffsetAndDimension offsetAndDimension)
        {
            NotifyShipData(offsetAndDimension);
        }

        public void ReleaseServices()
        {
            if (_physicalConfiguration != null)
            {
                _physicalConfiguration.NotifyShipDataChanged -= _physicalConfiguration_NotifyShipDataChanged;
            }
        }

        /// <summary>
        /// Height is accepted but is not put into the Dimension sent to SetShipData. This needs a
        /// successful AcquireServices, because _physicalConfiguration is used without a null check.
        /// No event is raised here, so listeners see the edit only if the service notifies it back.
        /// </summary>
        public void SetXyzDimValue(double x, double y, double z, double length, double width, double height)
        {
            OffsetAndDimension offsetAndDimensions = new OffsetAndDimension()
            {
                Offset = new Offset() { X = x, Y = y, Z = z },
                Dimension = new Dimension() { Width = width, Length = length }
            };

            _physicalConfiguration.SetShipData(offsetAndDimensions);
        }

        public bool HasRotation
        {
            get { return true; }
        }
    }
}
