namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum InputStatus
    {
        /// <summary>
        /// Explicit values cross interop boundaries; keep them stable.
        /// </summary>
        Timeout = 0x0,
        Ok = 0x1,
        Degrayed = 0x2,

        /// <summary>
        /// No input has arrived yet (a value never set).
        /// </summary>
        NoInput = 0x3,

        /// <summary>
        /// Input arrived but is not valid.
        /// </summary>
        Invalid = 0x4,

        /// <summary>
        /// The value is entered by hand.
        /// </summary>
        Manual = 0x5,

        /// <summary>
        /// The value follows the automatic (telegram) source.
        /// </summary>
        Auto = 0x6,

        /// <summary>
        /// The value is taken from a secondary or assumed source.
        /// </summary>
        Assume = 0x7,

        // Other names the parts use for the same states.
        TimedOut = Timeout,
        TimeOut = Timeout,
        Missing = Timeout,
        None = Timeout,
        Valid = Ok,
        ParameterOk = Ok,
        MANUAL_VALUE = Ok,
        NoParameterInput = NoInput,
        MANUAL_MODE = NoInput,
        Status_NotAvail = NoInput,
        Wrong = Invalid,
        Released = Ok,
        // The states as the menu values (031) read them, at the core's numbers.
        Measured = Timeout,
        Active = Ok,
        Passive = Degrayed,
        Erroneous = Invalid
    }
}
