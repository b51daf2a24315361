namespace Lornevia.FormsAndControls.CommonWpfForms.FishSelect
{
    using System;
    using CommonAndInterfaces.InteropInterfaces;
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility;
    using CommonAndInterfaces.Utility.Parameter.Provider;

    /// <summary>
    /// The implementation of a length to weight configuration for a fish species
    /// </summary>
    public class Species : ParameterProviderComponent, ISpecies, IPersistStateDN
    {
        #region Fields
        /// <summary>
        /// The shown code only reads _lengthConversion; it is neither loaded nor saved, so the
        /// constructor value is the one always used.
        /// </summary>
        private readonly DoubleParameter _lengthConversion = new DoubleParameter();
        private readonly DoubleParameter _lengthOffset = new DoubleParameter();
        private readonly DoubleParameter _weightExponent = new DoubleParameter();
        private readonly DoubleParameter _weightFactor = new DoubleParameter();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Species" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="lengthCon">The length con.</param>
        /// <param name="weightFact">The weight fact.</param>
        /// <param name="weightExp">The weight exp.</param>
        public Species(string name, double lengthCon, double weightFact, double weightExp)
        {
            ComponentName = name;
            // The preset value is also the default and must lie within -100 to -50.
            Add(_lengthConversion.Initialize("LengthConversion", "Factor for dB to length conversion", lengthCon, -100.0, -50.0, lengthCon));
            // Offset is limited to ±10 by default; MinimumOffset and MaximumOffset can change that
            // range.
            Add(_lengthOffset.Initialize("LengthOffset", "User specified offset for dB to length conversion", 0.0, -10.0, 10.0, 0.0));
            // The lower bound 0.002 is above FishSpecies' own CurrentWeightFactor minimum of
            // 0.0003.
            Add(_weightFactor.Initialize("WeightFactor", "Factor for selected species length to weight conversion", weightFact, 0.002, 0.02, weightFact));
            Add(_weightExponent.Initialize("WeightExponent", "Nonlinear factor for length to weight conversion", weightExp, 2.5, 3.5, weightExp));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the length to weight offset.
        /// </summary>
        /// <value>The length to weight offset.</value>
        public double LengthOffset
        {
            get
            {
                return _lengthOffset;
            }

            set
            {
                // Setting the property raises OnOffsetChanged on every set, even when the value is
                // unchanged. Setting the parameter directly, as LoadState_r does, does not raise
                // it.
                _lengthOffset.Set(value);
                if (OnOffsetChanged != null)
                {
                    OnOffsetChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum offset
        /// </summary>
        /// <value>The maximum offset</value>
        public double MaximumOffset
        {
            get
            {
                return _lengthOffset.MaxValue;
            }

            set
            {
                // Changing a bound does not re-check the current offset against it.
                _lengthOffset.MaxValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum offset
        /// </summary>
        /// <value>The minimum offset</value>
        public double MinimumOffset
        {
            get
            {
                return _lengthOffset.MinValue;
            }

            set
            {
                _lengthOffset.MinValue = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called when [on offset changed].
        /// </summary>
        public event EventHandler OnOffsetChanged;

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
            result = -2;
            var stateStorage = new ParamStg(pUnkStateContext);
            if (stateStorage != null)
            {
                result = 0;
                // Each value falls back to its current value when the key is absent, so a missing
                // entry keeps the preset.
                _lengthOffset.Set(stateStorage.GetDoubleValue(_lengthOffset.Name, _lengthOffset));
                _weightExponent.Set(stateStorage.GetDoubleValue(_weightExponent.Name, _weightExponent));
                _weightFactor.Set(stateStorage.GetDoubleValue(_weightFactor.Name, _weightFactor));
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
                // LengthConversion is not stored; the preset constructor supplies it.
                stateStorage.SetDoubleValue(_lengthOffset.Name, _lengthOffset);
                stateStorage.SetDoubleValue(_weightExponent.Name, _weightExponent);
                stateStorage.SetDoubleValue(_weightFactor.Name, _weightFactor);
            }
        }

        /// <summary>
        /// Gets the length conversion ( general conversion minus the length offset )
        /// </summary>
        /// <value>The length conversion</value>
        internal double LengthConversion
        {
            get
            {
                // The offset is subtracted, so a positive offset lowers the conversion factor. For
                // example, -62 with an offset of 3 gives -65.
                return _lengthConversion - _lengthOffset;
            }
        }

        /// <summary>
        /// Gets the weight factor.
        /// </summary>
        /// <value>The weight factor.</value>
        internal double WeightFactor
        {
            get
            {
                return _weightFactor;
            }
        }

        /// <summary>
        /// Gets the weight exponent.
        /// </summary>
        /// <value>The weight exponent.</value>
        internal double WeightExponent
        {
            get
            {
                return _weightExponent;
            }
        }
        #endregion
    }
}
