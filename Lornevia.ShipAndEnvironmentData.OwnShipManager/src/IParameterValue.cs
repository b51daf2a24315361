/*
 * Defines a parameter with a description, manual flag, priority and named attributes, and its
 * typed form holding current, manual, initial, minimum, maximum, default and uncorrected best
 * values. Telegram values reach it through the DataReceived overloads, and events report a changed
 * parameter and a changed manual flag.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility.Parameter.Provider;

    public delegate void OnParameterValueChangedEventHandler(IParameterValue telegramValue);

    /// <summary>
    /// Generic over the attribute type, so one delegate serves IsManualChanged with bool and other
    /// attributes with their own types.
    /// </summary>
    public delegate void OnParameterAttributeChanged<AttributeT>(AttributeT attributeValue);

    public interface IParameterValue : IValue
    {
        event OnParameterValueChangedEventHandler OnParameterValueChanged;

        string Description { get; set; }

        bool IsManual { get; set; }

        ParameterBase ParameterBase { get; }

        ParameterBase InitializeParameter();

        void AddAttribute(string name, object value);
        int Priority { get; set; }

        event OnParameterAttributeChanged<bool> IsManualChanged;
    }

    public interface IParameterValue<T> : IParameterValue
    {
        T ManualValue { get; set; }

        T Value { get; set; }

        T InitialValue { get; set; }

        T MinValue { get; set; }

        T MaxValue { get; set; }

        T DefaultValue { get; set; }

        /// <summary>
        /// Looks up the value for a given time; HistorySettings sets whether history is used and
        /// how many values it holds.
        /// </summary>
        T ValueByTime(ulong time);

        void DataReceived(T value, ulong time);

        void DataReceived(ITelegramValue<T> telegramValue);

        void HistorySettings(bool useHistory, int noOfHistoryValues);

        string TelegramType { get; set; }

        T UnCorrectedBestValue { get; set; }

        void DataReceived2(ITelegramValue<T> telegramValue);
    }
}
