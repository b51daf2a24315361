/*
 * A morse element at a given level made up of basic tokens, which are returned as a list.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IComplexMorseElement
    {

        MorseElementLevels ElementLevel { get; }

        IList<IBasicMorseElement> GetAllTokens();

    }

}
