/*
 * Single-field depth telegram: Depth is index 0 and NoOfMessages is 1.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum ITIDepthTelegram : int
    {
    Depth = 0,
    NoOfMessages
    }
  }
