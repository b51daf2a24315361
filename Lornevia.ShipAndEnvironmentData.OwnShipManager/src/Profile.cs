/*
 * Holds one measured water-column profile: parallel depth, temperature, sound velocity,
 * conductivity, salinity and density lists plus text fields, all kept as parameters registered
 * with the base component. Data comes in through UpdateFromDecoder or LoadState_r. It goes out
 * through the flattened SoundSpeedProfile and SvTempSalProfile arrays, the per-depth lookups, or
 * SaveState_r. The depth list is the index for every other column: lookups and arrays read each
 * column at the same position as Depth. Storage writes each list as a semicolon-joined
 * invariant-culture string and reads it back the same way.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  using Lornevia.CommonAndInterfaces.InteropInterfaces;
  using Lornevia.CommonAndInterfaces.ManagedInterfaces;
  using Lornevia.CommonAndInterfaces.Utility;
  using Lornevia.CommonAndInterfaces.Utility.Logging;
  using Lornevia.CommonAndInterfaces.Utility.Parameter;
  using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
  using Lornevia.TopsideApiInterfaces.OwnShip;

  internal class Profile : ParameterProviderComponent, IProfile, IProfileData, IPersistStateDN
  {
    #region Static Fields

    private static readonly string DEFAULT_PROFILE_NAME = "";

    #endregion

    #region Fields

    private readonly DoubleListParameter _conductivity = new DoubleListParameter();

    private readonly DoubleListParameter _density = new DoubleListParameter();

    private readonly DoubleListParameter _depth = new DoubleListParameter();

    private readonly StringParameter _launchDate = new StringParameter();

    private readonly StringParameter _launchTime = new StringParameter();

    private readonly StringParameter _latitude = new StringParameter();

    private readonly StringParameter _longitude = new StringParameter();

    private readonly StringParameter _memo = new StringParameter();

    private readonly StringParameter _name = new StringParameter();

    private readonly DoubleListParameter _salinity = new DoubleListParameter();

    private readonly DoubleListParameter _soundVelocity = new DoubleListParameter();

    private readonly DoubleListParameter _temperature = new DoubleListParameter();

    #endregion

    #region Constructors and Destructors

    public Profile()
    {
      ComponentName = "Profile";

      // Each parameter is registered with the base component here, and LoadState_r and SaveState_r
      // key storage by each parameter's Name, so these names also decide the stored keys.
      Add(this._depth.Initialize("Depth", "Depth"));
      Add(this._temperature.Initialize("Temperature", "Temperature"));
      Add(this._soundVelocity.Initialize("SoundVelocity", "SoundVelocity"));
      Add(this._conductivity.Initialize("Conductivity", "Conductivity"));
      Add(this._salinity.Initialize("Salinity", "Salinity"));
      Add(this._density.Initialize("Density", "Density"));
      Add(this._name.Initialize("Name", "Name", DEFAULT_PROFILE_NAME));
      Add(this._launchDate.Initialize("LaunchDate", "LaunchDate", string.Empty));
      Add(this._launchTime.Initialize("LaunchTime", "LaunchTime", string.Empty));
      Add(this._latitude.Initialize("Latitude", "Latitude", string.Empty));
      Add(this._longitude.Initialize("Longitude", "Longitude", string.Empty));
      Add(this._memo.Initialize("Memo", "Memo", string.Empty));

      // These fallbacks are used only by SvTempSalProfile, to fill positions where the temperature
      // or salinity column is shorter than the depth column.
      SalinityIfNotMeasured = 35.0;
      TemperatureIfNotMeasured = 7.6;
    }

    #endregion

    #region Public Properties

    public double TemperatureIfNotMeasured { get; set; }

    public double SalinityIfNotMeasured { get; set; }

    public string ProfileName
    {
      get
      {
        return this._name.Value;
      }
      set
      {
        this._name.Value = value;
      }
    }

    public string LaunchDate
    {
      get
      {
        return this._launchDate.Value;
      }
      set
      {
        this._launchDate.Value = value;
      }
    }

    public string LaunchTime
    {
      get
      {
        return this._launchTime.Value;
      }
      set
      {
        this._launchTime.Value = value;
      }
    }

    public string Latitude
    {
      get
      {
        return this._latitude.Value;
      }
      set
      {
        this._latitude.Value = value;
      }
    }

    public string Longitude
    {
      get
      {
        return this._longitude.Value;
      }
      set
      {
        this._longitude.Value = value;
      }
    }

    public string Memo
    {
      get
      {
        return this._memo.Value;
      }
      set
      {
        this._memo.Value = value;
      }
    }

    /// <summary>
    /// Width is set only by UpdateFromDecoder and is not written or read by SaveState_r or
    /// LoadState_r.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// The column properties pass straight through to their parameters, so any code that reads
    /// Depth sees whatever list the parameter currently holds.
    /// </summary>
    public List<double> Depth
    {
      get
      {
        return this._depth.Values;
      }
      set
      {
        this._depth.Set(value);
      }
    }

    public List<double> Temperature
    {
      get
      {
        return this._temperature.Values;
      }
      set
      {
        this._temperature.Set(value);
      }
    }

    public List<double> Conductivity
    {
      get
      {
        return this._conductivity.Values;
      }
      set
      {
        this._conductivity.Set(value);
      }
    }

    public List<double> Salinity
    {
      get
      {
        return this._salinity.Values;
      }
      set
      {
        this._salinity.Set(value);
      }
    }

    public List<double> SoundVelocity
    {
      get
      {
        return this._soundVelocity.Values;
      }
      set
      {
        this._soundVelocity.Set(value);
      }
    }

    public List<double> Density
    {
      get
      {
        return this._density.Values;
      }
      set
      {
        this._density.Set(value);
      }
    }

    /// <summary>
    /// Both means are taken as they are from the decoder in UpdateFromDecoder; nothing here
    /// computes them from the lists, and they are not stored.
    /// </summary>
    public double MeanSoundSpeed { get; private set; }

    public double MeanTemperature { get; private set; }

    /// <summary>
    /// Copies every field from the decoder, means included, without the column-length checks that
    /// LoadState_r makes, so mismatched columns can arrive through this path.
    /// </summary>
    public void UpdateFromDecoder(IProfileData fileDecoder)
    {
      ProfileName = fileDecoder.ProfileName;
      LaunchDate = fileDecoder.LaunchDate;
      LaunchTime = fileDecoder.LaunchTime;
      Latitude = fileDecoder.Latitude;
      Longitude = fileDecoder.Longitude;
      Memo = fileDecoder.Memo;

      Width = fileDecoder.Width;
      Depth = fileDecoder.Depth;
      Temperature = fileDecoder.Temperature;
      Conductivity = fileDecoder.Conductivity;
      Salinity = fileDecoder.Salinity;
      SoundVelocity = fileDecoder.SoundVelocity;
      Density = fileDecoder.Density;

      MeanTemperature = fileDecoder.MeanTemperature;
      MeanSoundSpeed = fileDecoder.MeanSoundSpeed;
    }

    /// <summary>
    /// Interleaves depth and sound velocity as pairs, e.g. depths [0,10] and velocities [1500,1495]
    /// give [0,1500,10,1495]; if the two counts differ the result is an empty array.
    /// </summary>
    public double[] SoundSpeedProfile
    {
      get
      {
        IList<double> ssp = new List<double>();
        if (SoundVelocity.Count == Depth.Count)
        {
          for (var i = 0; i < SoundVelocity.Count; i++)
          {
            ssp.Add(this._depth[i]);
            ssp.Add(this._soundVelocity[i]);
          }
        }

        return ssp.ToArray();
      }
    }

    /// <summary>
    /// Builds groups of four per depth: depth, velocity, temperature, salinity, with fallbacks for
    /// short columns. With depths [0,10], velocities [1500,1495], temperature [12] and no salinity,
    /// the result is [0,1500,12,35,10,1495,7.6,35]. The result is empty when the velocity and depth
    /// counts differ.
    /// </summary>
    public double[] SvTempSalProfile
    {
      get
      {
        IList<double> svTempSal = new List<double>();
        if (SoundVelocity.Count == Depth.Count)
        {
          for (var i = 0; i < SoundVelocity.Count; i++)
          {
            svTempSal.Add(this._depth[i]);
            svTempSal.Add(this._soundVelocity[i]);
            if (this._temperature.Length > i)
              svTempSal.Add(this._temperature[i]);
            else
              svTempSal.Add(TemperatureIfNotMeasured);
            if (this._salinity.Length > i)
              svTempSal.Add(this._salinity[i]);
            else
              svTempSal.Add(SalinityIfNotMeasured);
          }
        }

        return svTempSal.ToArray();
      }
    }

    public void CalculateMissingColumns()
    {
    }

    /// <summary>
    /// Returns the velocity of the nearest depth sample. The loop leaves index at the first depth
    /// greater than the request, then clamps it to the last sample, then steps back one if the
    /// shallower neighbour is strictly closer. With depths [0,10,20] and a request of 12, the loop
    /// stops at 20, and 20-12=8 &gt; 12-10=2, so the value at 10 is used. A tie keeps the deeper
    /// sample.
    /// </summary>
    public double SoundVelocityAt(double requestDepth)
    {
      double soundVelocity = double.NaN;
      var depths = Depth;
      var index = 0;
      foreach (var depth in depths)
      {
        if (depth > requestDepth)
        {
          break;
        }
        index++;
      }

      // A request deeper than every sample lands past the end; clamping makes it use the last
      // sample. In that case depths[index]-requestDepth is negative, so the step back below never
      // happens.
      if (index >= depths.Count)
        index = depths.Count - 1;

      if (index > 0)
      {
        if (depths[index] - requestDepth > requestDepth - depths[index - 1])
          index--;
      }

      soundVelocity = SoundVelocity[index];

      // Whatever the stored sample holds, the returned velocity is kept within [1390, 1700].
      if (soundVelocity < 1390.0) soundVelocity = 1390.0;
      if (soundVelocity > 1700.0) soundVelocity = 1700.0;

      return soundVelocity;
    }

    /// <summary>
    /// Nearest-sample lookup that loops over the temperature count while indexing Depth, so Depth
    /// must have at least as many entries. With depths [0,5,10], temperatures [12,11,9] and a
    /// request of 7, it stops at 10, and 10-7=3 &gt; 7-5=2, so it returns 11. A tie returns the
    /// deeper sample, and a request above the first depth returns the first value.
    /// </summary>
    public double TemperatureAt(double requestDepth)
    {
      var depthFirstTime = true;
      if (Temperature.Count == 0)
        return double.NaN;

      for (var i = 0; i < Temperature.Count; i++)
      {
        if (Depth[i] > 0)
          depthFirstTime = false;

        if (Depth[i] > requestDepth)
        {
          if (i > 0)
          {
            if (Depth[i] - requestDepth > requestDepth - Depth[i - 1])
              return Temperature[i - 1]; // previous sample closer
            else
              return Temperature[i]; // current sample is closer
          }
          else
            return Temperature[i]; // no previous sample exsist
        }
      }

      // This point is reached only when no scanned depth exceeds the request. The last value is
      // returned only if some depth was above zero; if every depth is zero or negative, the result
      // is NaN.
      if (!depthFirstTime)
        return Temperature[Temperature.Count - 1]; // returnlast value
      else
        return double.NaN; // return NaN as no value exist
    }

    /// <summary>
    /// Uses the same nearest-sample rule as TemperatureAt, applied to the conductivity column, with
    /// the same NaN result for an empty column or for depths that are all zero or below.
    /// </summary>
    public double ConductivityAt(double requestDepth)
    {
      var depthFirstTime = true;
      if (Conductivity.Count == 0)
        return double.NaN;

      for (var i = 0; i < Conductivity.Count; i++)
      {
        if (Depth[i] > 0)
          depthFirstTime = false;

        if (Depth[i] > requestDepth)
        {
          if (i > 0)
          {
            if (Depth[i] - requestDepth > requestDepth - Depth[i - 1])
              return Conductivity[i - 1]; // previous sample closer
            else
              return Conductivity[i]; // current sample is closer
          }
          else
            return Conductivity[i]; // no previous sample exsist
        }
      }

      if (!depthFirstTime)
        return Conductivity[Conductivity.Count - 1]; // returnlast value
      else
        return double.NaN; // return NaN as no value exist
    }

    /// <summary>
    /// Uses the same nearest-sample rule as TemperatureAt, applied to the salinity column;
    /// SvTempSalProfile uses SalinityIfNotMeasured instead and does not call this method.
    /// </summary>
    public double SalinityAt(double requestDepth)
    {
      var depthFirstTime = true;
      if (Salinity.Count == 0)
        return double.NaN;

      for (var i = 0; i < Salinity.Count; i++)
      {
        if (Depth[i] > 0)
          depthFirstTime = false;

        if (Depth[i] > requestDepth)
        {
          if (i > 0)
          {
            if (Depth[i] - requestDepth > requestDepth - Depth[i - 1])
              return Salinity[i - 1]; // previous sample closer
            else
              return Salinity[i]; // current sample is closer
          }
          else
            return Salinity[i]; // no previous sample exsist
        }
      }

      if (!depthFirstTime)
        return Salinity[Salinity.Count - 1]; // returnlast value
      else
        return double.NaN; // return NaN as no value exist
    }

    #endregion

    #region Methods

    /// <summary>
    /// Joins values with ';' in invariant culture, e.g. [1.5, 2] gives "1.5;2". Each value is added
    /// with a leading separator, and the first character is cut off afterwards; an empty list gives
    /// an empty string.
    /// </summary>
    private string DoubleListToString(IList<double> list)
    {
      var stringValue = "";
      foreach (var value in list)
      {
        stringValue += ";" + Convert.ToString(value, CultureInfo.InvariantCulture);
      }

      if (stringValue == string.Empty)
        return stringValue;
      else
        return stringValue.Substring(1); // removing ';'
    }

    /// <summary>
    /// Reverses DoubleListToString. An empty text gives an empty list. If any token fails to parse,
    /// the failure is logged and null is returned, so "1.5;;2" yields null because the empty token
    /// cannot be converted.
    /// </summary>
    private IList<double> StringToDoubleList(string text)
    {
      var doubleList = new List<double>();
      if (text == string.Empty)
        return doubleList;
      foreach (var c in text.Split(';'))
      {
        try
        {
          doubleList.Add(Convert.ToDouble(c, CultureInfo.InvariantCulture));
        }
        catch (Exception e)
        {
          MsgLog.LogExMessage("Failed to convert string '" + c + "' to double", e, MessageType.Error, false);
          return null;
        }
      }

      return doubleList;
    }

    /// <summary>
    /// The parameter's current list, serialized, is the default, so a key missing from storage
    /// parses back to the values already held.
    /// </summary>
    private IList<double> LoadDoubleList(
        IHierarchicalParameterStg2 paramStg,
        string name,
        DoubleListParameter parameter)
    {
      // parameters stored as a string in xml stream, neet to convert it to double queue
      var defstr = DoubleListToString(parameter.Values);
      var storedText = paramStg.GetValue(name, defstr);

      return StringToDoubleList(storedText);
    }

    /// <summary>
    /// Pairs each column parameter with its freshly parsed list, so that every column can be parsed
    /// and checked before any parameter is overwritten.
    /// </summary>
    public class DoubleListParameterStateHelper
    {
      public readonly DoubleListParameter Parameter;

      public IList<double> List;

      public DoubleListParameterStateHelper(DoubleListParameter param)
      {
        Parameter = param;
        List = new List<double>();
      }
    }

    /// <summary>
    /// The result is -1 on every early exit and 0 only after all columns and text fields have been
    /// applied. The context must be an IHierarchicalParameterStg2.
    /// </summary>
    public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
    {
      var paramStg = pUnkStateContext as IHierarchicalParameterStg2;

      result = -1;

      if (paramStg == null)
      {
        MsgLog.LogInfoMessage("paramStg == null");
        return;
      }

      IList<DoubleListParameterStateHelper> dblListParams = new List<DoubleListParameterStateHelper>
                {
                    new DoubleListParameterStateHelper(this._depth),
                    new DoubleListParameterStateHelper(this._temperature),
                    new DoubleListParameterStateHelper(this._conductivity),
                    new DoubleListParameterStateHelper(this._salinity),
                    new DoubleListParameterStateHelper(this._soundVelocity),
                    new DoubleListParameterStateHelper(this._density)
                };

      // A column that fails to parse aborts the load before anything is set, so the profile keeps
      // its previous contents.
      foreach (var dblListParam in dblListParams)
      {
        dblListParam.List = LoadDoubleList(paramStg, dblListParam.Parameter.Name, dblListParam.Parameter);
        if (dblListParam.List == null)
        {
          return;
        }
      }

      var numberOfDepthPoints = dblListParams.Where(h => h.Parameter.Name == _depth.Name).ElementAt(0).List.Count;
      var numberOfSVPoints = dblListParams.Where(h => h.Parameter.Name == _soundVelocity.Name).ElementAt(0).List.Count;

      // The load is rejected if depth or velocity is empty, or if any non-empty column has a
      // length different from depth. With 3 depths, 3 velocities, no temperature and 3 salinities
      // it is accepted; with 2 temperatures it is rejected.
      if (
          numberOfDepthPoints == 0||
          numberOfSVPoints == 0||
          dblListParams.Any(h => h.List.Count != numberOfDepthPoints && h.List.Count != 0))
      {
        return;
      }

      // Values are applied only after every column has passed the checks above, so a load changes
      // all columns or none.
      foreach (var dblListParam in dblListParams)
      {
        dblListParam.Parameter.Set(dblListParam.List);
      }

      // The text fields are read only on a successful column load, so a rejected profile also
      // keeps its old name and metadata. Each field defaults to its current value when its key is
      // missing.
      IEnumerable<StringParameter> singleParams = new[]
                {
                    this._name,
                    this._launchDate,
                    this._launchTime,
                    this._latitude,
                    this._longitude,
                    this._memo
                };
      foreach (var param in singleParams)
      {
        param.Set(paramStg.GetValue(param.Name, param.Value));
      }

      result = 0;
    }

    /// <summary>
    /// Writes the six columns and six text fields under the same keys that LoadState_r reads.
    /// Width, the means and the fallbacks are not stored. The result stays -1 when the context is
    /// not an IHierarchicalParameterStg2.
    /// </summary>
    public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
    {
      var paramStg = pUnkStateContext as IHierarchicalParameterStg2;

      result = -1;

      if (paramStg != null)
      {
        foreach (var param in new[] { _depth, _temperature, _conductivity, _salinity, _soundVelocity, _density })
          paramStg.SetValue(param.Name, DoubleListToString(param.Values));

        foreach (var param in new[] { _name, _launchDate, _launchTime, _latitude, _longitude, _memo })
          paramStg.SetValue(param.Name, param.Value);

        result = 0;
      }
    }

    #endregion
  }
}
