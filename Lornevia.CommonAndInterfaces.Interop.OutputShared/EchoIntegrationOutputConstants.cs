namespace Lornevia.CommonAndInterfaces.Interop.OutputShared
{
    /// <summary>
    /// Constants of the echo integration output.
    /// </summary>
    public class EchoIntegrationOutputConstants
    {
        /// <summary>
        /// Which part of the sA is read.
        /// </summary>
        public enum SA_CATEGORY
        {
            TOTAL
        }
    }
}
