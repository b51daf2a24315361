namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's parameter server: parameters of every component, addressed by their full path
    /// ("Component/Parameter"). Subscribers implement IParameterSubscriber2 and are told apart by
    /// the cookie the server gives out.
    /// </summary>
    public interface IParameterServerDN
    {
        void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result);
        void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result);

        /// <summary>
        /// Closes a subscription by cookie alone, without the callback.
        /// </summary>
        void CloseSubscriptionNC_r(string parameterName, int cookie, out int result);

        /// <summary>
        /// Reads the value once through the callback's NotifyValueChanged, under the returned cookie.
        /// </summary>
        void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result);
        void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result);

        /// <summary>
        /// Sets the value without a callback.
        /// </summary>
        void SetParameterNC_r(string parameterName, object parameterValue, ref int result);

        /// <summary>
        /// Sets the value stamped with the given time, without a callback.
        /// </summary>
        void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result);
        void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result);
    }
}
