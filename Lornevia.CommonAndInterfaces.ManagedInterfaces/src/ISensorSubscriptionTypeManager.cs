/*
 * COM interface listing subscription types and returning the sensor name for a given subscription
 * type.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]    
    public interface ISensorSubscriptionTypeManager
    {
        String[] GetSubscriptionTypes();
        String GetSensorBySubscriptionType(String theSubscriptionType);
    }
}
