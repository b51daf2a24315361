/*
 * A form set up through Initialize with services, storage and extra objects, and opened through
 * Activate.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IForm
    {
        /// <summary>
        /// Takes the modeless flag as an int and returns a uint.
        /// </summary>
        uint Activate(int lModeless);
        void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects);
    }
}
