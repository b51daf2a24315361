// Stand-in for the native status message viewer ActiveX control (STATUSMSGVIEWERLib, CLSID
// 47b04340-1339-11d3-8204-009027195df1), a host that 008's AxStatusMessageViewer wraps. It keeps the
// settings it is given and the status message logger whose messages it would list; it draws nothing.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.StatusMsgViewerStandIn
{
    /// <summary>
    /// The viewer control's settings and logger, without a window.
    /// </summary>
    [ComVisible(true)]
    [Guid("47b04340-1339-11d3-8204-009027195df1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class StatusMessageViewer : IStatusMessageViewer
    {
        private readonly Dictionary<int, string> _columnHeaders = new Dictionary<int, string>();

        public int MessageTypes { get; set; }
        public string MessageFilter { get; set; }
        public int NormalTextColor { get; set; }
        public int AcknowledgedTextColor { get; set; }
        public int ShowDetailedCurrentMessageInfo { get; set; }
        public int ShowDeleteButton { get; set; }
        public int ShowAcknowledgeButton { get; set; }
        public string DeleteButtonText { get; private set; }
        public string AcknowledgeButtonText { get; private set; }
        public int Columns { get; private set; }
        public IStatusMessageLogger MessageLogger { get; private set; }

        public void SetDeleteButtonText(string bstrText)
        {
            DeleteButtonText = bstrText;
        }

        public void SetAcknowledgeButtonText(string bstrText)
        {
            AcknowledgeButtonText = bstrText;
        }

        public void SetColumnHeaderText(int lCol, string bstrText)
        {
            _columnHeaders[lCol] = bstrText;
        }

        /// <summary>
        /// The button sizes and font are drawing settings: nothing is drawn here.
        /// </summary>
        public void SetButtonInfo(int lButtonHeight, int lButtonWidth, int lButtonSpace, int buttonFont)
        {
        }

        public void SetColumns(int lColumns)
        {
            Columns = lColumns;
        }

        /// <summary>
        /// The logger is an IStatusMessageLogger (anything else is kept as none).
        /// </summary>
        public void SetMessageLogger(object pIUnkLogger)
        {
            MessageLogger = pIUnkLogger as IStatusMessageLogger;
        }
    }
}
