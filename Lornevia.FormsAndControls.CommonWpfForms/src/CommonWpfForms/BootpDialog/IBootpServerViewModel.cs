/*
 * Lets callers read or set whether a BOOTP server view model has changes.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.BootpDialog
{
    public interface IBootpServerViewModel
    {
        #region Properties
        bool HasChanges { set; get; }
        #endregion
    }
}
