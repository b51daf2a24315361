/*
 * Builds an EDF file. Methods create the file, override date, time, position and file extension,
 * and add a memo. InitDataRecord picks which columns records carry, then records are added as
 * doubles or strings and the file is saved.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEdfFileGenerator
    {
        /// <summary>
        /// overwriteExistingFile defaults to false when omitted.
        /// </summary>
        bool CreateNewEdfFile(string fileName, bool overwriteExistingFile = false);
        bool OverrideDateTime(string date, string time);
        bool OverridePosition(string lat, string lon);
        bool AddMemoField(string memo);

        bool InitDataRecord(bool depth, bool temperature, bool conductivity, bool salinity,
            bool soundVelocity, bool density);

        bool AddDataRecord(double depth, double temperature, double conductivity, double salinity,
            double soundVelocity, double density);

        bool AddDataRecord(string depth, string temperature, string conductivity, string salinity,
            string soundVelocity, string density);

        void SaveFile();

        void OverrideFileExtension(string extension);
    }
}
