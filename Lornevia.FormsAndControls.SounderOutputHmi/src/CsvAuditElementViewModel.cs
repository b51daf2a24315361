/*
 * Audit element view model for CSV output; all of its behaviour comes from the shared audit base.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class CsvAuditElementViewModel : BaseAuditElementViewModel
    {
        public CsvAuditElementViewModel(IFormService formService)
            : base(formService)
        {

        }
    }
}
