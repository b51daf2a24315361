/*
 * Supplies four BOOTP server parameter texts as static read-only properties of a class that holds
 * no instance state, each built on demand from its own CommonTexts.Module1 field; nothing is
 * cached, so every read constructs a new string.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class BootpServer
    {
        /// <summary>
        /// Each getter pairs one property with one field (bbx here, then bbv, bbu and bbw), so
        /// adding a text means adding another getter of this shape.
        /// </summary>
        public static string BootpServerString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bbx);
                }
            }
        }
        public static string IpRangeUpperLimitString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bbv);
                }
            }
        }
        public static string IpRangeLowerLimitString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bbu);
                }
            }
        }
        public static string BootpActiveString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bbw);
                }
            }
        }
    }
}
