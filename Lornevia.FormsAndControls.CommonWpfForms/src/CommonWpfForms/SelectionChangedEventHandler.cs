/*
 * Parameterless delegate for handlers told that a selection changed.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public delegate void SelectionChangedEventHandler();
}
