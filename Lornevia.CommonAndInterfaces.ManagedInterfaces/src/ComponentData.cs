/*
 * Plain mutable record describing one component: a managed flag plus name, last-modified, version,
 * interop and path strings. The constructor does nothing, so properties start null or false until
 * the caller assigns them.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class ComponentData
    {
        public ComponentData()
        { }
        public bool IsManaged
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string LastModified
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public string Interop
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

    }
}
