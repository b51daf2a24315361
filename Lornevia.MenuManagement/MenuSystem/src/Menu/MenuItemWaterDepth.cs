/*
 * Loads two list parameters, with index 0 and index 1, from the Parameters child of the button's
 * Parameter node and shows one of them at a time. Stepping, GetValue and refresh all go to the
 * displayed one. Both lists' ValueChanged events feed OnParameterChanged, which mirrors the list's
 * enabled state, value and unit and shows the arrow for the active list.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
  public class MenuItemWaterDepth : MenuItemData
  {
    /// <summary>
    /// The right one (useful)
    /// </summary>
    private ButtonParameterList _parameterA;
    /// <summary>
    /// The left one (not useful)
    /// </summary>
    private ButtonParameterList _parameterB;
    /// <summary>
    /// Stored in XML so the first of these is stored into the first of the two above.
    /// </summary>
    private ButtonParameterList _displayedParameter;

    public MenuItemWaterDepth(IParamStg stateStorage, MenuItemSizes menuItemSizes): base(stateStorage, menuItemSizes)
    {
    }

    public override void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
    {
      base.LoadData(menuItemNode, locator, defaultHeight);
      XmlNode buttonNode = menuItemNode.SelectSingleNode("Button");
      XmlNode parameterNode = buttonNode.SelectSingleNode("Parameter");
      if (parameterNode == null)
      {
        // Error, should have a parameter
        return;
      }
      XmlNode node =  parameterNode.SelectSingleNode("Parameters");
      if (node == null)
      {
        // Error
        return;
      }
      _parameterA = ParameterHelperMethods.MakeParameter(this, XmlUtilities.FindNodeWithAttribute(node, "index", "0"), locator) as ButtonParameterList;
      _parameterB = ParameterHelperMethods.MakeParameter(this, XmlUtilities.FindNodeWithAttribute(node, "index", "1"), locator) as ButtonParameterList;
      // Base LoadData has already built Parameter from the same Parameter node, and its name
      // decides which list is displayed.
      ChooseParameter(Parameter != null ? Parameter.Name : "");
    }

    /// <summary>
    /// Returns false when no list is displayed; unlike the base method, this never shows the wait
    /// cursor.
    /// </summary>
    public override bool Increment(Lornevia.CommonAndInterfaces.ManagedInterfaces.Accelerate accelerate)
    {
      return _displayedParameter != null && _displayedParameter.Increment(accelerate);
    }

    public override bool Decrement(Lornevia.CommonAndInterfaces.ManagedInterfaces.Accelerate accelerate)
    {
      return _displayedParameter != null && _displayedParameter.Decrement(accelerate);
    }

    /// <summary>
    /// A name matching the index 0 list displays that list and leaves Parameter as it is. Any other
    /// name, including an empty one, displays the index 1 list and also makes it Parameter.
    /// </summary>
    private void ChooseParameter(string parameterName)
    {
      if (_parameterA != null && parameterName == _parameterA.Name)
      {
        _displayedParameter = _parameterA;
      }
      else
      {
        _displayedParameter = _parameterB;
        if (_parameterB != null)
        {
          Parameter = _displayedParameter;
          TheValue = Parameter.DisplayValueWithoutUnit;
          TheUnit = Parameter.DisplayUnit;
        }
      }
      // Each call adds one more subscription to both lists.
      if (_parameterA != null)
        _parameterA.ValueChanged += OnParameterChanged;
      if (_parameterB != null)
        _parameterB.ValueChanged += OnParameterChanged;
      // Pushes the initial state; the override below never reads e, so null is accepted.
      OnParameterChanged(this, null);
    }

    /// <summary>
    /// This hides rather than overrides, so calls through a MenuItemData reference still run the
    /// base SetValue; the same holds for GetValue.
    /// </summary>
    public new bool SetValue(string valueText)
    {
      return true;
    }

    public new string GetValue()
    {
      var p = _displayedParameter ?? Parameter;
      if (p != null)
      {
        return p.InternalValue;
      }
      return null;
    }

    public override void OnParameterChanged(object sender, ButtonParameterEventArgs e)
    {
      var p = _displayedParameter ?? Parameter;
      if (p != null)
      {
        IsEnabled = p.Enabled;
        // The left arrow shows for the index 0 list and the right arrow for the index 1 list.
        LeftVisibility  = p == _parameterA? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        RightVisibility = p == _parameterB ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        TheValue = p.DisplayValueWithoutUnit;
        TheUnit = p.DisplayUnit;
      }
    }
  }
}
