using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.EnumDefinition
{
    /// <summary>
    /// The registration states of a data subscription, combined in its cookie: subscribed,
    /// processed and rendered.
    /// </summary>
    [Flags]
    public enum RegistrationCookie
    {
        ERegState_Subscribed = 1,
        ERegState_Processed = 2,
        ERegState_Rendered = 4
    }
}
