using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The file name misspells Event; the type name is what callers use.
    /// </summary>
    public delegate void LampGroupDefinitionsEventHandler(object sender, List<ILampGroupDefinition> lampGroupDefinitions);
}
