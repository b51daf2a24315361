/*
 * Gets and sets active data source info as strings keyed by type.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDataSourceMgr
    {
        string GetActiveDataSourceInfo(String type);
        void SetActiveDataSourceInfo(String type, String info);
    }
}
