using System;
using System.ComponentModel.Composition;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Exports the class under IViewMetadata, with LayerType as its metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportLayerAttribute : ExportAttribute
    {
        /// <summary>
        /// Only one layer type may be given, because AllowMultiple is false.
        /// </summary>
        private string _layerType;

        public ExportLayerAttribute(string layerType) : base(typeof(IViewMetadata))
        {
            _layerType = layerType;
        }

        public string LayerType
        {
            get
            {
                return _layerType;
            }
        }
    }

    /// <summary>
    /// To assist the IViewFactory in locating all implementations of IViewModel, including views
    /// which are defined in the Topside code.  IViewModels with this attribute are associated
    /// with a view using the ILayerType interface which may also be implemented by topside
    /// views or by a ViewDefinition
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportViewModelAttribute : ExportAttribute
    {
        private string _name;

        /// <summary>
        /// Exports under IViewMetadata with Name as metadata; Name is the key used to match a view
        /// model to its view.
        /// </summary>
        public ExportViewModelAttribute(string name) : base(typeof(IViewMetadata))
        {
            _name = name;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
    }
}
