namespace Lornevia.CommonTextsManaged
{
    /// <summary>
    /// Symbols of the native text table that SomeTextArea reads. No text is held here: the pointers
    /// stay null, so the getters return null.
    /// </summary>
    public static unsafe class Module1
    {
        public static sbyte* ixv;
        public static sbyte* ixw;
        public static sbyte* ixx;
        public static sbyte* ixy;
    }
}
