using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Hands the lamp group definitions to the listeners of ILampGroupDefinitions.
    /// </summary>
    public delegate void LampGroupDefinitionsEventHandler(object sender, List<ILampGroupDefinition> lampGroupDefinitions);
}
