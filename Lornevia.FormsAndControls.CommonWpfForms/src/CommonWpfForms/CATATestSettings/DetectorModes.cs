/*
 * Three detector modes numbered from zero: SO_CFAR 0, GO_CFAR 1, CA_CFAR 2.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.CATATestSettings
{
    public enum DetectorModes
    {
        SO_CFAR = 0,
        GO_CFAR,
        CA_CFAR
    }
}
