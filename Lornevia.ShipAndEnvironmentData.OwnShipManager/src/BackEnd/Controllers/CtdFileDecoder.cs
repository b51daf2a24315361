/*
 * Reads one profile file into six sample lists and a few header strings; callers then read the
 * properties. ReadProfile clears all earlier results first. Lines before the column header are
 * parsed as "name: value" headers. The column header maps each column to a list, and every later
 * non-blank line becomes one value per column. After the whole file is read, the
 * depth/sound-velocity check and the means decide ProfileValid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.BackEnd.Controllers
{
    /// <summary>
    /// Reads a sound velocity / CTD profile in the EDF form EdfFileGenerator writes: "Name: value"
    /// header lines, a column header line starting with "Depth", then one line of numbers per
    /// depth. A file without a depth and sound velocity column, with a line that does not parse,
    /// or without data lines is rejected.
    /// </summary>
    public class CtdFileDecoder : ICtdFileDecoder
    {
        public string ProfileName { get; private set; }
        public string LaunchDate { get; private set; }
        public string LaunchTime { get; private set; }
        public string Latitude { get; private set; }
        public string Longitude { get; private set; }
        public string Memo { get; private set; }
        public double Width { get; private set; }

        public List<double> Depth { get; private set; } = new List<double>();
        public List<double> Temperature { get; private set; } = new List<double>();
        public List<double> Conductivity { get; private set; } = new List<double>();
        public List<double> Salinity { get; private set; } = new List<double>();
        public List<double> SoundVelocity { get; private set; } = new List<double>();
        public List<double> Density { get; private set; } = new List<double>();

        public double MeanSoundSpeed { get; private set; }
        public double MeanTemperature { get; private set; }
        public double MeanSalinity { get; private set; }
        public double TemperatureIfNotMeasured { get; private set; }
        public double SalinityIfNotMeasured { get; private set; }

        public bool ProfileValid { get; private set; }
        /// <summary>
        /// True once at least one sample of that column was read.
        /// </summary>
        public bool HasSoundVelocity => SoundVelocity.Count > 0;
        public bool HasTemperature => Temperature.Count > 0;
        public bool HasSalinity => Salinity.Count > 0;
        public bool HasDensity => Density.Count > 0;
        public bool HasConductivity => Conductivity.Count > 0;

        /// <summary>
        /// Packs the samples as [depth0, sv0, depth1, sv1, ...].
        /// </summary>
        public double[] SoundSpeedProfile
        {
            get
            {
                var profile = new List<double>();
                // Stops at the shorter of the two lists. For example, depths [0, 10] and
                // velocities [1500, 1490] give [0, 1500, 10, 1490]. A new array is built on each
                // get.
                for (var i = 0; i < Depth.Count && i < SoundVelocity.Count; i++)
                {
                    profile.Add(Depth[i]);
                    profile.Add(SoundVelocity[i]);
                }
                return profile.ToArray();
            }
        }

        public bool ReadProfile(string filename)
        {
            // Cleared before reading. A rejected file leaves ProfileValid false, but the lists may
            // hold the rows read before the failure.
            ProfileValid = false;
            var columns = new[] { Depth, Temperature, Conductivity, Salinity, SoundVelocity, Density };
            foreach (var column in columns)
            {
                column.Clear();
            }
            ProfileName = filename;
            // Reset to empty strings so that memo lines can be appended to an empty value.
            LaunchDate = LaunchTime = Latitude = Longitude = Memo = string.Empty;

            try
            {
                // Stays null until the column header is seen; until then every line is treated as
                // a header line, and afterwards every line is treated as data.
                List<double>[] order = null;
                foreach (var line in File.ReadAllLines(filename))
                {
                    if (line.Trim().Length == 0)
                        continue;

                    if (order != null)
                    {
                        var fields = line.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // A row must have exactly one number per column. For example, a
                        // three-column header followed by a two-number row rejects the file.
                        if (fields.Length != order.Length)
                            return false;
                        for (var i = 0; i < fields.Length; i++)
                        {
                            // Parsed with the invariant culture, so "1480.5" reads the same on any
                            // locale. Text that is not a number throws and is caught below.
                            order[i].Add(double.Parse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture));
                        }
                    }
                    else if (line.StartsWith(EdfFileGenerator.ColumnNames[0]))
                    {
                        // Splits the header on tabs only, whereas data rows are split on tabs or
                        // spaces. The index of a name in ColumnNames selects the list at the same
                        // position in columns, so the two orders must agree.
                        var names = line.Split('\t');
                        order = new List<double>[names.Length];
                        for (var i = 0; i < names.Length; i++)
                        {
                            var index = Array.IndexOf(EdfFileGenerator.ColumnNames, names[i].Trim());
                            if (index < 0)
                                return false;
                            order[i] = columns[index];
                        }
                    }
                    else
                    {
                        ReadHeaderLine(line);
                    }
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("CtdFileDecoder.ReadProfile, " + filename + ": " + e.Message);
                return false;
            }

            // A file without a column header also ends up here, with no depths, and is rejected.
            if (Depth.Count == 0 || SoundVelocity.Count != Depth.Count)
                return false;

            MeanSoundSpeed = SoundVelocity.Average();
            // A mean is 0 when its column is absent.
            MeanTemperature = HasTemperature ? Temperature.Average() : 0;
            MeanSalinity = HasSalinity ? Salinity.Average() : 0;
            ProfileValid = true;
            return true;
        }

        private void ReadHeaderLine(string line)
        {
            // Splits at the first colon only, so "Latitude: 60:12.5 N" gives the value "60:12.5
            // N". Lines without a colon, and names not listed below, are ignored.
            var colon = line.IndexOf(':');
            if (colon < 0)
                return;
            var name = line.Substring(0, colon).Trim();
            var value = line.Substring(colon + 1).Trim();
            switch (name)
            {
                case EdfFileGenerator.DateField:
                    LaunchDate = value;
                    break;
                case EdfFileGenerator.TimeField:
                    LaunchTime = value;
                    break;
                case EdfFileGenerator.LatitudeField:
                    Latitude = value;
                    break;
                case EdfFileGenerator.LongitudeField:
                    Longitude = value;
                    break;
                case EdfFileGenerator.MemoField:
                    // Repeated memo lines are joined with a space. For example, values "a" and "b"
                    // give "a b".
                    Memo = Memo.Length == 0 ? value : Memo + " " + value;
                    break;
            }
        }
    }
}
