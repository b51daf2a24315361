/*
 * Audit element view model for HTML output; all of its behaviour comes from the shared audit base.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class HtmlAuditElementViewModel : BaseAuditElementViewModel
    {
        public HtmlAuditElementViewModel(IFormService formService)
            : base(formService)
        {
        }
    }
}
