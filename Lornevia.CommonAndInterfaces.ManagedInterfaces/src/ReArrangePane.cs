/*
 * Callback that takes a pane view.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void ReArrangePane(IPaneViewBase pane);
}
