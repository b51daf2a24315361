namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary> XTF file format identifier (FileFormat of the file header). </summary>
    public enum EnumFileFormat
    {
        RETFORMAT_XTFV123 = 123
    }

    /// <summary> XTF system type (SystemType of the file header). </summary>
    public enum EnumSystemType
    {
        ST_SYS100 = 1
    }

    /// <summary> Kind of sonar recorded (SonarType of the file header). </summary>
    public enum EnumSonarType
    {
        ST_SIDESCAN = 0
    }

    /// <summary> Units of the navigation coordinates (NavUnits of the file header). </summary>
    public enum EnumNavigationUnits
    {
        NU_METERS = 0,
        NU_LATLONG = 3
    }

    /// <summary> Channel type of a CHANINFO block. </summary>
    public enum EnumChanneltype
    {
        CT_SUBBOTTOM = 0,
        CT_PORTSIDE = 1,
        CT_STARBOARDSIDE = 2,
        CT_SINGLEBEAM = 3
    }

    /// <summary> How the imagery of a channel is stored (CorrectionFlags of a CHANINFO block). </summary>
    public enum EnumSensorCorrectionFlags
    {
        SCF_CORRECT_RPH = 1
    }

    /// <summary> Polarity of a channel's samples (UniPolar of a CHANINFO block). </summary>
    public enum EnumChannelsPolarityFlags
    {
        ST_BIPOLAR = 0,
        ST_UNIPOLAR = 1
    }

    /// <summary> Bytes per sample of a channel (BytesPerSample of a CHANINFO block). </summary>
    public enum EnumBytesPerSampleFlags
    {
        ST_1BYTE = 1,
        ST_2BYTES = 2,
        ST_4BYTES = 4
    }

    /// <summary> Sample format of a channel (SampleFormat of a CHANINFO block). </summary>
    public enum EnumSampleFormatFlags
    {
        ST_SAMPLEFORMAT_NATIVE = 0
    }

    /// <summary> Type of an XTF record header (HeaderType of a ping header). </summary>
    public enum EnumSonarHeaderType
    {
        ST_REGULAR_HEADER = 0
    }

    /// <summary> Processing applied to a channel's samples (ProcessingFlags of a channel header). </summary>
    public enum EnumProcessingFlags
    {
        PF_SLANTRANGE = 0
    }
}
