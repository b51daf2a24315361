namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// The core's sensor data manager: subscribers (ISensorNotify/ISensorNotify2 objects) receive
    /// the values of a telegram path, such as "CmsInput.15.CTDProfile".
    /// </summary>
    public interface ISensorDataManagerSubscriber
    {
        /// <summary>
        /// Subscribes to a telegram path; returns 0 on success and sets the subscription id,
        /// which the data callbacks carry as their data id.
        /// </summary>
        int Subscribe(string bstrPath, object pIUnkSubscriber, ref int subscriptionId);

        /// <summary>
        /// Ends a subscription made by Subscribe.
        /// </summary>
        int UnSubscribe(string bstrPath, object pIUnkSubscriber, int subscriptionId);
    }
}
