/*
 * Presents one engineering-unit object as a selectable item. The possible units are read once in
 * the constructor, each paired with its translated text, and the current selection is resolved
 * lazily from the unit object's current menu text. Setting Selection only records it and raises
 * OnSelectionChanged; the unit object changes only when AcceptChange passes the selected raw name
 * to SelectUnit.
 */
using System.Collections.ObjectModel;
using Lornevia.CommonAndInterfaces.Interop.EngineeringUnit;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class UnitItem
    {
        private readonly ILanguageManager _languageManager;
        private readonly IEngUnit _engUnit;
        private UnitName _selected;

        public event SelectionChangedEventHandler OnSelectionChanged;

        private readonly ObservableCollection<UnitName> _alternatives = new ObservableCollection<UnitName>();

        public UnitItem(IEngUnit eUnit, ILanguageManager languageManager)
        {
            _engUnit = eUnit;
            _languageManager = languageManager;
            InitAlternatives();
        }

        private void InitAlternatives()
        {
            // A null unit object or an enumeration that is not OK leaves the alternatives empty;
            // without a language manager the raw unit string doubles as display text.
            if (_engUnit != null)
            {
                object units;
                _engUnit.EnumUnits(out units);
                ComEnumString unitEnum = new ComEnumString(units);
                if (unitEnum.IsOK())
                {
                    foreach (string unit in unitEnum)
                    {
                        string translated = unit;
                        if (_languageManager != null)
                        {
                            translated = _languageManager.GetString(unit);
                        }
                        _alternatives.Add(new UnitName(unit, translated));
                    }
                }
            }
        }

        /// <summary>
        /// Sends the raw Name, not the display text. With no selection nothing is sent; a selection
        /// found only by the getter sends the current unit back unchanged.
        /// </summary>
        public void AcceptChange()
        {
            if (_selected != null)
            {
                _engUnit.SelectUnit(_selected.Name);
            }
        }

        /// <summary>
        /// Asked from the unit object on every read, never cached, and translated when a language
        /// manager exists.
        /// </summary>
        public string Name
        {
            get
            {
                string unitType;
                _engUnit.GetUnitType(out unitType);
                if (_languageManager != null)
                {
                    unitType = _languageManager.GetString(unitType);
                }
                return unitType;
            }
        }

        public UnitName Selection
        {
            get
            {
                // Compares raw alternative names with the current menu text; if none matches,
                // _selected stays null and the search repeats on the next read. Resolving here
                // raises no OnSelectionChanged.
                if (_selected == null)
                {
                    string currentText;
                    _engUnit.GetCurrentMenuText(out currentText);
                    foreach (UnitName alternative in _alternatives)
                    {
                        if (alternative.Name == currentText)
                        {
                            _selected = alternative;
                            break;
                        }
                    }
                }
                return _selected;
            }
            set
            {
                _selected = value;
                if (OnSelectionChanged != null)
                {
                    OnSelectionChanged();
                }
            }
        }

        public ObservableCollection<UnitName> Alternatives
        {
            get { return _alternatives; }
        }
    }
}
