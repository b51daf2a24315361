/*
 * Turns one menu entry into an options-menu item for each configured ping. OnLoadMenuConfig keeps
 * a template node, and OnAcquireServices, which needs that template, fills it with each ping name
 * and adds a copy to the group. It then selects the current ping and removes this control's own
 * entry.
 */
namespace Lornevia.FormsAndControls.CommonWpfControls.PingsControl
{
  using Lornevia.CommonAndInterfaces.ManagedInterfaces;
  using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
  using Lornevia.CommonAndInterfaces.Utility.Logging;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;

  using FormBaseRefs = Lornevia.FormsAndControls.CommonWpfControls.FormBase;
  using TransducerDataTypesRefs = Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

  public class PingsControlViewModel : FormBaseRefs.FormControlViewModel
  {
    private XmlNode _subItemNode;
    private IPingConfiguration _iPingConfig;

    public PingsControlViewModel(IFormService formService) : base(formService)
    {
      Name = "PingsControlViewModel";
    }

    public override void OnLoadMenuConfig(XmlNode menuNode)
    {

      // Only the first child is kept; it is the template for every ping item.
      _subItemNode = menuNode.ChildNodes.Item(0);
      base.OnLoadMenuConfig(menuNode);
    }


    public override void OnAcquireServices(object[] parameters)
    {
      _iPingConfig = (IPingConfiguration)ServiceProvider.GetService(typeof(IPingConfiguration));
      // Without the service, no ping items are added and this control's own entry stays in the
      // group.
      if (_iPingConfig == null)
      {
        MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: OnAcquireServices - Failed to get IPingConfiguration pointer");
      }
      else
      {
        TransducerDataTypesRefs.PingTxConfigurations pingTxConfigurations = _iPingConfig.GetPingTxConfigurations();
        IList<string> pingNames = new List<string>(pingTxConfigurations.PingTxConfiguration.Select(ptc => ptc.PingName));
        foreach (string pingName in pingNames)
        {
          _subItemNode.Attributes["controlName"].Value = pingName;
          (_subItemNode.ChildNodes[0] as XmlElement).SetAttribute("PingName", pingName);
          // The template is overwritten on each pass, so cloning lets each added item keep its own
          // ping name.
          OptionsDialogManager.AddItemToGroup(Group, _subItemNode.Clone(), AddPosition.BOTTOM);
        }

        OptionsDialogManager.SelectMenuItem(Group, pingTxConfigurations.SelectedPing);
        // The entry removed is the one matching Name, which the constructor sets.
        OptionsDialogManager.RemoveItemFromGroup(Group, Name);
      }

      base.OnAcquireServices(parameters);
    }

    public override void OnReleaseServices()
    {
      base.OnReleaseServices();
    }

    public override bool OnAcceptChanges()
    {
      return base.OnAcceptChanges();
    }
  }
}
