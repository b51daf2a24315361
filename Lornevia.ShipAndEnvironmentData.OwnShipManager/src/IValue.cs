/*
 * Base for parameter and telegram values: a name, an input status and a timestamp.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    using CommonAndInterfaces.ManagedInterfaces;

    public interface IValue
    {
        string Name { get; set; }

        InputStatus InputStatus { get; set; }

        ulong Timestamp { get; set; }

        System.Type GetType();
    }
}
