/*
 * Copies ping and sample information from processing datasets into the contract types sent to
 * clients. Each Initialize overload fills its target from the dataset and returns it, so callers
 * assign the result back. The ping overload fills transmit fields only for a single transmit
 * sector and channel, and receive channel fields only for a single receive channel. The sample
 * overload sets a count, a type tag and an address for each of three fixed array slots.
 */
namespace Lornevia.SonarTopsideServices
{
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

    public static class ProcessingExtensionMethods
    {
        /// <summary>
        /// With a null dataset the data comes back unchanged.
        /// </summary>
        public static PingInfoData Initialize(PingInfoData data, IPingInfoDataset dataset)
        {
            if (dataset != null)
            {
                data.SoundSpeed = dataset.TransmitSoundSpeed;
                data.Voltage = dataset.Voltage;

                // Transmit fields are copied only when there is exactly one transmit sector. With
                // two sectors, the hot-spot angles and every channel field keep whatever the data
                // already held.
                if (dataset.TransmitSectorCount == 1)
                {
                    data.TransmitHotSpotHorizontalAngle = dataset.TransmitSectors[0].SteeringAngleX;
                    data.TransmitHotSpotVerticalAngle = dataset.TransmitSectors[0].SteeringAngleY;

                    // Channel details, and the antenna description at index 0, are read only when
                    // there is exactly one transmit channel.
                    if (dataset.TransmitChannelCount == 1)
                    {
                        var channel = dataset.TransmitChannels[0];
                        var antenna = dataset.TransmitAntennaDescriptions[0];
                        data.TransmitPower = channel.SourceLevelApplied;
                        data.ElementCount = antenna.ElementCount;
                        // SampleCount is narrowed to int here.
                        data.NumberOfSamples = (int)channel.SampleCount;
                        data.PulseLength = channel.PulseLength;
                        data.TransmitAngleY = channel.RelativeSteeringAngleY;
                        data.TransmitAngleX = channel.RelativeSteeringAngleX;
                        // Echo length is the span from ping start to ping end, in the dataset's
                        // units. For example, a start of 10 and an end of 35 give 25.
                        data.EchoLength = dataset.PingEndTime - dataset.PingStartTime;
                        data.TransducerDepth = dataset.ProcessingTransducerDepth;
                        data.PsdRipple = channel.MinGainPsdRipple;
                        data.Ramped = channel.PulseRampApplied;
                        data.Blanked = channel.Blanked;
                    }
                }
                
                // assume the first receive sector is the total one
                data.ReceiveHotSpotHorizontalAngle = dataset.ReceiveSectors[0].SteeringAngleX;
                // The receive side has no count check, so any non-null dataset must have at least
                // one receive sector.
                data.ReceiveHotSpotVerticalAngle = dataset.ReceiveSectors[0].SteeringAngleY;

                // Receive gain, timing, frequency and acceptance angles are set only when there is
                // exactly one receive channel.
                if (dataset.ReceiveChannelCount == 1)
                {
                    var channel = dataset.ReceiveChannels[0];
                    data.TimeVariedGain = channel.TotalTvgGainUsed;
                    // SampleInterval is narrowed to float for the contract.
                    data.SampleInterval = (float)channel.SampleInterval;
                    data.Frequency = channel.Frequency;
                    data.AcceptanceAngleY = channel.RelativeSteeringAngleY;
                    data.AcceptanceAngleX = channel.RelativeSteeringAngleX;
                }
            }
            
            return data;
        }
        
        /// <summary>
        /// Points the package's pointer fields at its own sample arrays, each address taken while
        /// the array is pinned. A null dataset or a dataset with zero beams returns the package
        /// untouched.
        /// </summary>
        public static SonarDataPackage Initialize(SonarDataPackage package, ISampleDataset dataset)
        {
            if (dataset == null || dataset.BeamCount == 0)
            {
                return package;
            }

            // The array is pinned only while its address is taken: the pointer fields are not
            // sent with the package, so each handle is freed at once and no array stays pinned.
            GCHandle int32Handle = GCHandle.Alloc(package.SampleData.Int32Array, GCHandleType.Pinned);
            package.SampleData.SampleCount0 = dataset.Int32Array.Length;
            package.SampleData.ArrayDataType0 = (uint)SonarArrayDataType.Integer32;
            package.SampleData.Int32ArrayPtr = int32Handle.AddrOfPinnedObject();
            int32Handle.Free();

            // Each block fills one slot in the same way: a count from the dataset array of that
            // type, a tag naming the type, and the address of the package's matching array. Slot 0
            // holds Int32 data, slot 1 bytes and slot 2 Int16 data.
            GCHandle byteHandle = GCHandle.Alloc(package.SampleData.ByteArray, GCHandleType.Pinned);
            package.SampleData.SampleCount1 = dataset.ByteArray.Length;
            package.SampleData.ArrayDataType1 = (uint)SonarArrayDataType.Byte;
            package.SampleData.BytesPtr = byteHandle.AddrOfPinnedObject();
            byteHandle.Free();

            GCHandle int16Handle = GCHandle.Alloc(package.SampleData.Int16Array, GCHandleType.Pinned);
            package.SampleData.SampleCount2 = dataset.Int16Array.Length;
            package.SampleData.ArrayDataType2 = (uint)SonarArrayDataType.Integer16;
            package.SampleData.Int16ArrayPtr = int16Handle.AddrOfPinnedObject();
            int16Handle.Free();
            // The counts follow the dataset, so a dataset holding 512 Int32 samples sets
            // SampleCount0 to 512.
            return package;
        }
    }
}
