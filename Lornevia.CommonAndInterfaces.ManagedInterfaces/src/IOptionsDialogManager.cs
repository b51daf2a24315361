namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System.Xml;
  
  /// <summary>
  /// Interface of OptionsDialog
  /// </summary>
  public interface IOptionsDialogManager
  {
    /// <summary>
    /// Adds an item to an existing option group
    /// </summary>
    /// <param name="groupName">Option group name</param>
    /// <param name="userControl">Item which should be added</param>
    /// <param name="addPosition">Position of item</param>
    void AddItemToGroup(string groupName, XmlNode userControl, AddPosition addPosition);

    /// <summary>
    /// Removes an item from an option group
    /// </summary>
    /// <param name="groupName">Option group name</param>
    /// <param name="itemName">Name of item (id of user control) which should be removed</param>
    void RemoveItemFromGroup(string groupName, string itemName);

    /// <summary>
    /// Checks if an item is part of an option group
    /// </summary>
    /// <param name="groupName">Option group name</param>
    /// <param name="itemName">Name of item (id of user control) which should be checked</param>
    /// <returns>True if item exists</returns>
    bool HasGroupItem(string groupName, string itemName);

    /// <summary>
    /// Set the display part to the selected item and the item selection tool part to selected too
    /// </summary>
    /// <param name="groupName">Option group name item</param>
    /// <param name="itemName">Name of item (id of user control)</param>
    void SelectMenuItem(string groupName, string itemName);

    /// <summary>
    /// Returns the ViewModel of the GroupItem
    /// </summary>
    /// <param name="groupName">Group Name</param>
    /// <param name="itemName">Name of item (id of user control)</param>
    /// <returns>The View model</returns>
    IFormControlViewModel GetGroupItemViewModel(string groupName, string itemName);
  }
}
