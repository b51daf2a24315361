namespace Lornevia.FormsAndControls.CommonWpfForms.Units
{
    /// <summary>
    /// The units page: one choice of unit per quantity (UnitsViewModel).
    /// </summary>
    public partial class UnitsView
    {
        public UnitsView()
        {
            InitializeComponent();
        }
    }
}
