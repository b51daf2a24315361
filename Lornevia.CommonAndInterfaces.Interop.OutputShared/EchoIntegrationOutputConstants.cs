namespace Lornevia.CommonAndInterfaces.Interop.OutputShared
{
    /// <summary>
    /// Constants of the echo integration output.
    /// </summary>
    public class EchoIntegrationOutputConstants
    {
        /// <summary>
        /// Which part of the sA is read; the interpretation form (051) asks for the total as 16.
        /// </summary>
        public enum SA_CATEGORY
        {
            TOTAL = 16
        }
    }
}
