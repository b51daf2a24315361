/*
 * Shows a 12-pixel ellipse whose fill and tool tip follow IsOn. Every set, even one that repeats
 * the current value, repaints the lamp and resets its tool tip.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// One lamp of a lamp group: lit when on, dark when off, with the translated on or off text as
    /// its tool tip.
    /// </summary>
    public class TruLampState : UserControl, ITruLampState
    {
        private readonly LampToolTip _lampToolTip;
        private readonly ILanguageManager _languageManager;
        private readonly Ellipse _lamp = new Ellipse { Width = 12, Height = 12, Margin = new System.Windows.Thickness(2) };
        private bool _isOn;

        public TruLampState(LampToolTip lampToolTip, ILanguageManager languageManager)
        {
            _lampToolTip = lampToolTip;
            _languageManager = languageManager;
            Content = _lamp;
            // Setting IsOn here gives a new lamp its off colour and off tool tip straight away.
            IsOn = false;
        }

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value;
                _lamp.Fill = value ? Brushes.LimeGreen : Brushes.DimGray;
                if (_lampToolTip != null)
                {
                    string text = value ? _lampToolTip.OnText : _lampToolTip.OffText;
                    // OnText and OffText are keys passed to the language manager; with no manager
                    // the key itself is shown. With no LampToolTip the tool tip is never set.
                    ToolTip = _languageManager != null ? _languageManager.GetString(text) : text;
                }
            }
        }
    }
}
