/*
 * Builds and owns the set of sensor telegrams read from XML configuration, and answers lookups of
 * their values and value groups. LoadConfiguration parses Group definitions first, then each
 * Telegram node with its Value children, creating typed telegram values and ValueGroup objects
 * resolved from those definitions. Telegrams are keyed by name and subscribed through the sensor
 * data subscriber stored by AcquireServices; Start subscribes every telegram again and
 * ReleaseServices unsubscribes them. GetValues and GetGroups take semicolon-separated path lists
 * and collect matching values or groups across the registered telegrams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  public class TelegramUsageMap : ITelegramUsageMapComponent
  {
    readonly IParameterProviderWrapper _ownShipProvider;
    ISensorDataManagerSubscriber _sensorDataSubscriptionManager;

    /// <summary>
    /// Keyed by telegram name; a name may itself contain a dot (telegram plus instrument position),
    /// which three-part paths in GetValues rely on.
    /// </summary>
    internal readonly Dictionary<string, ITelegram> Telegrams = new Dictionary<string, ITelegram>();
    /// <summary>
    /// Value groups of every added telegram, in the order they were added; RemoveTelegram relies on
    /// one telegram's groups sitting next to each other here.
    /// </summary>
    readonly List<IValueGroup> _valueGroup = new List<IValueGroup>();

    /// <summary>
    /// Group name mapped to its Values attribute text, filled from Group nodes before any telegram
    /// is built so MakeGroups can resolve names.
    /// </summary>
    internal Dictionary<string, string> GroupDefinitions = new Dictionary<string, string>();


    #region ITelegramComponent
    public TelegramUsageMap(IParameterProviderWrapper ownShipProvider)
    {
      _ownShipProvider = ownShipProvider;
    }

    public void AddTelegram(ITelegram telegram)
    {
      // Null telegrams and repeated names are ignored, so the first telegram loaded under a name
      // is the one kept.
      if (telegram != null && Telegrams.ContainsKey(telegram.Name) == false)
      {
        Telegrams.Add(telegram.Name, telegram);
        // Uses whatever subscriber AcquireServices has stored so far, which is null if it has not
        // run yet.
        telegram.Subscribe(_sensorDataSubscriptionManager);

        if (telegram.ValueGroups != null) _valueGroup.AddRange(telegram.ValueGroups);
      }
    }

    /// <summary>
    /// Paths are handled in list order; "Gps.Speed;Heading" adds Speed from telegram Gps, then
    /// Heading from every telegram that has it. A two- or three-part path whose telegram is not
    /// found makes the whole call return null, and paths with more than three parts are skipped.
    /// </summary>
    public List<ITelegramValue> GetValues(string valuePaths)
    {
      List<ITelegramValue> telegramValues = new List<ITelegramValue>();

      if (string.IsNullOrEmpty(valuePaths)) return telegramValues;

      string[] valuePathArray = valuePaths.Split(';');

      foreach (string value in valuePathArray)
      {
        string[] splitValuePath = value.Split('.');
        switch (splitValuePath.Length)
        {
          case 1: // TelegramValueName in every telegram
            foreach (ITelegram t in Telegrams.Values)
            {
              AddValue(telegramValues, t, splitValuePath[0]);
            }
            break;
          case 2: // Telegram + TelegramValueName
            {
              ITelegram telegram1;
              Telegrams.TryGetValue(splitValuePath[0], out telegram1);
              if (telegram1 == null) return null;
              AddValue(telegramValues, telegram1, splitValuePath[1]);
            }
            break;
          case 3: // Telegram + Instrument position + TelegramValueName
            {
              ITelegram telegram2;
              Telegrams.TryGetValue(splitValuePath[0] + "." + splitValuePath[1], out telegram2);
              if (telegram2 == null) return null;
              AddValue(telegramValues, telegram2, splitValuePath[2]);
            }
            break;
        }
      }

      return telegramValues;
    }
    public List<IValueGroup> GetGroups(string groupPaths)
    {
      List<IValueGroup> valurGroups = new List<IValueGroup>();

      if (string.IsNullOrEmpty(groupPaths)) return valurGroups;

      string[] valuePathArray = groupPaths.Split(';');

      foreach (string groupPath in valuePathArray)
      {
        // Every registered group with exactly this name is added, so one name can yield groups
        // from several telegrams.
        valurGroups.AddRange(_valueGroup.Where(group => group.Name == groupPath));
      }
      return valurGroups;
    }

    public List<ITelegram> GetTelegrams()
    {
      return Telegrams.Values.ToList();
    }

    static void AddValue(List<ITelegramValue> telegramValues, ITelegram telegram, string valueName)
    {
      ITelegramValue value = telegram.GetValue(valueName);
      // A telegram without the named value contributes nothing.
      if (value != null) telegramValues.Add(value);
    }

    #region IComponent Members

    /// <summary>
    /// Reads the storage's current node as the telegrams root, then moves the storage one level up;
    /// returns true whatever was loaded.
    /// </summary>
    public bool LoadConfiguration(IHierarchicalParameterStg stg)
    {
      XmlNode node = stg.CurrentNode;
      AddTelegrams(node);
      stg.NavigateUp();
      return true;
    }

    /// <summary>
    /// A null integrator leaves the subscriber unset; the result is true either way.
    /// </summary>
    public bool AcquireServices(IServiceProvider integrator)
    {
      if (integrator != null)
      {
        _sensorDataSubscriptionManager = integrator.GetService(typeof (ISensorDataManagerSubscriber)) as ISensorDataManagerSubscriber;
      }

      return true;
    }

    #endregion

    #region IComponentRunControl Members

    /// <summary>
    /// Subscribes every registered telegram, including those already subscribed when they were
    /// added.
    /// </summary>
    public bool Start()
    {
      // Subscribe Telegrams
      foreach (ITelegram telegram in Telegrams.Values)
      {
        telegram.Subscribe(_sensorDataSubscriptionManager);
      }

      return true;
    }

    public bool Stop()
    {
      return true;
    }

    public bool ReleaseServices()
    {
      // Unsubscribe Telegrams
      foreach (ITelegram telegram in Telegrams.Values)
      {
        telegram.Unsubscribe(_sensorDataSubscriptionManager);
      }
      return true;
    }

    internal void AddGroupDefinitions(XmlNode telegramsNode)
    {
      var GroupNodeList = telegramsNode.SelectNodes("Group");
      if (GroupNodeList != null)
      {
        foreach (XmlNode groupNode in GroupNodeList)
        {
          string name = XmlUtilities.GetXmlAttribute(groupNode, "Name");
          string valueList = XmlUtilities.GetXmlAttribute(groupNode, "Values");
          // Dictionary.Add throws on a repeated group name, so group names must be unique in the
          // configuration.
          GroupDefinitions.Add(name, valueList);
        }
      }
    }
    internal void AddTelegrams(XmlNode telegramsNode)
    {
      // Groups are registered first because MakeGroups looks each telegram's group names up in
      // GroupDefinitions.
      AddGroupDefinitions(telegramsNode);
      var telegramNodeList = telegramsNode.SelectNodes("Telegram"); 
     if (telegramNodeList != null)
      {
        foreach (XmlNode telegramNode in telegramNodeList)
        {
          string name = XmlUtilities.GetXmlAttribute(telegramNode, "Name");

          // Telegram nodes without a Name are skipped.
          if (!string.IsNullOrEmpty(name))
          {
            string sensorTypeText = XmlUtilities.GetXmlAttribute(telegramNode, "SensorType");
            string subscriptionPath = XmlUtilities.GetXmlAttribute(telegramNode, "SubscriptionPath");
            string groups = XmlUtilities.GetXmlAttribute(telegramNode, "Groups");
            string installationPoint = XmlUtilities.GetXmlAttribute(telegramNode, "InstallationPoint");
            Telegram telegram = new Telegram(name, sensorTypeText, subscriptionPath,  MakeGroups(groups, name), installationPoint);

            AddTelegram(telegram);
            AddTelegramValues(telegram, telegramNode);
          }
        }
      }
    }

    void AddTelegramValues(ITelegram telegram, XmlNode telegramNode)
    {
      var valueNodeList = telegramNode.SelectNodes("Value");
      if (valueNodeList != null)
      {
        foreach (XmlNode valueNode in valueNodeList)
        {
          string name = XmlUtilities.GetXmlAttribute(valueNode, "Name");
          if (!string.IsNullOrEmpty(name))
          {
            ITelegramValue telegramValue = null;
            // Type selects the value class; a missing or other Type skips the node.
            switch (XmlUtilities.GetXmlAttribute(valueNode, "Type"))
            {
              case "double":
                telegramValue = new DoubleTelegramValue(name, StringAttributeToInt(XmlUtilities.GetXmlAttribute(valueNode, "Priority")), telegram.Name);
                break;
              case "double array":
                telegramValue =
                  new DoubleArrayTelegramValue(name, StringAttributeToInt(XmlUtilities.GetXmlAttribute(valueNode, "Priority")), telegram.Name);
                break;
              case "int":
                telegramValue = new TelegramValue<int>(name, StringAttributeToInt(XmlUtilities.GetXmlAttribute(valueNode, "Priority")), telegram.Name);
                break;
              case "string":
                telegramValue =
                  new TelegramValue<string>(name, StringAttributeToInt(XmlUtilities.GetXmlAttribute(valueNode, "Priority")), telegram.Name);
                break;
            }

            if (telegramValue != null)
            {
              // Only DoubleTelegramValue acts on the Convertion attribute; the other value types
              // inherit the empty base method.
              telegramValue.Convertion(XmlUtilities.GetXmlAttribute(valueNode, "Convertion"));
              telegram.Add(telegramValue);
            }
          }
        }
      }
    }
    private int StringAttributeToInt(string stringValue)
    {
      // An empty or missing priority becomes 0; non-numeric text makes Convert.ToInt32 throw
      // FormatException.
      return string.IsNullOrEmpty(stringValue) ? 0 : Convert.ToInt32(stringValue, System.Globalization.CultureInfo.InvariantCulture);
    }
    
    public List<IValueGroup> MakeGroups(string groups, string telegramName)
    {
      // Returns null rather than an empty list when no groups are given; AddTelegram and
      // RemoveTelegram check for that null.
      if (string.IsNullOrEmpty(groups) || string.IsNullOrEmpty(telegramName)) return null;
      List<IValueGroup> valueGroups = new List<IValueGroup>();
      char[] separators ={';'};
      foreach (string group in groups.Split(separators))
      {
        
        // Each name must exist in GroupDefinitions, otherwise the indexer throws
        // KeyNotFoundException. Groups="Nav;Env" yields two ValueGroups tagged with this
        // telegram's name.
        valueGroups.Add(new ValueGroup(group, GroupDefinitions[group], telegramName));
      }
      return valueGroups;
    }

    #endregion

    #endregion
    #region ITelegramComponent
    public void RemoveTelegram(ITelegram telegram)
    {
      telegram.Unsubscribe(_sensorDataSubscriptionManager);
      Telegrams.Remove(telegram.Name);
      if (telegram.ValueGroups != null)
      {
        // Removes as many groups as the telegram owns, starting at the first group tagged with its
        // name.
        int index = (_valueGroup.FindIndex(value => value.TelegramName == telegram.Name));
        if (index >= 0) _valueGroup.RemoveRange(index, telegram.ValueGroups.Count);
      }
    }

    #endregion
  }
}
