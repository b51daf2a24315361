using System;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// A source of installation values (parameter server or ship configuration service), connected
    /// while its page holds services.
    /// </summary>
    public interface IInstrumentInstallationDataModel
    {
        void AcquireServices(IServiceProvider serviceProvider);

        void ReleaseServices();
    }

    /// <summary>
    /// Offset only.
    /// </summary>
    public interface IOffsetDataModel
    {
        void SetXyzValue(double x, double y, double z);

        event OffsetDataDelegate OnOffsetDataChanged;
    }

    /// <summary>
    /// Offset and size.
    /// </summary>
    public interface IOffsetAndDimensionsDataModel
    {
        void SetXyzDimValue(double x, double y, double z, double length, double width, double height);

        event OffsetAndDimensionsDataDelegate OffsetAndDimensionsDataChanged;
    }

    /// <summary>
    /// Offset and rotation.
    /// </summary>
    public interface IOffsetAndRotationDataModel
    {
        void SetXyzRotValue(double x, double y, double z, double aroundX, double aroundY, double aroundZ);

        event OffsetAndRotationDataDelegate OffsetAndRotationDataChanged;
    }
}
