/*
 * Resolves MEF parts of type T in two ways: by a metadata name, using the subclass's Match
 * override, or by a contract type looked up in the injected container. Subclasses must assign
 * ObjectFactories, usually in OnImportsSatisfied, before CreateObjectByName is called.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace Lornevia.ViewManagement.ViewUtilities
{
    public abstract class GenericResolverService<T, TMetadata> : IGenericResolverService<T>
    {
        public GenericResolverService()
        {
        }

        [Import("CompositionContainer")]
        public CompositionContainer CompositionContainer { get; set; }

        /// <summary>
        /// Null until a subclass assigns it, and CreateObjectByName reads it without a null check.
        /// </summary>
        protected IEnumerable<ExportFactory<T, TMetadata>>
        ObjectFactories { get; set; }

        #region IGenericResolverService<T>

        public T CreateObjectByName(string name)
        {
            T result = default(T);
            // The first factory whose metadata matches wins, so two exports with the same name
            // resolve to whichever MEF enumerates first; no match returns default(T).
            var objectFactory = ObjectFactories.FirstOrDefault(l => Match(l.Metadata, name));

            if (objectFactory != null)
            {
                result = objectFactory.CreateExport().Value;
            }

            return result;
        }

        public T CreateObjectByType(Type type, bool sharedPart, string viewName)
        {
            T result = default(T);

            if (sharedPart)throw new NotImplementedException();
            var export = CompositionContainer.GetExports(type, null, null).FirstOrDefault();
            
            if (export!=null)
            { 
                result = (T)export.Value;
            }

            return result;
        }


        #endregion

        protected abstract bool Match(TMetadata metadata, string arg);
    }


}
