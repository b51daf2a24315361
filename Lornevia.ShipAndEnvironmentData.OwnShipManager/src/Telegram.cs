/*
 * Receives sensor data for one subscription path, spreads it over its named telegram values by
 * position, then flushes every value group with the data's time. Subscribe registers the telegram
 * itself as the notification sink. The sensor side then calls DataReceived or
 * SensorDataReceivedTagedNamed, which dispatch on the runtime type of the payload. Arrays fill the
 * values in order, a scalar goes to the value at its index, and an object array is split into its
 * elements. A timeout sets every value's InputStatus to None and flushes the groups with time 0.
 * Matching relies on the order in which TelegramValues enumerates the added values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class Telegram : ITelegram, ISensorNotify, ISensorNotify2
    {
        public Telegram()
        {

        }

        public Telegram(string name, string sensor, string subscriptionPath, List<IValueGroup> valueGroups, string pointName)
        {
            Name = name;
            Sensor = sensor;
            SubscriptionPath = subscriptionPath;
            ValueGroups = valueGroups;
            _pointName = pointName;
        }

        /// <summary>
        /// Keyed by name, but positional dispatch walks Values, so incoming elements are matched by
        /// their place in this enumeration, not by name.
        /// </summary>
        internal readonly Dictionary<string, ITelegramValue> TelegramValues = new Dictionary<string, ITelegramValue>();
        private string _name;
        private string _sensor;
        private string _pointName;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Sensor
        {
            get => _sensor;
            set => _sensor = value;
        }

        public string SubscriptionPath { get; set; }

        public List<IValueGroup> ValueGroups { get; set; }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public ITelegramValue GetValue(string valueName)
        {
            if (!TelegramValues.ContainsKey(valueName))
            {
                return null;
            }
            return TelegramValues[valueName];
        }

        public void Add(ITelegramValue telegramValue)
        {
            // Dictionary.Add throws on a duplicate name before the position is set or any group is
            // touched. InstrumentPosition joins point name and sensor with '@', so point Bow and
            // sensor Gyro1 give Bow@Gyro1.
            TelegramValues.Add(telegramValue.Name, telegramValue);
            telegramValue.InstrumentPosition = _pointName + "@" + Sensor; // Set instrument position on telegram values.
            AddValueToGroups(telegramValue);
        }

        private void AddValueToGroups(ITelegramValue telegramValue)
        {
            if (ValueGroups != null)
            {
                foreach (var valueGroup in ValueGroups)
                {
                    valueGroup.AddValue(telegramValue);
                }
            }
        }

        /// <summary>
        /// Filled in by the subscriber during Subscribe; while it stays 0, Unsubscribe does
        /// nothing.
        /// </summary>
        private int _subscriptionId;

        /// <summary>
        /// A non-zero return code or a COMException is only logged; the caller is not told and
        /// there is no retry.
        /// </summary>
        public void Subscribe(ISensorDataManagerSubscriber sensorDataManagerSubscriber)
        {
            if (sensorDataManagerSubscriber != null)
            {
                if (SubscriptionPath != null)
                {
                    try
                    {
                        if (sensorDataManagerSubscriber.Subscribe(SubscriptionPath, this, ref _subscriptionId) != 0)
                        {

                            MsgLog.LogDebugMessage("Failed to subscribe to: " + SubscriptionPath);
                        }
                    }
                    catch (COMException)
                    {
                        MsgLog.LogDebugMessage("Failed to subscribe to: " + SubscriptionPath);
                    }
                }
            }
        }

        public void Unsubscribe(ISensorDataManagerSubscriber sensorDataManagerSubscriber)
        {
            if (sensorDataManagerSubscriber != null)
            {
                if (_subscriptionId != 0)
                {
                    sensorDataManagerSubscriber.UnSubscribe(SubscriptionPath, this, _subscriptionId);
                }
            }
        }

        /// <summary>
        /// An array shorter than the number of values is dropped whole. A DoubleArrayTelegramValue
        /// gets the complete array and uses no slot; every other value takes the next element. For
        /// values A, B (array) and C with input [1.0, 2.0, 3.0], A gets 1.0, B the whole array and
        /// C 2.0.
        /// </summary>
        public void Receive<T>(T[] values, ulong time)
        {
            if (values == null)
            {
                return;
            }
            if (TelegramValues.Values.Count > values.Length)
            {
                return;
            }
            int cnt = 0;
            foreach (var telegramValue in TelegramValues.Values)
            {
                // The as cast yields null when T is not double.
                if (telegramValue is DoubleArrayTelegramValue)
                {
                    ((DoubleArrayTelegramValue)telegramValue).DataReceived(values as double[], time);
                }
                else
                {
                    ((ITelegramValue<T>)telegramValue).DataReceived(values[cnt++], time);
                }
            }
        }

        /// <summary>
        /// A firstIndex past the last value finds nothing, and the scalar is dropped.
        /// </summary>
        public void Receive<T>(int firstIndex, T value, ulong time)
        {
            var telegram = GetTelegram<T>(firstIndex);

            if (telegram != null)
            {
                telegram.DataReceived(value, time);
            }
        }

        private ITelegramValue<T> GetTelegram<T>(int firstIndex)
        {
            int currentIndex = 0;
            // The captured counter advances once per enumerated value, so Where keeps only the
            // element at position firstIndex; the explicit cast throws InvalidCastException when
            // that value is not an ITelegramValue<T>.
            return TelegramValues.Values.Where(telegramValue => currentIndex++ == firstIndex)
                .Select(telegramValue => (ITelegramValue<T>) telegramValue).FirstOrDefault();
        }

        /// <summary>
        /// Returns false for payloads it does not recognise, such as object[] or null, so the
        /// caller can fall back to per-element handling. Arrays ignore index; scalars use it.
        /// </summary>
        private bool ReceiveUniformValues(int index, ref object vSensorData, ulong time)
        {
            if (vSensorData is double[])
            {
                Receive(vSensorData as double[], time);
            }
            else if (vSensorData is int[])
            {
                Receive(vSensorData as int[], time);
            }
            else if (vSensorData is double)
            {
                Receive(index, (double)vSensorData, time);
            }
            else if (vSensorData is int)
            {
                Receive(index, (int)vSensorData, time);
            }
            else if (vSensorData is string)
            {
                Receive(index, (string)vSensorData, time);
            }
            else if (vSensorData is string[])
            {
                Receive(vSensorData as string[], time);
            }
            else if (vSensorData is bool)
            {
                Receive(index, (bool) vSensorData, time);
            }
            else
            {
                return false;
            }

            return true;
        }

        public void DataReceived(ref object vSensorData, int nDataId)
        {
            // Untimed notification: forwarded with time 0 and no receiver.
            DataReceived(ref vSensorData, nDataId, 0, null);
        }

        private void FlushGroups(ulong time)
        {
            if (ValueGroups != null)
            {
                foreach (var valueGroup in ValueGroups)
                {
                    valueGroup.FlushValues(time);
                }
            }
        }

        public void SensorDataReceivedTagedNamed(ref object vSensorData, int nDataId,
            object pIUnkData, uint dwTimeTagLow, uint dwTimeTagHigh, string bstrReceiver)
        {
            // Rebuilds the 64-bit time tag from its two 32-bit halves; high 1 and low 5 give
            // 4294967301.
            var time = dwTimeTagHigh * 4294967296ul + dwTimeTagLow;
            DataReceived(ref vSensorData, nDataId, time, bstrReceiver);
        }

        private void DataReceived(ref object sensorData, int dataId, ulong time, string receiver)
        {
            // Mixed payloads arrive as object[]; each element is dispatched with its own position
            // as index, so element i reaches the i-th value.
            if (ReceiveUniformValues(0, ref sensorData, time) == false)
            {
                // Slower, because we have to find the type of each element.
                if (sensorData is object[])
                {
                    var sensorDatas = sensorData as object[];
                    int index = 0;
                    foreach (var sensorDataElement in sensorDatas)
                    {
                        var tmp = sensorDataElement;
                        ReceiveUniformValues(index++, ref tmp, time);
                    }
                }
            }
            // Groups are flushed even when nothing in the payload was matched.
            FlushGroups(time);
        }

        public void SensorDataTimeout(int nDataId)
        {
            // Only InputStatus changes; the last received values stay in place.
            foreach (var telValue in TelegramValues.Values)
            {
                telValue.InputStatus = InputStatus.None;
            }
            FlushGroups(0);
        }
    }
}
