// Stand-in for the native sonar core's bottom alarm manager module (a host): each ping it compares the
// bottom depth of each profile with the vertical alarm limit and publishes what the bottom alarm client
// (003) subscribes to: the available profiles and the last ping's alarm status
// "Ping:<n>;<profile>:0:<range>:<depth>:<point>;..." with the profiles whose depth is inside the limit,
// under the core's names (036's texts: the core stand-in's opaque values). The alarm operations (001) set
// and follow VerticalAlarmLimit as "BottomAlarmManager/VerticalAlarmLimit". The component is listed under
// the module's name, the opaque value of ParameterText.BottomProfiling.BottomAlarmManagerString, since 003
// addresses it as "local/<module>/<parameter>". The pings here are the depth telegrams of the profiles of its node
// (DBT/DBS/DPT, read through the sensor data manager stand-in; the depth is the telegram's first value,
// a sounding straight below the ship: range 0, point 0):
//   <_1524 VerticalAlarmLimit="20">
//     <Profile Name="Sounder" Path="Sounder.DBS"/>
//   </_1524>
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.BottomAlarmManager"
// It is also the core's bottom profile manager (IBottomProfileManager), which 048's bottom profile service
// locates: the available profiles are the published ones of its node (told to the list's subscribers when
// the module publishes them at its start), and each depth telegram of a profile goes to that profile's
// subscribers as a profile of one point straight below the ship (RelDistanceZ the depth).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The profiles of its node, the vertical limit and the last ping's status; the depth telegram
    /// subscriptions by id; the profile subscribers by cookie and the subscribers of the list.
    /// </summary>
    public class BottomAlarmManager : ParameterProviderComponent, IBottomAlarmManager, ISensorNotify, IBottomProfileManager
    {
        private readonly StringParameter profiles = new StringParameter();
        private readonly StringParameter status = new StringParameter();
        private readonly DoubleParameter verticalAlarmLimit = new DoubleParameter();
        private readonly Dictionary<string, string> profilePaths = new Dictionary<string, string>();
        private readonly Dictionary<int, string> subscriptions = new Dictionary<int, string>();
        private readonly Dictionary<int, Tuple<string, IProfileSubscriber>> profileSubscribers = new Dictionary<int, Tuple<string, IProfileSubscriber>>();
        private readonly List<IProfileSubscriber> listSubscribers = new List<IProfileSubscriber>();
        private int lastCookie;
        private ulong pingNo;

        static BottomAlarmManager()
        {
            ParameterAttributeKeys.Supply();
        }

        public BottomAlarmManager()
        {
            Add(profiles.Initialize(ParameterText.BottomProfiling.ProfilesString, "Profiles", ""));
            Add(status.Initialize(ParameterText.BottomProfiling.BottomProfilesAlarmStatusLastPingString, "Status", ""));
            Add(verticalAlarmLimit.Initialize("VerticalAlarmLimit", "Vertical limit", 0.0, 0.0, 1000.0, 0.0));
        }

        protected override bool OnLoadConfiguration()
        {
            foreach (XmlNode profile in ((IHierarchicalParameterStg3)ConfigStg).CurrentNode.SelectNodes("Profile"))
            {
                profilePaths[XmlUtilities.GetXmlAttribute(profile, "Name")] = XmlUtilities.GetXmlAttribute(profile, "Path");
            }
            verticalAlarmLimit.Value = ConfigStg.GetValue("VerticalAlarmLimit", 0.0);
            return true;
        }

        /// <summary>
        /// Publishes the profiles (once its subscribers are in: the parameter server stand-in hands a
        /// new subscriber the current value before the subscriber has its cookie) and subscribes to
        /// their depth telegrams; a profile without a path, or whose path the sensor data manager does
        /// not have, gets no pings.
        /// </summary>
        protected override bool OnStart()
        {
            profiles.Update(string.Join(";", profilePaths.Keys));
            string[] available = GetAvailableProfiles();
            foreach (IProfileSubscriber subscriber in Copy(listSubscribers))
            {
                subscriber.NotifyAvailableProfiles(available);
            }
            var sensorData = LocateService<ISensorDataManagerSubscriber>();
            foreach (KeyValuePair<string, string> profile in profilePaths.Where(p => !string.IsNullOrEmpty(p.Value)))
            {
                int id = 0;
                if (sensorData != null && sensorData.Subscribe(profile.Value, this, ref id) == 0)
                {
                    subscriptions[id] = profile.Key;
                }
            }
            return true;
        }

        protected override bool OnStop()
        {
            var sensorData = LocateService<ISensorDataManagerSubscriber>();
            foreach (KeyValuePair<int, string> subscription in subscriptions)
            {
                sensorData.UnSubscribe(profilePaths[subscription.Value], this, subscription.Key);
            }
            subscriptions.Clear();
            return true;
        }

        /// <summary>
        /// One ping: each profile as (id, range, bottom depth); the status lists those whose depth is
        /// inside the vertical limit.
        /// </summary>
        public void Ping(ulong ping, params Tuple<string, double, double>[] pingProfiles)
        {
            string pingStatus = "Ping:" + ping;
            foreach (var profile in pingProfiles)
            {
                if (profile.Item3 < verticalAlarmLimit.Value)
                {
                    pingStatus += ";" + profile.Item1 + ":0:" + profile.Item2.ToString(CultureInfo.InvariantCulture) + ":" +
                                  profile.Item3.ToString(CultureInfo.InvariantCulture) + ":0";
                }
            }
            status.Update(pingStatus);
        }

        /// <summary>
        /// A depth telegram of a profile: one ping of that profile.
        /// </summary>
        public void DataReceived(ref object vSensorData, int nDataId)
        {
            string profile;
            var depth = vSensorData as double[];
            if (depth != null && depth.Length > 0 && subscriptions.TryGetValue(nDataId, out profile))
            {
                Ping(++pingNo, Tuple.Create(profile, 0.0, depth[0]));
                var profileData = new BottomProfileData
                {
                    FanName = profile,
                    Time = (ulong)DateTime.UtcNow.ToFileTimeUtc(),
                    PingNumber = (uint)pingNo,
                    ValidPoints = 1,
                    ProfilePoints = new BottomProfilePoint[45]
                };
                profileData.ProfilePoints[0].RelDistanceZ = depth[0];
                foreach (KeyValuePair<int, Tuple<string, IProfileSubscriber>> subscription in Copy(profileSubscribers).Where(s => s.Value.Item1 == profile))
                {
                    subscription.Value.Item2.NotifyNewBottomProfile(subscription.Key, ref profileData);
                }
            }
        }

        /// <summary>
        /// A subscription to a profile's depths; its cookie counts from 1.
        /// </summary>
        public int SubscribeBottomProfile(string fanName, IProfileSubscriber subscriber)
        {
            lock (profileSubscribers)
            {
                profileSubscribers[++lastCookie] = Tuple.Create(fanName, subscriber);
                return lastCookie;
            }
        }

        public void CloseBottomProfileSubscription(int cookie, string fanName, IProfileSubscriber subscriber)
        {
            lock (profileSubscribers)
            {
                profileSubscribers.Remove(cookie);
            }
        }

        /// <summary>
        /// The profiles published: none before the module starts.
        /// </summary>
        public string[] GetAvailableProfiles()
        {
            return profiles.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void SubscribeAvailableProfiles(IProfileSubscriber subscriber)
        {
            lock (listSubscribers)
            {
                listSubscribers.Add(subscriber);
            }
        }

        public void UnsubscribeAvailableProfiles(IProfileSubscriber subscriber)
        {
            lock (listSubscribers)
            {
                listSubscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// The subscribers at this moment, to notify outside the lock.
        /// </summary>
        private static List<T> Copy<T>(IEnumerable<T> subscribers)
        {
            lock (subscribers)
            {
                return subscribers.ToList();
            }
        }
    }
}
