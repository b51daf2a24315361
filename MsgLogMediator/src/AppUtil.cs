/*
 * Works out a display name for the hosting application from a service provider and keeps it, with
 * a random per-process identifier, in static fields that message conversion reads.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace MsgLogMediator
{
  internal static class AppUtil
  {
    public const uint MessageTypesToSubscribeOn = byte.MaxValue;
    public static readonly Guid InstanceGuid = Guid.NewGuid();
    public static string ApplicationName;

    internal static void Initialize(IServiceProvider serviceProvider)
    {
      if (serviceProvider.GetService(typeof (IOptionsManager)) is IOptionsManager service)
      {
        AppUtil.ApplicationName = service.ProductGroupId + " - " + service.ProductName;
      }
      else
      {
        // Without an options manager, the AppName value from the global configuration is used; a
        // failed lookup leaves the name unchanged.
        if (!(serviceProvider.GetService(typeof (IComponentIntegrator2)) is IComponentIntegrator2 componentIntegrator2))
          return;
        componentIntegrator2.GetGlobalConfiguration(out object ppUnk);
        if (!(ppUnk is IHierarchicalParameterStg3 hierarchicalParameterStg3))
          return;
        AppUtil.ApplicationName = hierarchicalParameterStg3.GetValue("AppName", "");
      }
    }
  }
}
