/*
 * Creates view models from MEF either by metadata name or by contract type. View models created by
 * type are stored under a caller-given view name so GetViewByName can find them later; view models
 * created by name are not stored. ObjectFactories is set from the imported view model factories in
 * OnImportsSatisfied.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Lornevia.ViewManagement.ViewUtilities
{
    [Export(typeof(IViewResolverService))]
    public class ViewResolverService
        :GenericResolverService<IViewModel,IViewModelMetadata>, IViewResolverService, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Filled only by CreateViewModelByType, with one entry per view name.
        /// </summary>
        private IDictionary<string, IViewModel> _views = new Dictionary<string, IViewModel>();

        public ViewResolverService()
        {
        }

        [ImportMany(typeof(IView), AllowRecomposition = true)]
        public Lazy<IView,IViewMetadata>[] Views { get; set; }

        [ImportMany]
        public IEnumerable<ExportFactory<IViewModel, IViewModelMetadata>>
        ViewModels { get; set; } 


        public void OnImportsSatisfied()
        {
            ObjectFactories = ViewModels;
        }

        #region IViewResolverService

        public IViewModel CreateViewModelByName(string name)
        {
            return CreateObjectByName(name);
        }

        public IViewModel CreateViewModelByType(Type type, bool sharedPart, string viewName)
        {
            IViewModel view = CreateObjectByType(type, sharedPart, viewName);
            
            if (view != null)
            {
                // Dictionary.Add throws if viewName is already present, so each view name can be
                // registered only once; a null viewName also throws.
                _views.Add(viewName, view);
            }

            return view;
            
        }

        public IViewModel GetViewByName(string viewName)
        {
            // Unknown names return null instead of throwing.
            if (_views.ContainsKey(viewName))
            {
                return _views[viewName];
            }
            return null;
        }

        #region Override

        protected override bool Match(IViewModelMetadata metadata, string arg)
        {
            return metadata.Name == arg;
        }

        #endregion
        #endregion
    }
}
