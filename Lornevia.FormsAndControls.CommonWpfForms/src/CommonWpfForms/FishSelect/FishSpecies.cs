/*
 * Holds one length-to-weight configuration per fish species and publishes the values of the
 * selected species as flat parameters. Four Species objects are built at construction, keyed by
 * name, and returned as child components. Their parameter changes and offset events, and this
 * component's own parameter changes, all lead to handlers that copy the selected species'
 * conversion, weight factor and weight exponent into the Current* parameters. The selection is an
 * integer index that InternalParameterChanged maps to a species name. Persistence stores the index
 * at this level, lets each species store itself under its own key, and reapplies the selection
 * after loading.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.FishSelect
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using CommonAndInterfaces.InteropInterfaces;
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility;
    using CommonAndInterfaces.Utility.Parameter.Provider;

    /// <summary>
    /// The implementation of the IFishSpecies MEF interface for the CommonWpfForms KERNEL
    /// </summary>
    [Export(typeof(IFishSpecies))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FishSpecies : ParameterProviderComponent, IFishSpecies, IPersistStateDN
    {
        #region Fields

        /// <summary>
        /// Dictionary keys double as species component names; this key is the one used for index 3.
        /// </summary>
        internal const string OtherString = "Other_Generic";

        /// <summary>
        /// Keyed by species name. The key equals the Species component name, which the handlers
        /// compare with selectedSpeciesName to tell whether the changed species is the selected
        /// one.
        /// </summary>
        private readonly Dictionary<string, Species> _specieList = new Dictionary<string, Species>();
        internal static string HerringString = "Herring_Generic";
        internal static string AnchovyString = "Anchovy_Generic";
        internal static string WhitefishString = "Whitefish_Generic";
        /// <summary>
        /// The Current* parameters mirror the selected species. All three are rewritten on every
        /// selection change, and currentConversion also when that species' length offset changes.
        /// </summary>
        private DoubleParameter currentConversion = new DoubleParameter();
        private DoubleParameter currentWeightExponent = new DoubleParameter();
        private DoubleParameter currentWeightFactor = new DoubleParameter();
        /// <summary>
        /// Index of the selected species: 0 whitefish, 1 herring, 2 anchovy, 3 other, as mapped in
        /// InternalParameterChanged.
        /// </summary>
        private IntParameter selectedSpecies = new IntParameter();

        private StringParameter selectedSpeciesName = new StringParameter();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FishSpecies" /> class and initializes parameters
        /// </summary>
        public FishSpecies()
        {
            InitializeParameters();
            ComponentName = "FishSpecies";
        }

        #endregion

        #region Members used by the KERNEL for this component

        /// <summary>
        /// Loads the species length to weight configuration
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool OnLoadConfiguration()
        {
            // Nothing is read here; species values come from the constructor literals and from
            // LoadState_r.
            return true;
        }

        /// <summary>
        /// Override of <see cref="IParameterProvider" />
        /// </summary>
        /// <returns>The species list</returns>
        protected override IEnumerable GetChildren()
        {
            // Returns the four Species objects, so the parameter provider sees them as children of
            // this component.
            return _specieList.Values;
        }

        /// <summary>
        /// The LoadState functionality of <see cref="IPersistStateDN" />
        /// </summary>
        /// <param name="pUnkStateContext">THe state context object</param>
        /// <param name="persistStateFlag">The persist state flag</param>
        /// <param name="pIUnkClientsEnum">The clients this object should load from, if not this object</param>
        /// <param name="result">Result code for the persisting</param>
        /// <seealso cref="IPersistStateDN" />
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Starts at -2 and becomes 0 once storage is opened. Each species load then overwrites
            // it, so the value returned is the one written by the last species in dictionary
            // order.
            result = -2;
            var stateStorage = new ParamStg(pUnkStateContext);
            if (stateStorage != null)
            {
                result = 0;
                // The index is restored before the species so that the reapply step below uses the
                // loaded selection.
                selectedSpecies.Set(stateStorage.GetLongValue(selectedSpecies.Name, selectedSpecies));

                foreach (var item in _specieList)
                {
                    var persistStateDN = item.Value as IPersistStateDN;
                    if (persistStateDN != null)
                    {
                        // Each species reads its offset and weight values from a sub-key named
                        // after its dictionary key, as written by SaveState_r.
                        persistStateDN.LoadState_r(stateStorage.OpenKey(item.Key), persistStateFlag, pIUnkClientsEnum, out result);
                    }
                }

                // Reapplying the selection after all species have loaded copies the loaded values
                // of the selected species into the Current* parameters; doing it earlier would
                // publish the values from before the load.
                InternalParameterChanged(selectedSpecies.Name, selectedSpecies.Value);
            }
        }

        /// <summary>
        /// The SaveState functionality of <see cref="IPersistStateDN" />
        /// </summary>
        /// <param name="pUnkStateContext">THe state context object</param>
        /// <param name="persistStateFlag">The persist state flag</param>
        /// <param name="pIUnkClientsEnum">The clients this object should load from, if not this object</param>
        /// <param name="result">Result code for the persisting</param>
        /// <seealso cref="IPersistStateDN" />
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = -2;
            var stateStorage = new ParamStg(pUnkStateContext);
            if (stateStorage != null)
            {
                result = 0;
                // Only the selected index is stored at this level. Conversion values are kept per
                // species, and the Current* parameters are derived again on load.
                stateStorage.SetLongValue(selectedSpecies.Name, selectedSpecies);
            }

            foreach (var item in _specieList)
            {
                var persistStateDN = item.Value as IPersistStateDN;
                if (persistStateDN != null)
                {
                    // Writes each species under its own sub-key; these key names must stay equal
                    // to the ones LoadState_r opens.
                    persistStateDN.SaveState_r(stateStorage.OpenKey(item.Key), persistStateFlag, pIUnkClientsEnum, out result);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the index of the selected species
        /// </summary>
        /// <value>The index of the selected species</value>
        public int SelectedSpecies
        {
            get
            {
                // IntParameter converts implicitly to its int value.
                return selectedSpecies;
            }

            set
            {
                // Setting the property works like a parameter change: the index is stored and the
                // Current* parameters are recomputed at once.
                selectedSpecies.Set(value);
                InternalParameterChanged(selectedSpecies.Name, value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get a specific species length to weight configuration
        /// </summary>
        /// <param name="speciesName">The name of the species</param>
        /// <returns>The species length to weight configuration</returns>
        public ISpecies GetSpecies(string speciesName)
        {
            // Lookup uses the dictionary's default comparer, so the name must match the key
            // exactly; an unknown name gives null.
            if (_specieList.ContainsKey(speciesName))
            {
                return _specieList[speciesName];
            }

            return null;
        }

        private void InitializeParameters()
        {
            // The Current* defaults equal the whitefish values added below (-62.0, 0.01, 3.0),
            // which matches the default selection 0.
            Add(currentConversion.Initialize("CurrentConversion", "Factor for selected species dB to length conversion", -62.0, -100.0, -50.0, -62.0));
            Add(currentWeightFactor.Initialize("CurrentWeightFactor", "Factor for selected species length to g conversion", 0.01, 0.0003, 0.02, 0.01));
            Add(currentWeightExponent.Initialize("CurrentWeightExponent", "Exponent for selected species length to g conversion", 3.0, 2.5, 3.5, 3.0));
            Add(selectedSpecies.Initialize("SelectedSpecies", "Species: whitefish(0), Herring(1), Anchovy(2), Other(3)", 0, 0, 3, 0));
            Add(selectedSpeciesName.Initialize("SelectedSpeciesName", "Species as string", WhitefishString));
            selectedSpeciesName.AddAttribute(CommonAndInterfaces.Interop.ParameterText.ParamAttributes.ValueList, WhitefishString);
            selectedSpeciesName.AddAttribute(CommonAndInterfaces.Interop.ParameterText.ParamAttributes.Namespace, "Fish");
            // Each species gets its conversion factor, weight factor and weight exponent; the
            // conversion literals reappear as fallbacks in InternalParameterChanged.
            _specieList.Add(WhitefishString, new Species(WhitefishString, -62.0, 0.01, 3.0));
            _specieList.Add(HerringString, new Species(HerringString, -63.0, 0.0075, 3.0));
            _specieList.Add(AnchovyString, new Species(AnchovyString, -71.0, 0.006, 3.0));
            _specieList.Add(OtherString, new Species(OtherString, -62.0, 0.01, 3.0));
            // Both events are wired for every species. ParameterChanged reports parameter edits
            // such as LengthOffset, and OnOffsetChanged fires when the Species.LengthOffset
            // property setter is used.
            for (var i = 0; i < _specieList.Count; i++)
            {
                _specieList.Values.ElementAt(i).ParameterChanged += FishSpeciesParameterChanged;
                _specieList.Values.ElementAt(i).OnOffsetChanged += FishSpecies_OnOffsetChanged;
            }

            // This component's own parameter changes, such as an external edit of SelectedSpecies,
            // go through the same handler and so reach InternalParameterChanged.
            ParameterChanged += FishSpeciesParameterChanged;
        }

        private void FishSpeciesParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // A LengthOffset change only affects that species' conversion, so currentConversion is
            // refreshed when the sender is the selected species and nothing else is recomputed.
            // Example: with herring selected and an offset of 2, LengthConversion gives -63.0 - 2
            // = -65.0.
            if ("LengthOffset" == args.Name)
            {
                var species = sender as Species;
                if (species != null)
                {
                    if (((IComponentInfo)species).Name == (string)selectedSpeciesName)
                    {
                        currentConversion.Set(species.LengthConversion);
                    }
                }

                return;
            }

            // Any other name is forwarded; InternalParameterChanged acts only on the
            // SelectedSpecies name and ignores the rest, including species weight edits.
            InternalParameterChanged(args.Name, args.Value);
        }

        private void FishSpecies_OnOffsetChanged(object sender, EventArgs e)
        {
            // Performs the same refresh as the LengthOffset branch above, for offsets set through
            // the Species.LengthOffset property.
            var species = sender as Species;
            if (species != null)
            {
                if (((IComponentInfo)species).Name == (string)selectedSpeciesName)
                {
                    currentConversion.Set(species.LengthConversion);
                }
            }
        }

        /// <summary>
        /// Maps the selected index to a species name and copies that species' values into the
        /// Current* parameters. If the dictionary lacks the entry, only currentConversion is set,
        /// to that species' initial factor, and the weight parameters keep their previous values.
        /// </summary>
        private void InternalParameterChanged(string name, object value)
        {
            if (selectedSpecies.Name == name)
            {
                // Example: index 2 selects Anchovy_Generic and, with no offset, sets
                // currentConversion to -71.0, currentWeightFactor to 0.006 and
                // currentWeightExponent to 3.0.
                switch (selectedSpecies.Value)
                {
                    case 3:
                        {
                            selectedSpeciesName.Set(OtherString);
                            if (_specieList.Keys.Contains(OtherString))
                            {
                                currentConversion.Set(_specieList[OtherString].LengthConversion);
                                currentWeightFactor.Set(_specieList[OtherString].WeightFactor);
                                currentWeightExponent.Set(_specieList[OtherString].WeightExponent);
                            }
                            else
                            {
                                currentConversion.Set(-62.0);
                            }

                            break;
                        }

                    case 2:
                        {
                            selectedSpeciesName.Set(AnchovyString);
                            if (_specieList.Keys.Contains(AnchovyString))
                            {
                                currentConversion.Set(_specieList[AnchovyString].LengthConversion);
                                currentWeightFactor.Set(_specieList[AnchovyString].WeightFactor);
                                currentWeightExponent.Set(_specieList[AnchovyString].WeightExponent);
                            }
                            else
                            {
                                currentConversion.Set(-71.0);
                            }

                            break;
                        }

                    case 1:
                        {
                            selectedSpeciesName.Set(HerringString);
                            if (_specieList.Keys.Contains(HerringString))
                            {
                                currentConversion.Set(_specieList[HerringString].LengthConversion);
                                currentWeightFactor.Set(_specieList[HerringString].WeightFactor);
                                currentWeightExponent.Set(_specieList[HerringString].WeightExponent);
                            }
                            else
                            {
                                currentConversion.Set(-63.0);
                            }

                            break;
                        }

                    // Index 0 and any value other than 1, 2 or 3 select whitefish.
                    default:
                        {
                            selectedSpeciesName.Set(WhitefishString);
                            if (_specieList.Keys.Contains(WhitefishString))
                            {
                                currentConversion.Set(_specieList[WhitefishString].LengthConversion);
                                currentWeightFactor.Set(_specieList[WhitefishString].WeightFactor);
                                currentWeightExponent.Set(_specieList[WhitefishString].WeightExponent);
                            }
                            else
                            {
                                currentConversion.Set(-62.0);
                            }

                            break;
                        }
                }
            }
        }
        #endregion
    }
}
