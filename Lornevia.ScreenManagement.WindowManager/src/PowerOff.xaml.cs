namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// The power-off dialog that MainFrame launches when the application closes: shut the system
    /// down or only close the program.
    /// </summary>
    public partial class PowerOff
    {
        public PowerOff()
        {
            InitializeComponent();
        }
    }
}
