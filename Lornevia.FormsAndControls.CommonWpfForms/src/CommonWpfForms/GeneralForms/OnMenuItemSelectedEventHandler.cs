/*
 * Delegate signature for handlers that receive the selected menu item view model.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
    public delegate void OnMenuItemSelectedEventHandler(MenuItemViewModel selectedMenuItemViewModel);
}
