/*
 * Adds nothing to MenuAttributes<int>; every member is inherited from the generic base.
 */
namespace Lornevia.MenuManagement.MenuParameters
{
    public class IntMenuAttributes : MenuAttributes<int>
    {
    }
}
