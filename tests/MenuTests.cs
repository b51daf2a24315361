/*
 * Checks how the product menu is assembled from XML resources. MenuInit.Load builds the document
 * from MenuES80.dll in the bin folder. The tests read it back with XPath to see where IncludeXML
 * elements were replaced by the parts they name and where they stayed. PartialMenu registers only
 * chosen resource assemblies before loading, so an include that points to an unregistered assembly
 * can be observed. The last test builds TopValueItem objects in code and reads the Parameter
 * element each generates.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lornevia.MenuManagement;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The menu loading (032): MenuInit loads the product menu (018's Menu, MenuES80.dll) from the bin folder,
    /// and BasicMenuXML splices the IncludeXML parts of the menu resource assemblies into its Menu.xml.
    /// </summary>
    public class MenuTests
    {
        private static string BinPath
        {
            get { return Path.GetDirectoryName(typeof(MenuInit).Assembly.Location); }
        }

        /// <summary>A menu that registers only the assemblies it is given, as a product Menu does.</summary>
        private sealed class PartialMenu : BasicMenuXML
        {
            /// <summary>
            /// Assembly file names relative to the bin folder, registered in the given order.
            /// </summary>
            private readonly string[] _files;

            public PartialMenu(params string[] files)
            {
                _files = files;
            }

            public override void LoadMenu()
            {
                foreach (string file in _files)
                {
                    // Registered before the menu is loaded, so the includes that point at these
                    // assemblies can be resolved.
                    AddMenuAssembly(Assembly.LoadFrom(Path.Combine(BinPath, file)));
                }
                LoadMenu("MenuES80");
            }
        }

        [Fact]
        public void LoadSplicesTheIncludedPartsInPlace()
        {
            XmlDocument doc = MenuInit.Load(BinPath, "MenuES80.dll");

            // Spliced parts take the place of their IncludeXML elements, so element order shows
            // where each part landed.
            Assert.Equal(new[] { "MenuControl", "TopLine", "BottomLine" },
                doc.SelectSingleNode("SOS").ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray());
            Assert.Equal(new[] { "MenuItem", "LevelTwo" },
                doc.SelectSingleNode("SOS/MenuControl/LevelOne").ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray());
            Assert.Equal("WindowManager/ScreenBrightness",
                doc.SelectSingleNode("SOS/MenuControl/LevelOne/MenuItem/Button/Parameter/@name").Value);
            Assert.Equal(new[] { "Operation", "Display", "Setup" },
                doc.SelectNodes("SOS/MenuControl/LevelOne/LevelTwo/Tab/@name").Cast<XmlNode>().Select(n => n.Value).ToArray());
            Assert.Equal("TransceiverMgr/PingTime", doc.SelectSingleNode("SOS/TopLine/Value/Parameter/@name").Value);
            Assert.Equal("0.027", doc.SelectSingleNode("SOS/BottomLine/@height").Value);
        }

        [Fact]
        public void DebugIncludeIsLeftUnspliced()
        {
            XmlDocument doc = MenuInit.Load(BinPath, "MenuES80.dll");

            XmlNodeList includes = doc.SelectNodes("//IncludeXML");
            // Only the include marked run="debug" survives, and the Debug tab it would bring is
            // absent.
            Assert.Equal(1, includes.Count);
            Assert.Equal("debug", includes[0].Attributes["run"].Value);
            Assert.Null(doc.SelectSingleNode("//Tab[@name='Debug']"));
        }

        [Fact]
        public void IncludeFromAnUnregisteredAssemblyStaysAndTheOthersAreSpliced()
        {
            // MenuEK80 is not in this list, so its include cannot be resolved.
            var menu = new PartialMenu("MenuES80.dll", "MenuSMSBaseXML.dll", "MenuBaseXML.dll", "MenuESBaseXML.dll");
            menu.LoadMenu();

            // Two tabs came from registered assemblies, while the two unresolved includes stay
            // where they were.
            Assert.Equal(new[] { "Tab", "Tab", "IncludeXML", "IncludeXML" },
                menu.SelectSingleNode("SOS/MenuControl/LevelOne/LevelTwo").ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray());
            Assert.Equal("MenuEK80", menu.SelectSingleNode("//LevelTwo/IncludeXML[1]/@assembly").Value);
            // Parts outside LevelTwo are still spliced, so an unresolved include does not stop the
            // others.
            Assert.NotNull(menu.SelectSingleNode("SOS/TopLine"));
            Assert.NotNull(menu.SelectSingleNode("SOS/BottomLine"));
        }

        [Fact]
        public void CodeBuiltTopValueNamesTheParameterTypesTheButtonsParse()
        {
            // Depth is an integer with a depth unit; Layer is a dynamic string set with no unit.
            var depth = new TopValueItem("Depth", "Sounder/Depth", TopValueItem.ValueType.Integer, TopValueItem.UnitType.Depth, true);
            var text = new TopValueItem("Layer", "Sounder/Layer", TopValueItem.ValueType.AsciiStringDynamicSet, TopValueItem.UnitType.None, false);

            XmlNode parameter = depth.ItemNode.SelectSingleNode("Parameter");
            Assert.Equal("int", parameter.Attributes["type"].Value);
            Assert.Equal("Sounder/Depth", parameter.Attributes["name"].Value);
            Assert.Equal("Auto", parameter.Attributes["location"].Value);
            Assert.Equal("Depth", parameter.Attributes["unitType"].Value);
            // AsciiStringDynamicSet maps to the string parameter type.
            Assert.Equal("string", text.ItemNode.SelectSingleNode("Parameter/@type").Value);
            // UnitType.None writes no unitType attribute at all.
            Assert.Null(text.ItemNode.SelectSingleNode("Parameter/@unitType"));
        }
    }
}
