/*
 * Bit flags that select telegram kinds; All combines all four, giving 15.
 */
namespace Lornevia.EquipmentManagement
{
  public enum NMEAOuputTelegram
  {
    Data = 1,
    Definition = 2,
    Configuration = 4,
    Spectrum = 8,
    All = Configuration|Data|Definition|Spectrum
  }
}
