using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// Holder of <see cref="TruOnOffStateViewModel"/> for both <see cref="LampGroup.Beamformer1"/> and <see cref="LampGroup.Beamformer2"/>.
    /// </summary>
    public interface IViewModelWrapperBeamformer
    {
        /// <summary>
        /// On/OffView Beamformer 1.
        /// </summary>
        TruOnOffStateViewModel ViewModelBeamformer1 { get; }

        /// <summary>
        /// On/OffView Beamformer 2.
        /// </summary>
        TruOnOffStateViewModel ViewModelBeamformer2 { get; }

    }
}
