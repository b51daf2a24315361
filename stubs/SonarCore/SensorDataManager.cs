// Stand-in for the native sonar core's sensor data manager (a host): the core reads the sensors'
// ports, parses their NMEA telegrams and hands each telegram's values to the subscribers of its path
// (ISensorDataManagerSubscriber). This stand-in reads the ports of the sensors of its configuration
// node through the port manager stand-in:
//   <SensorDataManager>
//     <Sensor Name="GPS" Port="Lan Port 1"/>
//   </SensorDataManager>
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.SensorDataManager"
// A subscription path names the sensor first and the sentence last ("GPS.GGA", "GPS@GPS.GGA"); each
// sentence of that sensor's port with that formatter (the address without its talker; a proprietary
// address whole) goes to the subscriber (ISensorNotify2, else ISensorNotify), its values in the order
// the own ship's telegram values are listed:
//   GGA: latitude, longitude [deg, north and east positive]     HDT: heading [deg]
//   VTG: course over ground (true) [deg], speed over ground [knots]
//   DBT, DBS: depth [m]    DPT: depth [m], offset [m]
//   PSXN,23 (motion): roll, pitch, heading [deg], heave [m]
// as a double array; any other sentence as its fields as they stand and the sentence itself (an object
// array). A PSIMP trawl-sensor telegram goes without its kind field, as the fishing gear reads it, told
// by its field count: a data telegram (16 fields: time, date, sensor type, unit, sensor, measurement,
// channel, value, rate, quality, interference, signal and noise level, gain, cable, error) and a
// definition telegram (sensor, update rate, then the types, channels and offsets of 6 or 10
// measurements) with their numbers parsed (int or double; an empty field null). A sentence whose
// checksum is wrong is dropped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Lornevia.CommonAndInterfaces.Interop.Communication;
using Lornevia.CommonAndInterfaces.Interop.NotifyCommunication;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The configured sensors by name with their ports; the subscriptions by id.
    /// </summary>
    public class SensorDataManager : CoreComponent, ISensorDataManagerSubscriber
    {
        private readonly Dictionary<string, string> sensorPorts = new Dictionary<string, string>();
        private readonly Dictionary<string, PortReader> readers = new Dictionary<string, PortReader>();
        private readonly Dictionary<int, Subscription> subscriptions = new Dictionary<int, Subscription>();
        private int lastId;

        // The field types of the trawl-sensor telegrams by field count: 's' text, 'i' int, 'd' double.
        private static readonly Dictionary<int, string> TrawlLayouts = new Dictionary<int, string>
        {
            { 16, "ssssiiiddiiddiii" },
            { 20, "is" + new string('s', 6) + new string('i', 6) + new string('d', 6) },
            { 32, "is" + new string('s', 10) + new string('i', 10) + new string('d', 10) }
        };

        public override bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            base.LoadConfiguration(stg);
            var stg2 = stg as IHierarchicalParameterStg2;
            if (stg2 != null)
            {
                foreach (IHierarchicalParameterStg2 sensor in stg2.GetSubStoragesByName("Sensor"))
                {
                    sensorPorts[sensor.GetValue("Name", string.Empty)] = sensor.GetValue("Port", string.Empty);
                }
            }
            return true;
        }

        /// <summary>
        /// 0 and the subscription id; -1 for a path of no configured sensor or a port the port
        /// manager does not have.
        /// </summary>
        public int Subscribe(string bstrPath, object pIUnkSubscriber, ref int subscriptionId)
        {
            int dot = bstrPath == null ? -1 : bstrPath.IndexOf('.');
            string port;
            if (dot <= 0 || !sensorPorts.TryGetValue(bstrPath.Substring(0, dot), out port))
            {
                return -1;
            }
            lock (subscriptions)
            {
                PortReader reader;
                if (!readers.TryGetValue(port, out reader))
                {
                    var portManager = Integrator == null ? null : Integrator.GetService(typeof(IHWPortManager)) as IHWPortManager;
                    object commProcess = null, portProperty;
                    if (portManager != null)
                    {
                        portManager.GetHWPortProperties(port, out commProcess, out portProperty);
                    }
                    var subscription = commProcess as ICommDataSubscription;
                    if (subscription == null)
                    {
                        return -1;
                    }
                    reader = new PortReader(this, port);
                    subscription.Subscribe(reader);
                    readers[port] = reader;
                }
                subscriptionId = ++lastId;
                subscriptions[subscriptionId] = new Subscription
                {
                    Port = port,
                    Sentence = bstrPath.Substring(bstrPath.LastIndexOf('.') + 1),
                    Receiver = bstrPath.Substring(0, dot),
                    Subscriber = pIUnkSubscriber
                };
            }
            return 0;
        }

        public int UnSubscribe(string bstrPath, object pIUnkSubscriber, int subscriptionId)
        {
            lock (subscriptions)
            {
                return subscriptions.Remove(subscriptionId) ? 0 : -1;
            }
        }

        /// <summary>
        /// One sentence from a port: its values go to every subscription of that port and formatter.
        /// </summary>
        private void SentenceReceived(string port, string sentence)
        {
            string[] fields;
            string formatter;
            if (!Parse(sentence, out formatter, out fields))
            {
                return;
            }
            object values = Values(formatter, fields, sentence);
            if (values == null)
            {
                return;
            }
            ulong time = (ulong)DateTime.UtcNow.ToFileTimeUtc();
            List<KeyValuePair<int, Subscription>> receivers;
            lock (subscriptions)
            {
                receivers = subscriptions.Where(s => s.Value.Port == port && s.Value.Sentence == formatter).ToList();
            }
            foreach (KeyValuePair<int, Subscription> receiver in receivers)
            {
                object data = values;
                var notify2 = receiver.Value.Subscriber as ISensorNotify2;
                if (notify2 != null)
                {
                    notify2.SensorDataReceivedTagedNamed(ref data, receiver.Key, null, (uint)time, (uint)(time >> 32), receiver.Value.Receiver);
                }
                else
                {
                    var notify = receiver.Value.Subscriber as ISensorNotify;
                    if (notify != null)
                    {
                        notify.DataReceived(ref data, receiver.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Splits "$ttSSS,f1,f2*hh" into its formatter ("SSS", or the whole proprietary address) and
        /// fields; false when it is no sentence or its checksum is wrong.
        /// </summary>
        private static bool Parse(string sentence, out string formatter, out string[] fields)
        {
            formatter = null;
            fields = null;
            if (sentence.Length < 6 || (sentence[0] != '$' && sentence[0] != '!'))
            {
                return false;
            }
            string body = sentence.Substring(1);
            int star = body.IndexOf('*');
            if (star >= 0)
            {
                int checksum;
                if (!int.TryParse(body.Substring(star + 1).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checksum) ||
                    body.Substring(0, star).Aggregate(0, (sum, c) => sum ^ c) != checksum)
                {
                    return false;
                }
                body = body.Substring(0, star);
            }
            string[] parts = body.Split(',');
            string address = parts[0];
            formatter = address.StartsWith("P", StringComparison.Ordinal) ? address : address.Length == 5 ? address.Substring(2) : address;
            fields = parts.Skip(1).ToArray();
            return true;
        }

        /// <summary>
        /// The values of a sentence in the order listed at the top; null when a value is missing.
        /// </summary>
        private static object Values(string formatter, string[] fields, string sentence)
        {
            switch (formatter)
            {
                case "GGA":
                    return Numbers(Angle(fields, 1, 2, 'S'), Angle(fields, 3, 4, 'W'));
                case "HDT":
                    return Numbers(Number(fields, 0));
                case "VTG":
                    return Numbers(Number(fields, 0), Number(fields, 4));
                case "DBT":
                case "DBS":
                    return Numbers(Number(fields, 2));
                case "DPT":
                    return Numbers(Number(fields, 0), Number(fields, 1));
                case "PSXN":
                    return fields.Length > 4 && fields[0] == "23"
                        ? Numbers(Number(fields, 1), Number(fields, 2), Number(fields, 3), Number(fields, 4))
                        : null;
                case "PSIMP":
                    return Trawl(fields.Skip(1).ToArray(), sentence);
                default:
                    return fields.Concat(new[] { sentence }).Cast<object>().ToArray();
            }
        }

        /// <summary>
        /// A trawl-sensor telegram's fields typed by its layout (as they stand for a count of no
        /// layout) and the sentence last.
        /// </summary>
        private static object[] Trawl(string[] fields, string sentence)
        {
            string layout;
            TrawlLayouts.TryGetValue(fields.Length, out layout);
            return fields.Select((field, i) =>
            {
                if (layout == null || layout[i] == 's')
                {
                    return field;
                }
                double? number = Number(fields, i);
                return !number.HasValue ? null : layout[i] == 'i' ? (object)(int)number.Value : number.Value;
            }).Concat(new object[] { sentence }).ToArray();
        }

        private static double[] Numbers(params double?[] values)
        {
            return values.All(v => v.HasValue) ? values.Select(v => v.Value).ToArray() : null;
        }

        private static double? Number(string[] fields, int index)
        {
            double value;
            return index < fields.Length && double.TryParse(fields[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                ? value
                : (double?)null;
        }

        /// <summary>
        /// An angle as (d)ddmm.mmm and its hemisphere, in degrees; negative in the given hemisphere.
        /// </summary>
        private static double? Angle(string[] fields, int index, int hemisphereIndex, char negative)
        {
            double? value = Number(fields, index);
            if (!value.HasValue || hemisphereIndex >= fields.Length)
            {
                return null;
            }
            double degrees = Math.Floor(value.Value / 100);
            degrees += (value.Value - degrees * 100) / 60;
            return fields[hemisphereIndex] == negative.ToString() ? -degrees : degrees;
        }

        private sealed class Subscription
        {
            public string Port;
            public string Sentence;
            public string Receiver;
            public object Subscriber;
        }

        /// <summary>
        /// Reads one port: the bytes it receives, split into sentences at the line ends.
        /// </summary>
        private sealed class PortReader : ICommNotify
        {
            private readonly SensorDataManager manager;
            private readonly string port;
            private readonly StringBuilder pending = new StringBuilder();

            public PortReader(SensorDataManager manager, string port)
            {
                this.manager = manager;
                this.port = port;
            }

            public unsafe void DataReceived(ref byte pData, int nLength)
            {
                var data = new byte[nLength];
                fixed (byte* source = &pData)
                {
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)source, data, 0, nLength);
                }
                List<string> sentences = new List<string>();
                lock (pending)
                {
                    pending.Append(Encoding.ASCII.GetString(data));
                    string text = pending.ToString();
                    int end = text.LastIndexOf('\n');
                    if (end < 0)
                    {
                        return;
                    }
                    sentences.AddRange(text.Substring(0, end).Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0));
                    pending.Remove(0, end + 1);
                }
                foreach (string sentence in sentences)
                {
                    manager.SentenceReceived(port, sentence);
                }
            }
        }
    }
}
