using System.Windows;
using System.Windows.Controls;

namespace Lornevia.MenuManagement
{
  /// <summary>
  /// Interaction logic for ApplyToAll.xaml
  /// </summary>
  public partial class ApplyToAll : UserControl
  {
    /// <summary>
    /// Only loads the XAML. The check box carries no logic here.
    /// </summary>
    public ApplyToAll()
    {
      InitializeComponent();
    }
  }
}
