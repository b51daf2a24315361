/*
 * Write-only hooks that give a data model element its service provider and parent.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDataModelElement
    {
        IServiceProvider ServiceProvider { set; }
        IWorkspaceDataModel Parent { set; }
    }
}
