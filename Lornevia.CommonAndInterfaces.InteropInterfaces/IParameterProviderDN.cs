namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Named parameters of one component: read, write, attributes, subscriptions and enumeration.
    /// Each call reports its status through result (0 is success).
    /// </summary>
    public interface IParameterProviderDN
    {
        void GetParameter_r(string parameterName, out object parameterValue, out int result);
        void SetParameter_r(string parameterName, object parameterValue, out int result);
        void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result);
        void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result);
        void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result);
        void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result);
        void SerializeParameterInfo_r(string parameterName, object storage, out int result);
        void FindParameter_r(string parameterName, out object parameter, out int result);
        void GetParameterCount_r(out int count, out int result);
        void EnumParameters_r(out object enumerator, out int result);
        void GetFirstParameter_r(out string parameterName, out int result);
        void GetNextParameter_r(out string parameterName, out int result);

        /// <summary>
        /// Subscribes with a cookie the caller chooses.
        /// </summary>
        void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result);

        /// <summary>
        /// Subscribes and returns the cookie given out together with the current value.
        /// </summary>
        void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result);
        void CloseSubscriptionEx_r(string parameterName, int cookie, out int result);
        void GetErrorInformation(out string info);
    }
}
