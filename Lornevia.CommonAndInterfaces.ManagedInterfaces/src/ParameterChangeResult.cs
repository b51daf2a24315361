namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Results a ParameterChanging handler gives back in ParameterChangingEventArgs.Result (0 lets
    /// the change go on).
    /// </summary>
    public static class ParameterChangeResult
    {
        /// <summary> The change is refused. </summary>
        public const int Rejected = -1;
    }
}
