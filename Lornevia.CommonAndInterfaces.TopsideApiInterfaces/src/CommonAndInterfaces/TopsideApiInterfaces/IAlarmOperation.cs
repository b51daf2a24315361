using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> One alarm: its state, limits, sound and the elements enabled for or causing it </summary>
    public interface IAlarmOperation
    {
        event OnAlarmStateEventHandler OnAlarmState;
        event OnAlarmLimitEventHandler OnFirstLimit;
        event OnAlarmSoundEnabledEventHandler OnSoundEnabled;
        event OnAlarmLimitEventHandler OnSecondLimit;
        event OnPingAlarmActivationEventHandler OnElementsEnabledForAlarm;
        event OnPingCausingAlarmEventHandler OnElementsCausingAlarm;

        /// <summary> Alarm state </summary>
        AlarmState AlarmState { get; set; }

        /// <summary> True when the alarm sound is enabled </summary>
        bool IsSoundEnabled { get; set; }

        /// <summary> First alarm limit </summary>
        double FirstLimit { get; set; }

        /// <summary> Second alarm limit </summary>
        double SecondLimit { get; set; }

        /// <summary> Elements causing the alarm </summary>
        AlarmElement[] ElementsCausingAlarm { get; }

        /// <summary> Elements enabled for the alarm </summary>
        AlarmEnabledElement[] ElementsEnabledForAlarm { get; set; }

        void FireOnAlarmChange(AlarmState alarmState);
        void FireOnSoundEnabledChange(bool audioOn);
        void FireOnFirstLimitChange(double alarmLimit);
        void FireOnSecondLimitChange(double alarmLimit);
        void FireOnElementsCausingAlarmChange(AlarmElement[] pingList);
        void FireOnElementsEnabledForAlarmChange(AlarmEnabledElement[] pingList);
    }
}
