/*
 * Describes a telegram: a named set of telegram values from one sensor, with a subscription path,
 * value groups, lookup of a value by name, and subscribe and unsubscribe calls for sensor data
 * subscribers.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System.Collections.Generic;

    using CommonAndInterfaces.InteropInterfaces.SensorManagement;

    using Telegrams;

    public interface ITelegram
    {
        void Add(ITelegramValue telegramValue);

        void Subscribe(ISensorDataManagerSubscriber sensorDataManagerSubscriber);
        void Unsubscribe(ISensorDataManagerSubscriber sensorDataManagerSubscriber);

        string Name { get; set; }
        string Sensor { get; set; }
        string SubscriptionPath { get; set; }
        List<IValueGroup> ValueGroups { get; set; }

        ITelegramValue GetValue(string valueName);
    }
}
