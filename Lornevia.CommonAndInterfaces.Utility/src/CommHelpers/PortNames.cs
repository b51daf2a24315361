/*
 * Groups three strings for one port, OrgName, DisplayName and TranslatedName, which are set
 * together in the constructor and can be changed afterwards.
 */
namespace Lornevia.CommonAndInterfaces.Utility.CommHelpers
{
  public class PortNames
  {
    public PortNames(string org, string disp, string trans)
    {
      OrgName = org;
      DisplayName = disp;
      TranslatedName = trans;
    }
    public string OrgName { get; set; }
    public string DisplayName { get; set; }
    public string TranslatedName { get; set; }
  }
}
