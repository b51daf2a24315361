/*
 * Connects a page to the offset and rotation that the physical configuration service keeps for one
 * rotateable unit. AcquireServices finds the service, subscribes to its rotation changes and
 * pushes the current data out through OffsetAndRotationDataChanged. Changes for other types or ids
 * are dropped. SetXyzRotValue packs six doubles into an OffsetAndRotation and writes them back,
 * and ReleaseServices unsubscribes. AcquireServices must run before SetXyzRotValue, since the
 * write uses the service it found.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// Bridges the offset and rotation of one unit in the ship configuration service to a page. The
    /// id picks the unit (a transducer name); null stands for the default unit of the type.
    /// </summary>
    public class OffsetAndRotationWcfDataModel : IOffsetAndRotationDataModel, IInstrumentInstallationDataModel
    {
        private readonly RotateableEquipmentType _equipmentType;
        /// <summary>
        /// Compared with == in the change handler, so a null id matches only events whose id is
        /// also null.
        /// </summary>
        private readonly string _id;
        private IPhysicalConfiguration _physicalConfiguration;

        public event OffsetAndRotationDataDelegate OffsetAndRotationDataChanged;

        public OffsetAndRotationWcfDataModel(RotateableEquipmentType equipmentType, string id)
        {
            _equipmentType = equipmentType;
            _id = id;
        }

        public void AcquireServices(IServiceProvider serviceProvider)
        {
            _physicalConfiguration = (IPhysicalConfiguration)serviceProvider.GetService(typeof(IPhysicalConfiguration));

            if (_physicalConfiguration == null)
            {
                MsgLog.LogDebugMessage("Could not locate interface IPhysicalConfiguration");
                return;
            }

            // Subscribing before the first read means a change the service reports during that
            // read still reaches the page.
            _physicalConfiguration.NotifyRotationDataChanged += _physicalConfiguration_NotifyRotationDataChanged;

            NotifyRotationData(_physicalConfiguration.GetRotationData(_equipmentType, _id));
        }

        public void ReleaseServices()
        {
            if (_physicalConfiguration != null)
            {
                // The service reference is kept after release; a later AcquireServices looks it up
                // again and subscribes again.
                _physicalConfiguration.NotifyRotationDataChanged -= _physicalConfiguration_NotifyRotationDataChanged;
            }
        }

        public void SetXyzRotValue(double x, double y, double z, double aroundX, double aroundY, double aroundZ)
        {
            // The six values map one to one: x, y and z go to Offset, and the three around values
            // go to Rotation.
            OffsetAndRotation offsetAndRotation = new OffsetAndRotation()
            {
                Offset = new Offset() { X = x, Y = y, Z = z },
                Rotation = new Rotation() { AroundX = aroundX, AroundY = aroundY, AroundZ = aroundZ }
            };

            _physicalConfiguration.SetRotationData(_equipmentType, offsetAndRotation, _id);
        }

        void _physicalConfiguration_NotifyRotationDataChanged(RotateableEquipmentType type, OffsetAndRotation offsetAndRotation, string id)
        {
            if (type == _equipmentType && id == _id)
            {
                NotifyRotationData(offsetAndRotation);
            }
        }

        /// <summary>
        /// The service has no data for a unit that is not installed: nothing is sent then.
        /// </summary>
        private void NotifyRotationData(OffsetAndRotation offsetAndRotation)
        {
            // With no subscriber the data is dropped, so a listener must be attached before
            // AcquireServices to see the first values.
            if (offsetAndRotation != null && OffsetAndRotationDataChanged != null)
            {
                OffsetAndRotationDataChanged(new XyzRotValue() { XyzValue = ShipWcfDataModel.OffsetToXyzValue(offsetAndRotation.Offset), RotValue = RotationToRotValue(offsetAndRotation.Rotation) });
            }
        }

        public static RotValue RotationToRotValue(Rotation rotation)
        {
            // Each angle gets the full double range as its minimum and maximum, so no angle is
            // bounded here; rotation must not be null.
            return new RotValue()
            {
                AroundX = new DoubleValueWithAttribute() { Value = rotation.AroundX, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                AroundY = new DoubleValueWithAttribute() { Value = rotation.AroundY, Minimum = Double.MinValue, Maximum = Double.MaxValue },
                AroundZ = new DoubleValueWithAttribute() { Value = rotation.AroundZ, Minimum = Double.MinValue, Maximum = Double.MaxValue }
            };
        }
    }
}
