/*
 * Accepts an array of platform info records for physical configuration replay.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IPhysicalConfigurationReplayDataSink
  {
    void SetPlatforms(PlatformInfo1[] platforms);
  }
}
