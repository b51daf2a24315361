/*
 * Groups roll, pitch, heave, an MRU heading and a combined motion array as parameters, each
 * created empty in the constructor so no field starts null.
 */
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  class Motion
  {
    public DoubleParameter Roll;
    public DoubleParameter Pitch;
    public DoubleParameter Heave;
    public DoubleParameter MruHeading;
    public DoubleArrayParameter MotionArray;

    public Motion()
    {
      Roll = new DoubleParameter();
      Pitch = new DoubleParameter();
      Heave = new DoubleParameter();
      MruHeading = new DoubleParameter();
      MotionArray = new DoubleArrayParameter();
    }
  }
}
