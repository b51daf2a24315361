// Stand-in for the native sonar core's global display control (a host): its palette manager, as far as the
// operator code reads it: the selected palette (parameter PaletteManager/SelectedPalette, which the skin
// manager follows) and the background colour of that palette (sonargram colour 0 of the "Palette" unit).
// The palettes and their background colours (hex Win32 COLORREF, red in the low byte) come from the configuration node:
//   <GlobalDisplayCtrl SelectedPalette="Day Black"><Palette Name="Day Black" Background="000000"/></GlobalDisplayCtrl>
// The core's engineering units, colour tables and palette observers are not held.
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The selected palette and its background colour; the unit "Palette" is this object.
    /// </summary>
    public class GlobalDisplayCtrl : ParameterProviderComponent, IGlobalDisplayCtrl, IPaletteManager
    {
        private readonly StringParameter selectedPalette = new StringParameter();
        private readonly Dictionary<string, int> backgrounds = new Dictionary<string, int>();

        public GlobalDisplayCtrl()
        {
            Add(selectedPalette.Initialize("PaletteManager/SelectedPalette", "The selected palette", string.Empty));
        }

        protected override bool OnLoadConfiguration()
        {
            foreach (XmlNode palette in ((IHierarchicalParameterStg3)ConfigStg).CurrentNode.SelectNodes("Palette"))
            {
                backgrounds[XmlUtilities.GetXmlAttribute(palette, "Name")] = int.Parse(XmlUtilities.GetXmlAttribute(palette, "Background"), NumberStyles.HexNumber);
            }
            selectedPalette.Value = ConfigStg.GetValue("SelectedPalette", string.Empty);
            return true;
        }

        public void GetUnitPtr(string name, out object unit)
        {
            unit = name == "Palette" ? this : null;
        }

        /// <summary>
        /// Colour 0 is the selected palette's background; a palette not configured, and any other entry, is black (0).
        /// </summary>
        public void GetRgbValues(int index, out int colorRef)
        {
            if (index != 0 || !backgrounds.TryGetValue(selectedPalette.Value ?? string.Empty, out colorRef))
            {
                colorRef = 0;
            }
        }

        public void Attach(IPaletteObserver observer)
        {
        }

        public void Detach(IPaletteObserver observer)
        {
        }

        public void GetColorTable(ref int[] colorTable)
        {
        }
    }
}
