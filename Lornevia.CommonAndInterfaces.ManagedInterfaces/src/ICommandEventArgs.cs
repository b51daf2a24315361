namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface ICommandEventArgs
    {
        /// <summary>
        /// UTC in milliseconds
        /// </summary>
        UInt64 Time { get; }

        /// <summary>
        /// The command text; Time is UTC milliseconds.
        /// </summary>
        String Command { get; }
    }
}
