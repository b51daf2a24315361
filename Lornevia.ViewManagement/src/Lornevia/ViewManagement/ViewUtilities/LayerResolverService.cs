/*
 * Supplies layers and layer view models from MEF imports. Layers are picked by the LayerType in
 * their metadata, and view models by the Name in theirs through the base class. Once imports are
 * satisfied, the view model factories become the base class's ObjectFactories, so name lookups
 * work only after composition.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Lornevia.ViewManagement.ViewUtilities
{
    [Export(typeof(ILayerResolverService))]
    public class LayerResolverService
        : GenericResolverService<ILayerViewModel, IViewModelMetadata>, ILayerResolverService, IPartImportsSatisfiedNotification
    {
        public LayerResolverService()
        {
        }

        [ImportMany]
        public IEnumerable<ExportFactory<ILayerViewModel, IViewModelMetadata>>
        LayerViewModels { get; set; }

        [ImportMany]
        public IEnumerable<ExportFactory<ILayer, ILayerMetadata>>
        LayerFactories { get; set; }

        public void OnImportsSatisfied()
        {
            ObjectFactories = LayerViewModels;
        }

        #region ILayerResolverService

        public ILayer CreateLayer(string layerType)
        {
            // LayerType is compared by exact, case-sensitive string equality. An unknown type
            // returns null rather than throwing, and each call creates a new layer from the
            // factory.
            var lazy = LayerFactories.FirstOrDefault(o => o.Metadata.LayerType == layerType);
            if (lazy != null)
                return lazy.CreateExport().Value;
            return null;
        }

        public ILayerViewModel CreateLayerViewModelByName(string name)
        {
            return base.CreateObjectByName(name);
        }

        #endregion

        protected override bool Match(IViewModelMetadata metadata, string arg)
        {
            return metadata.Name == arg;
        }

    }


}
