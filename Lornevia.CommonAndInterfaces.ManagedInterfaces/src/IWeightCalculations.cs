/*
 * Converts between related weight values. Each method takes one of bmw, w or msr together with
 * a_wl, and with N where a count is needed. It returns the other values through out parameters.
 * The bmw form also returns bmwNew, and the second w_2_outputs overload takes an extra thr
 * argument.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWeightCalculations
    {
        void bmw_2_outputs(
                    double bmw,
                    int    N,
                    double a_wl,
                    out double[] w,
                    out double[] bmp,
                    out double msr,
                    out double bmwNew);

        void w_2_outputs(
                    double[] w,
                    double   a_wl,
                    out double[] bmp,
                    out double bmw,
                    out double msr);

        void msr_2_outputs(
                    double msr,
                    int    N,
                    double a_wl,
                    out double[] w,
                    out double[] bmp,
                    out double bmw);

        void w_2_outputs(
                    double[] w,
                    double a_wl,
                    double thr,
                    out double[] bmp,
                    out double bmw,
                    out double msr);
    }
}
