/*
 * Backs the units dialog. When services are acquired it walks the global display's sub-objects and
 * wraps each engineering-unit object that offers more than one unit in a UnitItem. Any item's
 * selection change sets HasChanges, and OnAcceptChanges sends every item's selection to its unit
 * object before the base accept handling runs. Loading errors are logged and leave the list as it
 * was.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.EngineeringUnit;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.Units
{
    public class UnitsViewModel : FormControlViewModel
    {
        private IObjectInfo _globalDisplay;
        private ILanguageManager _languageManager;
        private List<UnitItem> _listOfUnits = new List<UnitItem>();

        public UnitsViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "UnitDialog";
            Name = "UnitsViewModel";
        }

        public override void OnAcquireServices(object[] parameters)
        {
            try
            {
                _globalDisplay = ServiceProvider.GetService(typeof(IGlobalDisplayCtrl)) as IObjectInfo;
                _languageManager = ServiceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
                object subObjects = null;
                if (_globalDisplay != null)
                {
                    _globalDisplay.EnumSubObjects(out subObjects);
                }
                // Without a global display subObjects stays null; ListOfUnits is replaced only
                // when the enumerator reports OK, otherwise the earlier list stays.
                ComEnumUnknown subObjectEnum = new ComEnumUnknown(subObjects);
                if (subObjectEnum.IsOK())
                {
                    List<UnitItem> units = new List<UnitItem>();
                    foreach (object subObject in subObjectEnum)
                    {
                        IEngUnit engUnit = subObject as IEngUnit;
                        // Objects with at most one unit are left out, so every listed item has a
                        // real choice.
                        if (engUnit != null && !HasOnlyOneItem(engUnit))
                        {
                            UnitItem unitItem = new UnitItem(engUnit, _languageManager);
                            unitItem.OnSelectionChanged += unitItem_OnSelectionChanged;
                            units.Add(unitItem);
                        }
                    }
                    ListOfUnits = units;
                }
                // Reset after loading so the dialog opens unchanged; an exception above skips this
                // reset, is only logged, and the base handling still runs.
                HasChanges = false;
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("UnitDialogViewModel:Exception reading parameters. " + ex.Message);
            }
            base.OnAcquireServices(parameters);
        }

        private void unitItem_OnSelectionChanged()
        {
            HasChanges = true;
        }

        public void OnSelectChanged(bool hasChanges)
        {
        }

        public override bool OnAcceptChanges()
        {
            foreach (UnitItem unitItem in ListOfUnits)
            {
                unitItem.AcceptChange();
            }
            return base.OnAcceptChanges();
        }

        /// <summary>
        /// Reads one value, then a second with Next; a null second value, a null Current, or an
        /// exception from Current all count as single-item.
        /// </summary>
        private static bool HasOnlyOneItem(IEngUnit engUnit)
        {
            object units;
            engUnit.EnumUnits(out units);
            ComEnumString unitEnum = new ComEnumString(units);
            unitEnum.Next();
            object second = unitEnum.Next();
            if (second == null)
            {
                return true;
            }
            try
            {
                if (unitEnum.Current == null)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
            return false;
        }

        public List<UnitItem> ListOfUnits
        {
            get { return _listOfUnits; }
            // Raises OnPropertyChanged so bound views refresh when the whole list is replaced;
            // changes inside the list raise nothing.
            set
            {
                _listOfUnits = value;
                OnPropertyChanged("ListOfUnits");
            }
        }
    }
}
