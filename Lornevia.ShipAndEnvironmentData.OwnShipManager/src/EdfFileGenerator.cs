/*
 * Builds a sound velocity profile in memory and writes it to disk in one step. CreateNewEdfFile
 * must come first: it fixes the file name, stamps the launch date and time, and clears the
 * previous profile. After that, the Override and AddMemoField calls change the header,
 * InitDataRecord picks the columns, and each AddDataRecord keeps one row of those columns.
 * SaveFile turns the kept state into text and writes it. Calls made out of this order return false
 * or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Writes a sound velocity profile as an EDF text file: "Name: value" header lines, then a
    /// column header line starting with "Depth", then one tab separated line per record. The file
    /// name gets the extension ".edf" unless OverrideFileExtension sets another (or none).
    /// </summary>
    public class EdfFileGenerator : IEdfFileGenerator
    {
        /// <summary>
        /// The order matches the parameters of InitDataRecord and AddDataRecord, so index i of
        /// _columns selects ColumnNames[i] and the i-th value.
        /// </summary>
        internal static readonly string[] ColumnNames =
        {
            "Depth", "Temperature", "Conductivity", "Salinity", "Sound Velocity", "Density"
        };

        internal const string DateField = "Date of Launch";
        internal const string TimeField = "Time of Launch";
        internal const string LatitudeField = "Latitude";
        internal const string LongitudeField = "Longitude";
        internal const string MemoField = "Memo";

        /// <summary>
        /// It is appended when CreateNewEdfFile builds the name, so a change through
        /// OverrideFileExtension affects only later CreateNewEdfFile calls.
        /// </summary>
        private string _extension = ".edf";
        private string _fileName;
        private string _date;
        private string _time;
        private string _latitude = string.Empty;
        private string _longitude = string.Empty;
        private readonly List<string> _memos = new List<string>();
        /// <summary>
        /// Stays null until InitDataRecord succeeds; while it is null, AddDataRecord returns false
        /// and SaveFile writes nothing.
        /// </summary>
        private bool[] _columns;
        /// <summary>
        /// Each row holds only the chosen columns, so with depth, salinity and sound velocity
        /// chosen, a row has three strings.
        /// </summary>
        private readonly List<string[]> _records = new List<string[]>();

        public void OverrideFileExtension(string extension)
        {
            // Null is taken as no extension, so the name given to CreateNewEdfFile is used
            // unchanged.
            _extension = extension ?? string.Empty;
        }

        /// <summary>
        /// Starts a new profile; false when the file exists and may not be overwritten.
        /// </summary>
        public bool CreateNewEdfFile(string fileName, bool overwriteExistingFile = false)
        {
            // The existence check uses the full name, for example "cast1" becomes "cast1.edf" with
            // the default extension.
            var fullName = fileName + _extension;
            if (File.Exists(fullName) && !overwriteExistingFile)
                return false;

            _fileName = fullName;
            // Local time, formatted with the invariant culture so the separators do not follow the
            // machine's culture; OverrideDateTime can replace both strings.
            var now = DateTime.Now;
            _date = now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
            _time = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            _latitude = string.Empty;
            _longitude = string.Empty;
            _memos.Clear();
            _columns = null;
            _records.Clear();
            return true;
        }

        public bool OverrideDateTime(string date, string time)
        {
            // Header changes are refused before CreateNewEdfFile, since that call resets date,
            // time, position and memos anyway.
            if (_fileName == null)
                return false;
            _date = date;
            _time = time;
            return true;
        }

        public bool OverridePosition(string lat, string lon)
        {
            if (_fileName == null)
                return false;
            _latitude = lat;
            _longitude = lon;
            return true;
        }

        public bool AddMemoField(string memo)
        {
            if (_fileName == null)
                return false;
            _memos.Add(memo);
            return true;
        }

        public bool InitDataRecord(bool depth, bool temperature, bool conductivity, bool salinity,
            bool soundVelocity, bool density)
        {
            // Depth is required because it is the first column; choosing only depth and sound
            // velocity gives rows of two values.
            if (_fileName == null || !depth)
                return false;
            _columns = new[] { depth, temperature, conductivity, salinity, soundVelocity, density };
            return true;
        }

        public bool AddDataRecord(double depth, double temperature, double conductivity, double salinity,
            double soundVelocity, double density)
        {
            // The invariant culture keeps the decimal point, so 1500.5 is written as "1500.5" and
            // not "1500,5".
            return AddDataRecord(
                depth.ToString(CultureInfo.InvariantCulture),
                temperature.ToString(CultureInfo.InvariantCulture),
                conductivity.ToString(CultureInfo.InvariantCulture),
                salinity.ToString(CultureInfo.InvariantCulture),
                soundVelocity.ToString(CultureInfo.InvariantCulture),
                density.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Keeps the values of the columns chosen by InitDataRecord.
        /// </summary>
        public bool AddDataRecord(string depth, string temperature, string conductivity, string salinity,
            string soundVelocity, string density)
        {
            if (_columns == null)
                return false;
            var values = new[] { depth, temperature, conductivity, salinity, soundVelocity, density };
            // The column mask is applied now. With {true,false,false,false,true,false}, only depth
            // and sound velocity are kept. Rows added before a later InitDataRecord keep their
            // earlier width.
            _records.Add(values.Where((v, i) => _columns[i]).ToArray());
            return true;
        }

        /// <summary>
        /// Writes the file; nothing is written before this call.
        /// </summary>
        public void SaveFile()
        {
            if (_fileName == null || _columns == null)
                return;

            var text = new StringBuilder();
            text.AppendLine(DateField + ": " + _date);
            text.AppendLine(TimeField + ": " + _time);
            text.AppendLine(LatitudeField + ": " + _latitude);
            text.AppendLine(LongitudeField + ": " + _longitude);
            foreach (var memo in _memos)
            {
                text.AppendLine(MemoField + ": " + memo);
            }
            // The header uses the same mask as the rows, so the names and values line up column by
            // column after tab splitting.
            text.AppendLine(string.Join("\t", ColumnNames.Where((n, i) => _columns[i])));
            foreach (var record in _records)
            {
                text.AppendLine(string.Join("\t", record));
            }
            // Overwrites any file with that name; the existence check was made only in
            // CreateNewEdfFile.
            File.WriteAllText(_fileName, text.ToString());
        }
    }
}
