using System.Collections.Generic;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Navigable storage; NavigateDown and NavigateUp move a cursor, so calls made in between act
    /// on the current level.
    /// </summary>
    public interface IHierarchicalParameterStg : IHierarchicalParameterStgForCom
    {
        // === higher level methods ===
        bool NavigateDown(string subStg);
        void NavigateUp();
        /// <summary>
        /// Makes a separate storage rooted at the sub storage, leaving this one's position
        /// unchanged.
        /// </summary>
        IHierarchicalParameterStg Clone(string subStg);
        IEnumerable<string> GetSubStgs();
        IEnumerable<string> GetValues();

        // === values (reading) ===
        double GetValue(string theName, double defValue);
        float GetValue(string theName, float defValue);
        string GetValue(string theName, string defValue);
        int GetValue(string theName, int defValue);
        bool GetValue(string theName, bool defValue);

        // === values (writing) ===
        // NOTE: in order to avoid boxing SetValue(object value) is not be part of the interface
        //       use the 5 different type-safe method overloads below instead
        bool SetValue(string theName, string value);
        bool SetValue(string theName, double value);
        bool SetValue(string theName, float value);
        bool SetValue(string theName, int value);
        bool SetValue(string theName, bool value);

        /// <summary>
        /// String indexer over the values at the current storage level.
        /// </summary>
        string this[string valueName] { get; set; }


        // === auxiliary methods===
        bool ContainsValue(string theName);

        // === extended properties (not COM-compliant) ===
        object RawSTG { get; }
        string StoragePath { get; }
        XmlNode CurrentNode { get; }
    }
}
