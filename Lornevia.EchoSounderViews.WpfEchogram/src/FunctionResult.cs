namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Result codes of the echogram's parameter calls, as the parameter provider gives them:
    /// 0 is success, a parameter not found is -1, a value of the wrong type -2; a parameter that
    /// may not be written in this echogram type is -4.
    /// </summary>
    public enum FunctionResult
    {
        Ok = 0,
        ErrorParameterNotFound = -1,
        ErrorParameterTypeMismatch = -2,
        ErrorNotWritable = -4
    }
}
