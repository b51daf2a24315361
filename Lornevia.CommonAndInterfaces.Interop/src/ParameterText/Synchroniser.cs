/*
 * Provides the synchroniser's parameter text, covering ping mode, sync mode, port and timing
 * settings, through static read-only properties. Each getter copies one Module1 field into a new
 * string when read, so the class holds no state and calls may come in any order. Namespace is
 * built the same way as the String-suffixed properties.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    // Synchroniser

    public class Synchroniser
    {
        /// <summary>
        /// This is an ordinary string property. In code it is unrelated to the C# namespace
        /// declared above, and it returns whatever text Module1.arn holds when read.
        /// </summary>
        unsafe public static string Namespace
        {
            get
            {
                return new string(Module1.arn);
            }
        }
        unsafe public static string PingModeString
        {
            get
            {
                return new string(Module1.bkq);
            }
        }
        unsafe public static string IntervalString
        {
            get
            {
                return new string(Module1.bku);
            }
        }
        unsafe public static string MaximumString
        {
            get
            {
                return new string(Module1.bkg);
            }
        }
        unsafe public static string SinglePingString
        {
            get
            {
                return new string(Module1.bks);
            }
        }
        unsafe public static string ExtSynchModeString
        {
            get
            {
                return new string(Module1.bkk);
            }
        }
        /// <summary>
        /// StandAlone, Master and Slave read the three separate fields bkp, bkr and bkn, so each
        /// mode text is independent. Nothing here maps them to a numeric mode or checks which one
        /// is selected.
        /// </summary>
        unsafe public static string StandAloneString
        {
            get
            {
                return new string(Module1.bkp);
            }
        }
        unsafe public static string MasterString
        {
            get
            {
                return new string(Module1.bkr);
            }
        }
        unsafe public static string SlaveString
        {
            get
            {
                return new string(Module1.bkn);
            }
        }
        unsafe public static string SynchroniserString
        {
            get
            {
                return new string(Module1.bko);
            }
        }
        unsafe public static string ExecuteNextPingString
        {
            get
            {
                return new string(Module1.bkj);
            }
        }
        unsafe public static string SyncPortString
        {
            get
            {
                return new string(Module1.bkt);
            }
        }
        unsafe public static string SyncModeString
        {
            get
            {
                return new string(Module1.bki);
            }
        }
        /// <summary>
        /// This returns text only; no delay value is stored or converted here. ThreadPeriodString
        /// follows the same pattern.
        /// </summary>
        unsafe public static string SyncDelayString
        {
            get
            {
                return new string(Module1.bkm);
            }
        }
        unsafe public static string DebugModeString
        {
            get
            {
                return new string(Module1.bkl);
            }
        }
        unsafe public static string ThreadPeriodString
        {
            get
            {
                return new string(Module1.bkh);
            }
        }
        /// <summary>
        /// Like every getter in this class, this copies the text at read time, so comparisons
        /// should use string equality rather than object identity.
        /// </summary>
        unsafe public static string IgnoreSlaveAckString
        {
            get
            {
                return new string(Module1.bkv);
            }
        }
    }
}
