/*
 * Describes a named item by its value, update time, validity flag and tag.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IItemInfo
    {
        string Name { get; }
        DateTime UpdateTime { get; }
        object Value { get; }
        bool Valid { get; }
        string Tag { get; }
    }
}
