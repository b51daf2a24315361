using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// Bridges the offset of one piece of equipment in the ship configuration service to an offset
    /// page. It sends the offset on acquire and again on each change the service reports for it.
    /// </summary>
    public class OffsetWcfDataModel : IOffsetDataModel, IInstrumentInstallationDataModel
    {
        private readonly OffsetEquipmentType _offsetEquipmentType;
        private IPhysicalConfiguration _physicalConfiguration;

        public event OffsetDataDelegate OnOffsetDataChanged;

        public OffsetWcfDataModel(OffsetEquipmentType offsetEquipmentType)
        {
            _offsetEquipmentType = offsetEquipmentType;
        }

        public void AcquireServices(IServiceProvider serviceProvider)
        {
            _physicalConfiguration = (IPhysicalConfiguration)serviceProvider.GetService(typeof(IPhysicalConfiguration));

            if (_physicalConfiguration == null)
            {
                MsgLog.LogDebugMessage("Could not locate interface IPhysicalConfiguration");
                return;
            }

            _physicalConfiguration.NotifyOffsetDataChanged += _physicalConfiguration_NotifyOffsetDataChanged;

            NotifyOffsetData(_physicalConfiguration.GetOffsetData(_offsetEquipmentType));
        }

        public void ReleaseServices()
        {
            if (_physicalConfiguration != null)
            {
                _physicalConfiguration.NotifyOffsetDataChanged -= _physicalConfiguration_NotifyOffsetDataChanged;
            }
        }

        public void SetXyzValue(double x, double y, double z)
        {
            _physicalConfiguration.SetOffsetData(_offsetEquipmentType, new Offset() { X = x, Y = y, Z = z });
        }

        void _physicalConfiguration_NotifyOffsetDataChanged(OffsetEquipmentType type, Offset offset)
        {
            if (type == _offsetEquipmentType)
            {
                NotifyOffsetData(offset);
            }
        }

        /// <summary>
        /// The service has no offset for equipment that is not installed: nothing is sent then.
        /// </summary>
        private void NotifyOffsetData(Offset offset)
        {
            if (offset != null && OnOffsetDataChanged != null)
            {
                OnOffsetDataChanged(ShipWcfDataModel.OffsetToXyzValue(offset));
            }
        }
    }
}
