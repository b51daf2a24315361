namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Progress display settings of the program.
    /// </summary>
    public static class Progress
    {
        /// <summary> The program runs as a WPF application (MainFrame sets it) </summary>
        public static bool IsWpf { get; set; }
    }
}
