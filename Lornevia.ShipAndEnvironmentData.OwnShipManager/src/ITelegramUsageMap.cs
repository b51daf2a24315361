namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System.Collections.Generic;

    using CommonAndInterfaces.TopsideApiDataTypes;

    using Telegrams;

    /// <summary>
    /// Holds telegrams and returns their values and value groups by path strings; the second
    /// interface adds removing a telegram and building groups for a telegram name.
    /// </summary>
    public interface ITelegramUsageMap
    {
        void AddTelegram(ITelegram telegram);
        List<ITelegramValue> GetValues(string valuePaths);
        List<IValueGroup> GetGroups(string groupPaths);
        List<ITelegram> GetTelegrams();
    }

    public interface ITelegramUsageMap2 : ITelegramUsageMap
    {
        void RemoveTelegram(ITelegram telegram);
        List<IValueGroup> MakeGroups(string groups, string telegramName);
    }
}
