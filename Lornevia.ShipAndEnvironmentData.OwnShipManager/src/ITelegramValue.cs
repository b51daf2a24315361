/*
 * Defines a value carried by a telegram, with priority, owning telegram name, instrument position
 * and a named conversion; the typed form adds the value and a DataReceived call taking a value and
 * time.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public delegate void OnTelegramValueChangedEventHandler(ITelegramValue telegramValue);

    public interface ITelegramValue : IValue
    {
        event OnTelegramValueChangedEventHandler OnTelegramValueChanged;

        int Priority { get; set; }

        string TelegramName { get; set; }

        void Convertion(string convertionName);
        string InstrumentPosition { get; set; }
    }

    public interface ITelegramValue<T> : ITelegramValue
    {
        T Value { get; set; }

        void DataReceived(T value, ulong time);
    }
}
