/*
 * Applies a changed view parameter to the view's transformation. Only "ViewRange" has an effect,
 * and it becomes a vector with the same value on all three axes.
 */
using System;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ViewManagement.ViewManager
{
    [Export(typeof (IParameterToTranformationUpdater))]
    public class ParameterToTranformationUpdater : IParameterToTranformationUpdater
    {
        [Import("GetViewTransformation", AllowDefault = true)]
        public Func<string, ViewType, IViewTransformation> GetViewTransformation { get; set; }

        [Import(typeof (IGeoObjectsFactory))] public IGeoObjectsFactory GeoObjectsFactory { get; set; }

        public void UpdateTranformation(string viewName, ViewType viewType, string parameter, object value)
        {
            if (parameter == "ViewRange")
            {
                // The unboxing cast needs a boxed double exactly; a boxed int, for example, throws
                // InvalidCastException.
                UpdateViewRange(viewName, viewType, (double) value);
            }
        }

        private void UpdateViewRange(string viewName, ViewType viewType, double viewRange)
        {
            var viewTransformation = GetViewTransformation(viewName, viewType);
            if (viewTransformation != null)
                viewTransformation.ViewRangeVector = GeoObjectsFactory.CreateNewVector3(viewRange, viewRange, viewRange);
        }
    }
}
