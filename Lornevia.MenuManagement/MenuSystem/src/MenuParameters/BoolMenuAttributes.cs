/*
 * Turns a stored attribute into a bool, setting the caller's isUpdated flag when it differs from
 * the default; the flag is only ever raised, never cleared.
 */
namespace Lornevia.MenuManagement.MenuParameters
{
    public class BoolMenuAttributes : MenuAttributes<bool>
    {
        public override bool ConvertAttributeToValue(object value, object defaultValue, ref bool isUpdated)
        {
            if (value!=defaultValue)
            {
                isUpdated = true;
            }
            // The unboxing cast needs a boxed int: 0 gives false, 1 gives true, and any other int,
            // e.g. 5, goes to Convert.ToBoolean, which returns true.
            switch ((int) value)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    return System.Convert.ToBoolean(value);
            }
        }

    }
}
