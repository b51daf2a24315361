/*
 * Backs a form for the manual trawl-opening and distance-to-trawl settings, each a double value
 * paired with a bool manual flag. OnAcquireServices registers the four parameter proxies under the
 * fishing-gear manager path and subscribes to their change events before handing over to the base
 * class. Load events copy the Minimum and Maximum attributes into the bound range properties and
 * raise notifications, and every other change type only sets HasChanges. The public value
 * properties read and write straight through the proxies.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;


namespace Lornevia.EquipmentManagement
{
  public class TrawlParametersFormControlViewModel : FormControlViewModel
    {

    private double openingMinimum;
    private double openingMaximum;
    private double distanceMinimum;
    private double distanceMaximum;

    public TrawlParametersFormControlViewModel(IFormService formService)
      : base(formService)
    {
      HelpId = "TrawlParameters";
      Name = "TrawlParametersFormControlViewModel";
    }

    public override void OnAcquireServices(object[] parameters)
      {
      // Proxies are registered and their handlers attached here, before the base call, so they are
      // in place by the time the base acquisition runs.
      InitializeParameters();
      base.OnAcquireServices(parameters);
      }

    /// <summary>
    /// Releasing and accepting changes add nothing of their own; both pass straight to the base
    /// class.
    /// </summary>
    public override void OnReleaseServices()
      {
      base.OnReleaseServices();
      }

    public override bool OnAcceptChanges()
      {
      return base.OnAcceptChanges();
      }

    protected void InitializeParameters()
      {

      // Every key shares this prefix plus a slash: with a prefix P, the opening value is
      // registered as P/ManualTrawlOpening and its flag as P/TrawlOpeningManual.
      string basePath = EKText.FishingGearManagerString + "/";
      AddParameter(trawlOpening, basePath + "ManualTrawlOpening");
      AddParameter(openingManual, basePath + "TrawlOpeningManual");

      AddParameter(distance2Trawl, basePath + "ManualDistance2Trawl");
      AddParameter(distanceManual, basePath + "Distance2TrawlManual");

      trawlOpening.ValueChangeEvent += trawlOpening_ValueChangeEvent;
      openingManual.ValueChangeEvent += openingManual_ValueChangeEvent;
      distance2Trawl.ValueChangeEvent += distance2Trawl_ValueChangeEvent;
      distanceManual.ValueChangeEvent += distanceManual_ValueChangeEvent;
      }

    /// <summary>
    /// The proxies are created with the instance, so the properties below can be read before
    /// InitializeParameters registers them; what they return then depends on the proxy defaults.
    /// </summary>
    private DoubleParameterProxy trawlOpening = new DoubleParameterProxy();
    private DoubleParameterProxy distance2Trawl = new DoubleParameterProxy();
    private BoolParameterProxy openingManual = new BoolParameterProxy();
    private BoolParameterProxy distanceManual = new BoolParameterProxy();


    private void trawlOpening_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
      // A load delivers the stored value together with its limits, and both attributes must be
      // present and hold doubles for these casts to succeed. The value notification comes after
      // the limits are set, so bindings refresh against the new range.
      if(args.changeType == ChangeType.load)
        {
        this.OpeningMinimum = (double)args.Attributes["Minimum"].Value;
        this.OpeningMaximum = (double)args.Attributes["Maximum"].Value;
        OnPropertyChanged("TrawlOpening");
        }
      else
        {
        // Any change other than a load marks the form as edited; nothing in this class clears the
        // flag again.
        HasChanges = true;
        }
      }

    private void openingManual_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
      if(args.changeType == ChangeType.load)
        {
        // The flag carries no limits, so a load only refreshes its binding.
        OnPropertyChanged("OpeningManual");
        }
      else
        {
        HasChanges = true;
        }
      }


    private void distance2Trawl_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
      if (args.changeType == ChangeType.load)
        {
        // Same handling as the opening limits, applied to the distance range.
        this.DistanceMinimum = (double)args.Attributes["Minimum"].Value;
        this.DistanceMaximum = (double)args.Attributes["Maximum"].Value;
        OnPropertyChanged("Distance2Trawl");
        }
      else
        {
        HasChanges = true;
        }
      }

    private void distanceManual_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
      if(args.changeType == ChangeType.load)
        {
        OnPropertyChanged("DistanceManual");
        }
      else
        {
        HasChanges = true;
        }
      }


    public double TrawlOpening
      {
      get
        {
        return trawlOpening.GetValue();
        }
      set
        {
        // The value goes to the proxy first, so the notification that follows reports the new
        // value.
        trawlOpening.SetValue(value);
        OnPropertyChanged("TrawlOpening");
        }
      }

    public bool OpeningManual
      {
      get
        {
        return openingManual.GetValue();
        }
      set
        {
        openingManual.SetValue(value);
        OnPropertyChanged("OpeningManual");
        }
      }

    public double Distance2Trawl
      {
      get
        {
        return distance2Trawl.GetValue();
        }
      set
        {
        distance2Trawl.SetValue(value);
        OnPropertyChanged("Distance2Trawl");
        }
      }


    public bool DistanceManual
      {
      get
        {
        return distanceManual.GetValue();
        }
      set
        {
        distanceManual.SetValue(value);
        OnPropertyChanged("DistanceManual");
        }
      }

    /// <summary>
    /// These limits are filled only by load events and hold 0 until one arrives, so a view bound to
    /// them sees a range of 0 to 0 before loading.
    /// </summary>
    public double OpeningMinimum
      {
      get
        {
        return openingMinimum;
        }
      set
        {
        openingMinimum = value;
        OnPropertyChanged("OpeningMinimum");
        }
      }

    public double OpeningMaximum
      {
      get
        {
        return openingMaximum;
        }
      set
        {
        openingMaximum = value;
        OnPropertyChanged("OpeningMaximum");
        }
      }

    public double DistanceMinimum
      {
      get
        {
        return distanceMinimum;
        }
      set
        {
        distanceMinimum = value;
        OnPropertyChanged("DistanceMinimum");
        }
      }

    public double DistanceMaximum
      {
      get
        {
        return distanceMaximum;
        }
      set
        {
        distanceMaximum = value;
        OnPropertyChanged("DistanceMaximum");
        }
      }

    }
}
