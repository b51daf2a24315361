/*
 * Gives the slant-range and true-range text as two static properties, each copying its own Module1
 * field into a new string per read.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class SonarView
    {
        unsafe public static string SlantRangeString
        {
            get
            {
                return new string(Module1.awf);
            }
        }
        unsafe public static string TrueRangeString
        {
            get
            {
                return new string(Module1.awe);
            }
        }
    }
}
