/*
 * Holds the list of lamp group definitions and raises an event about them.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILampGroupDefinitions
    {
        event LampGroupDefinitionsEventHandler OnLampGroupDefinitions;
        List<ILampGroupDefinition> GroupDefinitions { get; }
    }
}
