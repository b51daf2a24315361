namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Interface of the options manager: licenced option states and product details </summary>
    public interface IOptionsManager
    {
        /// <summary> Register a provider that is told to verify its option state when options change </summary>
        /// <param name="providerID"> Provider to register </param>
        void RegisterOptionProvider(IOptionProvider providerID);

        /// <summary> True on a demo installation </summary>
        bool DemoInstallation { get; }

        /// <summary> Remove a provider registered with RegisterOptionProvider </summary>
        /// <param name="providerID"> Provider to remove </param>
        void UnRegisterOptionProvider(IOptionProvider providerID);

        /// <summary> Get the state of an option </summary>
        /// <param name="optionId"> Option name </param>
        /// <returns> True if the option is enabled </returns>
        bool RequestOptionState(string optionId);

        /// <summary> Enable or disable an option </summary>
        void EnableOption(string optionID, bool enable);

        /// <summary> Product name </summary>
        string ProductName { get; }

        /// <summary> Product group id </summary>
        string ProductGroupId { get; }

        /// <summary> Market segment </summary>
        string MarketSegment { get; }

        /// <summary> Enable or disable an option, optionally notifying the registered providers </summary>
        void EnableOptionEx(string optionId, bool enable, bool notifyProviders);

        /// <summary> Add a licence string </summary>
        /// <returns> True if the licence was added </returns>
        bool AddLicenseString(string licenseString);

        /// <summary> Delete a licence string </summary>
        /// <returns> True if the licence was deleted </returns>
        bool DeleteLicenseString(string licenseString);
    }
}
