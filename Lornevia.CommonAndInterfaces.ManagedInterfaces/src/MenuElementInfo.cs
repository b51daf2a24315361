/*
 * Records a named menu element with its data source and keeps the element type that the source
 * reports.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class MenuElementInfo
    {
        public string ElementName { get; protected set; }
        public System.Type ElementType { get; protected set; }

        public IMenuElementDataSourceBase ElementDataSource { get; protected set; }

        /// <summary>
        /// A null provider throws NullReferenceException when ElementType is read. The type is read
        /// once here, so later changes on the provider do not show.
        /// </summary>
        public MenuElementInfo(string elementName, IMenuElementDataSourceBase provider)
        {
            ElementName = elementName;
            ElementType = provider.ElementType;
            ElementDataSource = provider;
        }
    }
}
