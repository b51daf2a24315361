/*
 * Provides three TVG option texts as static properties, each read from its own CommonTexts.Module1
 * field inside an unsafe block and rebuilt as a new string on every get.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class HydrographyTVG
    {
        public static string NoTGV
        {
            get
            {
                unsafe
                {
                    // Property order and field order differ: NoTGV reads awh, Log20TVG reads awg
                    // and Log40TVG reads awi.
                    return new string(CommonTexts.Module1.awh);
                }
            }
        }
        public static string Log20TVG
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.awg);
                }
            }
        }
        public static string Log40TVG
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.awi);
                }
            }
        }
    }
}
