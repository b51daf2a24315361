// Stand-in for the native sonar core's parameter server (a host), served through ComponentManager.
// Configuration Type strings of the stand-in components of SonarCoreStandIns.dll:
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer"
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger"
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager"
using System.Collections;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Parameters of the local application's components, addressed as "[Local/]Component/Name".
    /// The component is found by name among the integrator's components (and their children or
    /// sub-objects for longer paths); its IParameterProviderDN holds the parameter, keeps the
    /// value and notifies the subscribers. A new subscriber, and a poll, get the current value at
    /// once (a subscription stays open when that value cannot be read). Result -1: no provider
    /// for the path.
    /// </summary>
    public class ParameterServer : CoreComponent, IParameterServer, IParameterServerDN
    {
        private const string LocalDataSource = "Local";
        private const int NotFound = -1;

        private int lastCookie;

        /// <summary>
        /// The core is up before any component publishes a parameter: its attribute keys are set here.
        /// </summary>
        static ParameterServer()
        {
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// Walks down the components by the path's leading names until a provider publishes the
        /// rest of the path, or no child of that name is left; that provider gets the rest.
        /// </summary>
        private IParameterProviderDN Resolve(string path, out string parameterName)
        {
            string rest = path;
            int slash = rest.IndexOf('/');
            if (slash > 0 && string.Compare(rest.Substring(0, slash), LocalDataSource, true) == 0)
            {
                rest = rest.Substring(slash + 1);
            }
            object node = Integrator;
            while (true)
            {
                IParameterProviderDN provider = node as IParameterProviderDN;
                if (provider != null)
                {
                    object parameter;
                    int result;
                    provider.FindParameter_r(rest, out parameter, out result);
                    if (result >= 0)
                    {
                        break;
                    }
                }
                IComponentInfo info = node as IComponentInfo;
                slash = rest.IndexOf('/');
                object child = (info != null && slash > 0) ? info.GetChildByName(rest.Substring(0, slash)) : null;
                if (child == null && slash > 0)
                {
                    child = SubObject(node as IObjectInfo, rest.Substring(0, slash)) ?? Named(info != null ? info.Children : null, rest.Substring(0, slash));
                }
                if (child == null)
                {
                    break;
                }
                node = child;
                rest = rest.Substring(slash + 1);
            }
            parameterName = rest;
            return node as IParameterProviderDN;
        }

        /// <summary>
        /// The sub-object of that name among those the object lists (IObjectInfo.EnumSubObjects);
        /// null if none.
        /// </summary>
        private static object SubObject(IObjectInfo info, string name)
        {
            object subObjects = null;
            if (info != null)
            {
                info.EnumSubObjects(out subObjects);
            }
            return Named(subObjects as IEnumerable, name);
        }

        /// <summary>
        /// The object of that name (IObjectInfo.Name) among the objects given; null if none.
        /// </summary>
        private static object Named(IEnumerable objects, string name)
        {
            foreach (object subObject in objects ?? new object[0])
            {
                IObjectInfo subInfo = subObject as IObjectInfo;
                if (subInfo != null && subInfo.Name == name)
                {
                    return subObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the provider's current value to the callback under the cookie.
        /// </summary>
        private static void SendValue(IParameterProviderDN provider, string name, object notificationCallback, int cookie, out int result)
        {
            object value;
            provider.GetParameter_r(name, out value, out result);
            if (result < 0)
            {
                return;
            }
            object parameter;
            int found;
            provider.FindParameter_r(name, out parameter, out found);
            IParameterStatistics statistics = parameter as IParameterStatistics;
            ulong time = statistics != null ? statistics.TimeStamp : 0;
            ((IParameterSubscriber2)notificationCallback).NotifyValueChanged(cookie, value, time, parameter);
        }

        public void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result)
        {
            cookie = 0;
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            int newCookie = Interlocked.Increment(ref lastCookie);
            provider.SubscribeEx_r(name, notificationCallback, newCookie, out result);
            if (result < 0)
            {
                return;
            }
            cookie = newCookie;
            int readResult;
            SendValue(provider, name, notificationCallback, cookie, out readResult);
        }

        public void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result)
        {
            CloseSubscriptionNC_r(parameterName, cookie, out result);
        }

        public void CloseSubscriptionNC_r(string parameterName, int cookie, out int result)
        {
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            provider.CloseSubscriptionEx_r(name, cookie, out result);
        }

        /// <summary>
        /// The new cookie is set before the value is sent, so the caller can match it.
        /// </summary>
        public void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result)
        {
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            cookie = Interlocked.Increment(ref lastCookie);
            SendValue(provider, name, notificationCallback, cookie, out result);
        }

        /// <summary>
        /// The callback is not called: the new value reaches it, as every subscriber, through the
        /// provider's notification. The cookie is 0.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result)
        {
            cookie = 0;
            result = 0;
            SetParameterNC_r(parameterName, parameterValue, ref result);
        }

        public void SetParameterNC_r(string parameterName, object parameterValue, ref int result)
        {
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            provider.SetParameter_r(name, parameterValue, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            provider.SetParameterByTime_r(name, parameterValue, time, out result);
        }

        public void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            string name;
            IParameterProviderDN provider = Resolve(parameterName, out name);
            if (provider == null)
            {
                result = NotFound;
                return;
            }
            provider.SetParameterAttribute_r(name, attributeName, attributeValue, out result);
        }
    }
}
