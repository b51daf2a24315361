using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu value in its shown form, changed by the menu's buttons.
    /// </summary>
    public interface IMenuDisplayValue : IMenuDisplayValueEvent
    {
        event MenuDisplayValueEventHandler OnMenuDisplayValueChanged;
        bool SetValueByString(string newValue);
        bool Increment();
        bool Decrement();
        void DoCommand();
        void SetIndex(int index);
        void SetApplyToAll(bool applyToAll);
        void RefreshValue();
        void Load(XmlNode buttonNode, string parameterName = null);
        void Advice(IParameterValidationUser parameterValidationUser);
    }
}
