namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The status message viewer control of the native core: colours, columns, buttons and the
    /// logger whose messages it lists.
    /// </summary>
    public interface IStatusMessageViewer
    {
        int MessageTypes { get; set; }
        string MessageFilter { get; set; }
        int NormalTextColor { get; set; }
        int AcknowledgedTextColor { get; set; }
        int ShowDetailedCurrentMessageInfo { get; set; }
        int ShowDeleteButton { get; set; }
        int ShowAcknowledgeButton { get; set; }
        void SetDeleteButtonText(string bstrText);
        void SetAcknowledgeButtonText(string bstrText);
        void SetColumnHeaderText(int lCol, string bstrText);
        void SetButtonInfo(int lButtonHeight, int lButtonWidth, int lButtonSpace, int buttonFont);
        void SetColumns(int lColumns);
        void SetMessageLogger(object pIUnkLogger);
    }
}
