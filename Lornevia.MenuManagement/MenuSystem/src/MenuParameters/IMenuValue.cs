using System.Xml;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu value held by a parameter, plug-in or command target.
    /// </summary>
    public interface IMenuValue<T> : IMenuValueEvent<T>
    {
        event MenuValueEventHandler<T> OnMenuValueChanged;
        T Step { get; set; }
        bool SetValue(T newValue);
        void SetAttribute(string name, object value);
        void Load(XmlNode parameterNode);
    }
}
