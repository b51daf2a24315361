/*
 * Adds nothing to MenuAttributes<string>; every member is inherited from the generic base.
 */
namespace Lornevia.MenuManagement.MenuParameters
{
    public class StringMenuAttributes : MenuAttributes<string>
    {
        
    }
}
