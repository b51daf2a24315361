/*
 * Keeps one shared table of view items keyed by parameter name, so a value set once reaches every
 * handler joined to that name. Attach either adds a new item and returns its default, or joins the
 * caller's handler to the existing item and returns that item's current value; UpdateValue stores
 * a new value and invokes the joined handlers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ViewManagement.ViewManager
{
    [Export(typeof(IGlobalViewItemProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GlobalActiveViewItemProvider : IGlobalViewItemProvider
    {
        public GlobalActiveViewItemProvider()
        {
            ViewItems = new Dictionary<string, ActiveViewItem>();
        }

        public Dictionary<string, ActiveViewItem> ViewItems { get; private set; }

        public bool UpdateValue(string parameterName, object value)
        {
            // When the name is absent, SingleOrDefault yields a default pair whose Value is null,
            // so that case and a stored null item both return false.
            var viewItem = ViewItems.SingleOrDefault(v => v.Key == parameterName);
            var found = false;
            if (viewItem.Value != null)
            {
                viewItem.Value.CurrentValue = value;
                if (viewItem.Value.EventHandler != null)
                {
                    viewItem.Value.EventHandler(value);
                }

                found = true;
            }

            return found;
        }

        public object Attach(ActiveViewItem activeViewItem)
        {
            var viewItem = ViewItems.SingleOrDefault(v => v.Key == activeViewItem.ParameterName);
            object result;
            if (viewItem.Value != null)
            {
                viewItem.Value.EventHandler += activeViewItem.EventHandler;
                result = viewItem.Value.CurrentValue;
            }
            else
            {
                ViewItems.Add(activeViewItem.ParameterName, activeViewItem);
                result = activeViewItem.DefaultValue;
            }

            return result;
        }
    }
}
