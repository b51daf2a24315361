namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The data type of a sample array of a sonar data package.
    /// </summary>
    public enum SonarArrayDataType
    {
        Integer32,
        Byte,
        Integer16
    }
}
