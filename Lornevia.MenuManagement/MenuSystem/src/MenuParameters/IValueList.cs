using System.Collections.Generic;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The value list attribute of a parameter with the selected position.
    /// </summary>
    public interface IValueList
    {
        List<string> Values { get; }
        int? SelectedIndex { get; set; }
        void SetValues(string values, ref bool isUpdated);
        void SetIndex(int? index);
        void Increment();
        void Decrement();
    }
}
