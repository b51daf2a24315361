/*
 * Binds a bottom alarm to parameter proxies and exposes it through the AlarmOperation members. The
 * vertical and horizontal limits come from BottomAlarmManager paths, while state, sound and the
 * profile lists come from BottomAlarmClient paths, and each group is bound only when its service
 * is present. Property reads go to the proxies, and writes set the proxy value and then accept it.
 * Proxy change handlers unbox each new value and pass it to the base class's Fire methods. Profile
 * lists travel as strings of semicolon-separated entries with colon-separated fields, which the
 * static Conversion methods parse and build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.TopsideApiInterfaces.PositionObject;

namespace Lornevia.TargetsAndMarkers.AlarmManager
{
    public class BottomAlarmOperation : AlarmOperation
    {
        /// <summary>
        /// Holds the alarm state as an int; the AlarmState property casts it to and from the enum.
        /// </summary>
        private readonly IIntParameterProxy _bottomAlarmStateParameterProxy =
            new IntParameterProxy();

        private readonly IDoubleParameterProxy _bottomAlarmVerticalLimitParameterProxy =
            new DoubleParameterProxy();

        private readonly IDoubleParameterProxy _bottomAlarmHorizontalLimitParameterProxy =
            new DoubleParameterProxy();

        private readonly IBoolParameterProxy _bottomAlarmAudioIsOnParameterProxy =
            new BoolParameterProxy();

        /// <summary>
        /// Holds the enabled-profile list in the name:flag form.
        /// </summary>
        private readonly IStringParameterProxy _bottomProfileActivationParameterProxy =
            new StringParameterProxy();

        /// <summary>
        /// Holds the list of profiles causing the alarm in the name:index:number form.
        /// </summary>
        private readonly IStringParameterProxy _bottomProfilesCausingAlarmParameterProxy
            = new StringParameterProxy();

        private readonly IServiceProvider _integrator;

        /// <summary>
        /// Parameters are bound and subscribed during construction, so the provider must already
        /// offer its services at that point.
        /// </summary>
        public BottomAlarmOperation(IServiceProvider integrator)
        {
            _integrator = integrator;
            InitializeParameters();
        }

        private void InitializeParameters()
        {
            // Two proxy sets keep the limit parameters apart from the client parameters, and both
            // are subscribed even when empty.
            var uiParametersSet = new ParameterProxySet(_integrator.GetService(typeof(IParameterServerDN)));
            var parameterSet = new ParameterProxySet(_integrator.GetService(typeof(IParameterServerDN)));
            // Without IBottomAlarmManager the limit proxies are never initialized or hooked, so no
            // limit change events fire.
            if (_integrator.GetService(typeof(IBottomAlarmManager)) != null)
            {
                uiParametersSet.Add(
                    _bottomAlarmVerticalLimitParameterProxy.Initialize("BottomAlarmManager/VerticalAlarmLimit"));
                uiParametersSet.Add(
                    _bottomAlarmHorizontalLimitParameterProxy.Initialize("BottomAlarmManager/HorizontalAlarmLimit"));

                _bottomAlarmVerticalLimitParameterProxy.ValueChangeEvent += BottomAlarmVerticalLimitParameterProxyValueChangeEvent;
                _bottomAlarmHorizontalLimitParameterProxy.ValueChangeEvent += BottomAlarmHorizontalLimitParameterProxyValueChangeEvent;
            }
            // In the same way, without IBottomAlarmClient no state, sound or profile change events
            // fire.
            if (_integrator.GetService(typeof(IBottomAlarmClient)) != null)
            {
                parameterSet.Add(
                    _bottomAlarmStateParameterProxy.Initialize("BottomAlarmClient/BottomAlarmState"));
                parameterSet.Add(
                    _bottomAlarmAudioIsOnParameterProxy.Initialize("BottomAlarmClient/EnableMessageSound"));
                parameterSet.Add(
                    _bottomProfileActivationParameterProxy.Initialize("BottomAlarmClient/BottomProfileAlarmActivation"));
                parameterSet.Add(
                    _bottomProfilesCausingAlarmParameterProxy.Initialize("BottomAlarmClient/BottomProfilesCausingAlarm"));

                _bottomAlarmStateParameterProxy.ValueChangeEvent += BottomAlarmStateParameterProxyValueChangeEvent;
                _bottomAlarmAudioIsOnParameterProxy.ValueChangeEvent += BottomAlarmAudioIsOnParameterProxyValueChangeEvent;
                _bottomProfileActivationParameterProxy.ValueChangeEvent += BottomProfileActivationParameterProxyValueChangeEvent;
                _bottomProfilesCausingAlarmParameterProxy.ValueChangeEvent += BottomProfilesCausingAlarmParameterProxyValueChangeEvent;
            }
            // The client set is subscribed before the limit set.
            parameterSet.Subscribe("local");
            uiParametersSet.Subscribe("local");
        }

        /// <summary>
        /// Parses the causing-alarm string on each change; an empty string is passed on as null,
        /// because the converter returns null for it.
        /// </summary>
        private void BottomProfilesCausingAlarmParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var elementList = args.parameterValue;
            if (elementList == null)
                return;
            FireOnElementsCausingAlarmChange(ConvertStringToAlarmElements((string) elementList));
        }

        /// <summary>
        /// An enabled list that is empty or holds only spaces is passed on as null.
        /// </summary>
        private void BottomProfileActivationParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var elementList = args.parameterValue;
            if (elementList == null)
                return;
            FireOnElementsEnabledForAlarmChange(ConvertStringToAlarmEnabledElements((string)elementList));
        }

        private void BottomAlarmAudioIsOnParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var audioIsOnAsInt = args.parameterValue;
            if (audioIsOnAsInt == null)
                return;
            
            // the int is 0 or 1, indicating state being false or true;
            var audioIsOn = (int)audioIsOnAsInt == 1;
            FireOnSoundEnabledChange(audioIsOn);
        }

        private void BottomAlarmStateParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var alarmState = args.parameterValue;
            if (alarmState == null)
                return;
            // The boxed int is cast to AlarmState with no range check.
            FireOnAlarmChange((AlarmState)alarmState);
        }

        private void BottomAlarmHorizontalLimitParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var horizontalLimit = args.parameterValue;
            if (horizontalLimit == null)
                return;
            // The horizontal limit is reported as the second limit, and the vertical one in the
            // next handler as the first.
            FireOnSecondLimitChange((double)horizontalLimit);
        }

        private void BottomAlarmVerticalLimitParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var verticalLimit = args.parameterValue;
            if (verticalLimit == null) 
                return;
            FireOnFirstLimitChange((double)verticalLimit);
        }

        /// <summary>
        /// FirstLimit maps to the vertical limit, and SecondLimit below maps to the horizontal one.
        /// </summary>
        public override double FirstLimit
        {
            get
            {
                return _bottomAlarmVerticalLimitParameterProxy.GetValue();
            }

            // Every writable property here sets the proxy value and then calls AcceptChanges,
            // always in that order.
            set
            {
                _bottomAlarmVerticalLimitParameterProxy.SetValue(value);
                _bottomAlarmVerticalLimitParameterProxy.AcceptChanges();
            }
        }

        public override double SecondLimit
        {
            get
            {
                return _bottomAlarmHorizontalLimitParameterProxy.GetValue();
            }

            set
            {
                _bottomAlarmHorizontalLimitParameterProxy.SetValue(value);
                _bottomAlarmHorizontalLimitParameterProxy.AcceptChanges();
            }
        }

        /// <summary>
        /// The value is stored as an int in the proxy, so any int converts to AlarmState, even one
        /// outside the enum's named values.
        /// </summary>
        public override AlarmState AlarmState
        {
            get
            {
                return (AlarmState) _bottomAlarmStateParameterProxy.GetValue();
            }
            set
            {
                _bottomAlarmStateParameterProxy.SetValue((int) value);
                _bottomAlarmStateParameterProxy.AcceptChanges();
            }
        }

        /// <summary>
        /// Read-only. It is parsed from the proxy string on every get, so each read returns a new
        /// array, or null when the string is empty.
        /// </summary>
        public override AlarmElement[] ElementsCausingAlarm
        {
            get
            {
                return ConvertStringToAlarmElements(_bottomProfilesCausingAlarmParameterProxy.GetValue());
            }
        }

        public override bool IsSoundEnabled
        {
            get
            {
                return _bottomAlarmAudioIsOnParameterProxy.GetValue();
            }
            set
            {
                _bottomAlarmAudioIsOnParameterProxy.SetValue(value);
                _bottomAlarmAudioIsOnParameterProxy.AcceptChanges();
            }
        }

        /// <summary>
        /// The setter serializes with ConvertAlarmEnabledElementsToString, so it needs a non-null
        /// array.
        /// </summary>
        public override AlarmEnabledElement[] ElementsEnabledForAlarm
        {
            get
            {
                return ConvertStringToAlarmEnabledElements(_bottomProfileActivationParameterProxy.GetValue());
            }
            set
            {
                _bottomProfileActivationParameterProxy.SetValue(ConvertAlarmEnabledElementsToString(value));
                _bottomProfileActivationParameterProxy.AcceptChanges();
            }
        }

        #region Conversion

        /// <summary>
        /// Splits the string on ';' and then each entry on ':' into a name, a UInt32 index and a
        /// UInt64 number. For example, "P1:2:17;P2:0:5" gives P1 with index 2 and number 17, and P2
        /// with index 0 and number 5. Null or empty input returns null.
        /// </summary>
        public static AlarmElement[] ConvertStringToAlarmElements(string pingList)
        {
            if (String.IsNullOrEmpty(pingList))
            {
                return null;
            }
            var pingEntries = pingList.Split(';').ToList();
            // There is one slot per entry, including empty ones, so a trailing ';' adds an extra
            // slot.
            var alarmElementEntries = new AlarmElement[pingEntries.Count];

            for (var i = 0; i < pingEntries.Count; i++)
            {
                var entry = pingEntries[i];
                var elements = entry.Split(':');
                // An entry without exactly three fields is logged and its slot is left as the
                // array default, so blanks can appear mid-array. A non-numeric index or number
                // makes Convert throw FormatException.
                if (elements.Length == 3)
                {
                    alarmElementEntries[i].ElementName = elements[0];
                    alarmElementEntries[i].Index = Convert.ToUInt32(elements[1]);
                    alarmElementEntries[i].ElementNumber = Convert.ToUInt64(elements[2]);
                }
                else
                {
                    MsgLog.LogDebugMessage("AlarmElement string has wrong format.");
                }
            }
            return alarmElementEntries;
        }

        /// <summary>
        /// Reverses ConvertStringToAlarmElements by writing each element as name:index:number and
        /// joining the entries with ';'. An empty array gives an empty string, which parses back to
        /// null.
        /// </summary>
        public static string ConvertAlarmElementsToString(AlarmElement[] alarmElements)
        {
            var alarmElementEntries = new List<string>(alarmElements.Length);
            alarmElementEntries.AddRange(alarmElements.Select(alarmEnabledElement => alarmEnabledElement.ElementName + ":" + alarmEnabledElement.Index + ":" + alarmEnabledElement.ElementNumber));
            return String.Join(";", alarmElementEntries);
        }

        public static AlarmEnabledElement[] ConvertStringToAlarmEnabledElements(string pingList)
        {
            // Only spaces are trimmed for this check, so a string of spaces returns null; the
            // split below uses the untrimmed string.
            if (String.IsNullOrEmpty(pingList?.Trim(' ')))
            {
                return null;
            }
            var pingEntries = pingList.Split(';').ToList();
            var alarmElementEntries = new AlarmEnabledElement[pingEntries.Count];

            for (var i = 0; i < pingEntries.Count; i++)
            {
                var entry = pingEntries[i];
                var elements = entry.Split(':');
                // An entry with fewer than two fields is skipped and its slot left at the array
                // default, and any fields after the second are ignored. For example, "A:1;B" gives
                // A enabled plus a default second slot.
                if (elements.Count() < 2)
                {
                    continue;
                }

                alarmElementEntries[i].ElementName = elements[0];
                // The flag goes through int, so "1", or any other nonzero number, reads as enabled
                // and "0" as disabled. A flag such as "true" makes Convert.ToInt32 throw
                // FormatException.
                alarmElementEntries[i].IsEnabled = Convert.ToBoolean(Convert.ToInt32(elements[1]));
            }
            return alarmElementEntries;
        }

        /// <summary>
        /// Writes each element as name:1 or name:0 and joins them with ';', the form parsed above;
        /// for example, A enabled and B disabled give "A:1;B:0". The capacity of 5 only sizes the
        /// first allocation, and the list grows as needed.
        /// </summary>
        public static string ConvertAlarmEnabledElementsToString(AlarmEnabledElement[] alarmEnabledElements)
        {
            var alarmElementEntries = new List<string>(5);
            foreach (var element in alarmEnabledElements)
            {
                alarmElementEntries.Add(element.ElementName + ":" +
                                        (element.IsEnabled ? "1" : "0"));
            }
            return String.Join(";", alarmElementEntries);
        }

        #endregion
    }
}
