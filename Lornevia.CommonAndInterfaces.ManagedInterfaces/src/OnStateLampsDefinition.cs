/*
 * Callback that passes the list of lamp group definitions.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnStateLampsDefinition(List<ILampGroupDefinition> lampGroupDefinitions);
}
