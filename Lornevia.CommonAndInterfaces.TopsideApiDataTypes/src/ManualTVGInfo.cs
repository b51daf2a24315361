using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Manual TVG settings of a channel processing chain.
    /// </summary>
    [DataContract]
    public struct ManualTVGInfo
    {
    }
}
