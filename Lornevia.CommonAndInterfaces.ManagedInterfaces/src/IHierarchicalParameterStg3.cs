namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    ///<remarks>An IHierarchicalParameterStg3 is more comprehensive than a IHierarchicalParameterStg2 which again Is more comprehensive than a IHierarchicalParameterStg</remarks>
    public interface IHierarchicalParameterStg3 : IHierarchicalParameterStg2
    {
        /// <summary>
        /// Array overloads mirror the scalar read and write overloads of the base interface.
        /// </summary>
        double[] GetValue(string theName, double[] defValue);
        float[] GetValue(string theName, float[] defValue);
        int[] GetValue(string theName, int[] defValue);
        bool[] GetValue(string theName, bool[] defValue);

        bool SetValue(string theName, double[] value);
        bool SetValue(string theName, float[] value);
        bool SetValue(string theName, int[] value);
        bool SetValue(string theName, bool[] value);

        /// <summary> Delete named sub storage from current storage, recursively removing possibly other subStorages and maker entries
        /// </summary>
        /// <param name="storageName"/>
        /// <returns>false if not found</returns>
        bool DeleteSubStorage(string storageName);
    }
}
