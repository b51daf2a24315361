/*
 * Audit output that writes CSV files: the constructor sets both the type name and the file
 * extension to the CSV enum name. All report sections (header, footer, environment, channel,
 * sensor, transducer, installation and update) return empty strings, so no section text is added
 * for CSV audits.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;


namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class CsvAuditOutput : AuditOutput
    {
        public CsvAuditOutput()
        {
            // The same enum name serves as the type label and as the extension that FileOutput
            // appends after a dot.
            OutputTypeName = EnumAuditOutputType.CSV.ToString();
            FileExtension = EnumAuditOutputType.CSV.ToString();
        }
        public override string GenerateOutputReportHeader()
        {
            return string.Empty;
        }

        public override string GenerateOutputReportFooter()
        {
            return string.Empty;
        }
        override public string GenerateOutputReportEnvironment(EventArgs parameters)
        {
            return string.Empty;
        }
        override public string GenerateOutputReportChannel(EventArgs parameters)
        {
            return string.Empty;
        }
        override public string GenerateOutputReportSensor(EventArgs parameters)
        {
            return string.Empty;
        }
        override public string GenerateOutputReportTransducer(EventArgs parameters)
        {
            return string.Empty;
        }
        override public string GenerateOutputReportInstallation()
        {
            return string.Empty;
        }
        override public string GenerateOutputReportUpdate(string group)
        {
            return string.Empty;
        }

    }   // end class
}
