/*
 * Declares the COM-visible control surface of the top level launcher. It holds configuration and
 * global parameter storage and the root catalog paths. It starts and shuts down components from a
 * bin folder, and finds a component by name and service id, returned as a plain object the caller
 * casts.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Control interface for the top level launcher exe.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("882716A1-D91C-4B46-893E-BB1DD43519ED")]
    public interface IComponentLauncher
    {
        IHierarchicalParameterStg ConfigurationParameterStorage
        { 
            get;
            set;
        }

        bool LaunchComponents(string binFolder);
        bool ShutdownComponents();

        string InstallationRootCatalog { get; set; }
        string ApplicationDataRootCatalog { get; set; }

        string ConfigSettingsRootCatalog { get; set; }

        IHierarchicalParameterStg GlobalParameterStorage { get; set; }

        object GetComponentByName(string theName, Guid serviceId);

        string ApplicationDocumentsRootCatalog { get; set; }
        bool DisplayDetailedStartupTimingInfo { get; set; }
    }
}
