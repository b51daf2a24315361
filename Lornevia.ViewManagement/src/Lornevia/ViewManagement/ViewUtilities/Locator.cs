/*
 * Lets callers fetch view models by writing a member name on a dynamic locator:
 * locator.MainViewModel resolves the name "MainViewModel" through the resolver service. The two
 * shared MEF exports set their resolver in OnImportsSatisfied. Member access before composition
 * hits a null Resolver, and that error is caught and logged.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;

namespace Lornevia.ViewManagement.ViewUtilities
{
    public class GenericLocator<T>
        :DynamicObject
    {
        protected IGenericResolverService<T> Resolver { get; set; }

        /// <summary>
        /// Static, so it is shared by every locator with the same T; Count reports its size.
        /// </summary>
        private static Dictionary<string, object> _dictionary = new Dictionary<string, object>();

        public GenericLocator()
        {
        }

        public int Count { get { return GenericLocator<T>._dictionary.Count; } }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            String name = binder.Name;
            bool success = false;
            result = null;

            try
            {
                // No match returns default(T), which still counts as success, so the dynamic
                // access yields null.
                result = Resolver.CreateObjectByName(name);
                success = true;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage(string.Format("Error getting the '{0}' object of type " +typeof(T).Name + " from MEF",name) + ": " + e);
            }

            // Returning false after a failure makes the dynamic binder raise its own
            // member-not-found error to the caller.
            return success;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Assigning a name again overwrites its earlier value.
            _dictionary[binder.Name] = value;

            return true;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IViewModelLocator))]
    public class ViewModelLocator
        :GenericLocator<IViewModel>, IViewModelLocator, IPartImportsSatisfiedNotification
    {

        [Import(typeof(IViewResolverService))]
        public IViewResolverService ViewResolverService { get; set; }

        public ViewModelLocator()
        {
        }


        public void OnImportsSatisfied()
        {
            Resolver = ViewResolverService;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILayerViewModelLocator))]
    public class LayerLocator
        :GenericLocator<ILayerViewModel>,ILayerViewModelLocator, IPartImportsSatisfiedNotification
    {

        [Import(typeof(ILayerResolverService))]
        public ILayerResolverService LayerResolverService { get; set; }

        public LayerLocator()
        {
        }

        public void OnImportsSatisfied()
        {
            Resolver = LayerResolverService;
        }
    }
}
