/*
 * Holds the element names, attribute names and fixed attribute values that make up the menu XML
 * vocabulary, grouped into one class per node type. Matching against XML is case-sensitive, so
 * each string must equal the document text exactly. The members are const, so C# compiles their
 * values into each referencing assembly, and changing one requires recompiling those assemblies.
 */
namespace Lornevia.MenuManagement {
    public class MenuXmlKey {
        /// <summary>
        /// BasicMenuXML.LoadMenu uses this value as an XPath. It selects the top-level element
        /// named "SOS", which must exist before includes can be expanded.
        /// </summary>
        public const string LorneviaOperatingSystem = "SOS";
        /// <summary>
        /// The remaining keys share their text with node names elsewhere in this file. For example,
        /// RightButton equals NodeRightButton.NodeName, and InfoArea equals
        /// MenuXmlText.MenuTypeInfoArea.
        /// </summary>
        public const string LevelOne = "LevelOne";
        public const string LeftButton = "LeftButton";
        public const string RightButton = "RightButton";
        public const string InfoArea = "InfoArea";
    }

    // NodeIncludeXml
    public class NodeIncludeXML {
        /// <summary>
        /// AddIncludes compares each child's Name with this value to spot includes.
        /// </summary>
        public const string NodeName = "IncludeXML";
        /// <summary>
        /// ShallInclude reads this attribute; the value MenuXmlText.Debug excludes the include.
        /// </summary>
        public const string RunAttribute = "run";
        /// <summary>
        /// Its value must be the simple assembly name under which BasicMenuXML registered the
        /// assembly holding the include resource.
        /// </summary>
        public const string AssemblyAttribute = "assembly";
    }

    // NodeLevelTwo
    public class NodeLevelTwo {
        public const string NodeName = "LevelTwo";
        public const string TabHeightAttribute = "height";
    }

    // NodeMenuControl
    public class NodeMenuControl {
        public const string NodeName = "MenuControl";
        public const string WidthAttribute = "width";
        public const string TopMarginAttribute = "topMargin";
    }

    // NodeMenuItem
    public class NodeMenuItem {
        public const string NodeName = "MenuItem";
        public const string TypeAttribute = "type";
        public const string HeightAttribute = "height";
        public const string DebugLevelAttribute = "debugLevel";
        public const string UseNameAttribute = "useName";
    }

    // NodeActiveSource
    public class NodeActiveSource {
        public const string NodeName = "ActiveSource";
        public const string SourceListAttribute = "sourceList";
        public const string ParameterAttribute = "parameter";
        public const string RootPathAttribute = "rootPath";
    }

    // NodeButton
    public class NodeButton {
        public const string NodeName = "Button";
        public const string NameAttribute = "name";
        public const string LongNameAttribute = "longName";
        public const string NamespaceAttribute = "namespace";
        public const string LanguageKeyAttribute = "languageKey";
        public const string IconAttribute = "icon";
        public const string Icon2Attribute = "icon2";
        /// <summary>
        /// Written all in lower case, unlike the camel-case names around it, so documents must
        /// spell it "icon2select".
        /// </summary>
        public const string Icon2SelectAttribute = "icon2select";
        public const string IconMarginFactorAttribute = "iconMarginFactor";
        public const string Icon2MarginFactorAttribute = "icon2MarginFactor";
        public const string UnitAttribute = "unit";
        public const string TextPositionAttribute = "textPosition";
        public const string ScrollAttribute = "scroll";
        public const string DialogAttribute = "dialog";
    }

    // NodeRightButton
    public class NodeRightButton {
        public const string NodeName = "RightButton";
        public const string IconAttribute = "icon";
    }

    // NodeModeButton
    public class NodeModeButton {
        public const string NodeName = "ModeButton";
        public const string PositionAttribute = "position";
        public const string TextAttribute = "text";
    }

    // NodeRadioButtons
    public class NodeRadioButtons {
        /// <summary>
        /// This is a different element from NodeRadioButton ("RadioButton"), which differs only by
        /// the plural.
        /// </summary>
        public const string NodeName = "RadioButtons";
        public const string OffStateAttribute = "offState";
    }

    // NodeRadioButton
    public class NodeRadioButton {
        public const string NodeName = "RadioButton";
        public const string NameAttribute = "name";
        public const string NamespaceAttribute = "namespace";
        public const string IconAttribute = "icon";
        public const string WidthAttribute = "width";
        public const string StateAttribute = "state";
    }

    // NodeContext
    public class NodeContext {
        public const string NodeName = "Context";
        public const string EditAttribute = "edit";
        public const string ApplyToAllButtonAttribute = "applyToAll";
        public const string HasApplyToAllButtonAttribute = "hasApplyToAll";
        public const string CloseOnClickAttribute = "closeOnClick";
    }

    // NodeTab
    public class NodeTab {
        public const string NodeName = "Tab";
        public const string NameAttribute = "name";
        public const string SubstituteNameAttribute = "substituteName";
        public const string FlapIconNameAttribute = "flapIconName";
        public const string HelpAttribute = "help";
        public const string UseNameAttribute = "useName";
    }

    // NodeValue
    public class NodeValue {
        /// <summary>
        /// TopValueItem builds its synthesised element with this name. It reads name and namespace
        /// from existing nodes and writes name, prefix, maxLength and unit.
        /// </summary>
        public const string NodeName = "Value";
        public const string NameAttribute = "name";
        public const string NamespaceAttribute = "namespace";
        public const string UnitAttribute = "unit";
        public const string PrefixAttribute = "prefix";
        public const string MaxLengthAttribute = "maxLength";
    }

    // NodeInfoValue
    public class NodeInfoValue {
        public const string NodeName = "InfoValue";
        public const string NameAttribute = "name";
        public const string NamespaceAttribute = "namespace";
        public const string UnitAttribute = "unit";
        public const string UnderlineAttribute = "underline";
        public const string UseTitleAttribute = "useTitle";
    }

    // NodeParameter
    public class NodeParameter {
        public const string NodeName = "Parameter";
        /// <summary>
        /// Besides NodeName, two further element names for parameter variants.
        /// </summary>
        public const string ListParameter = "ParameterList";
        public const string LeftRightParameter = "ParameterLeftRight";
        public const string NameAttribute = "name";
        /// <summary>
        /// TopValueItem writes one of MenuXmlText.Integer, Double or String here.
        /// </summary>
        public const string TypeAttribute = "type";
        /// <summary>
        /// Both EnableParameter and TopValueItem use this name. MenuXmlText.LocationAutomatic is
        /// the only value given remote handling in EnableParameter.
        /// </summary>
        public const string LocationAttribute = "location";
        public const string FormatAttribute = "format";
        public const string CursorAttribute = "cursor";
        public const string CommandAttribute = "command";
        public const string ListAttribute = "list";
        /// <summary>
        /// TopValueItem writes "Depth", "Latitude", "Longitude" or "Speed" here, and leaves the
        /// attribute out for no unit.
        /// </summary>
        public const string UnitTypeAttribute = "unitType";
        public const string StepAttribute = "step";
        public const string PressedValueAttribute = "pressedValue";
        public const string FalseTrueTextAttribute = "falseTrueText";
        public const string MultiplyFactorAttribute = "multiplyFactor";
        public const string ChangeSignAttribute = "changeSign";
        /// <summary>
        /// Unlike its neighbours, this name has no "Attribute" suffix, but it still holds an
        /// attribute name.
        /// </summary>
        public const string HasPlusMinusStates = "hasPlusMinusStates";
        public const string WrapAttribute = "wrap";
    }

    // NodeAccelerate
    public class NodeAccelerate {
        public const string NodeName = "Accelerate";
        public const string TypeAttribute = "type";
        public const string StepFactorAttribute = "stepFactor";
    }

    // NodeEnableParameter
    public class NodeEnableParameter {
        public const string NodeName = "EnableParameter";
        public const string NameAttribute = "name";
        /// <summary>
        /// Holds the same text as NodeParameter.LocationAttribute; EnableParameter reads the
        /// location through that other constant.
        /// </summary>
        public const string LocationAttribute = "location";
        /// <summary>
        /// EnableParameter splits this attribute's value on ';' into the values that disable it.
        /// </summary>
        public const string DisabledAttribute = "disabled";
    }

    // NodeDialog
    public class NodeDialog {
        /// <summary>
        /// Unlike the other members of this class, these two names follow no NodeName or attribute
        /// naming pattern.
        /// </summary>
        public const string LaunchInfo = "launchInfo";
        public const string Modeless = "modeless";
        public const string NodeName = "Dialog";
        public const string PathAttribute = "path";
        public const string TypeAttribute = "type";

    }

    // NodeLogo
    public class NodeLogo {
        public const string NodeName = "Logo";
        public const string IconAttribute = "icon";
    }

    // NodePanelSetup
    public class NodePanelSetup {
        public const string NodeName = "PanelSetup";
        public const string LogoWidthAttribute = "logoWidth";
        public const string ThreePartiteAttribute = "threePartite";
        public const string HeightAttribute = "height";
        public const string ButtonMarginsAttribute = "buttonMargins";
        public const string ButtonSpaceAttribute = "buttonSpace";
        public const string ButtonHeightAttribute = "buttonHeight";
        public const string MinPanelHeightAttribute = "minPanelHeight";
        public const string SpaceAttribute = "space";
        public const string FontAttribute = "font";
        public const string ContextFontAttribute = "contextFont";
    }

    // NodeTopLine
    public class NodeTopLine {
        public const string NodeName = "TopLine";
        public const string HelpAttribute = "help";
        public const string ProductNameAttribute = "productName";
    }

    // NodeBottomLine
    public class NodeBottomLine {
        public const string NodeName = "BottomLine";
    }

    /// <summary>
    /// Fixed attribute values, as opposed to the names above.
    /// </summary>
    public class MenuXmlText {
        /// <summary>
        /// Type names written into a Parameter's type attribute by TopValueItem.
        /// </summary>
        public const string Integer = "int";
        public const string Bool = "bool";
        public const string Long = "long";
        public const string Double = "double";
        public const string String = "string";

        public const string MenuTypeSpace = "Space";
        public const string MenuTypeSingle = "Single";
        public const string MenuTypeThreePartite = "ThreePartite";
        public const string MenuTypeMode = "Mode";
        /// <summary>
        /// Some menu types share their text with element names, as Dialog and RadioButton match
        /// NodeDialog and NodeRadioButton.
        /// </summary>
        public const string MenuTypeDialog = "Dialog";
        public const string MenuTypeCommand = "Command";
        public const string MenuTypeRadioButton = "RadioButton";
        public const string MenuTypeInfoArea = "InfoArea";
        public const string MenuTypeBool = "Bool";

        public const string LocationLocal = "Local";
        /// <summary>
        /// The location value that makes EnableParameter remote. TopValueItem writes it for every
        /// synthesised parameter.
        /// </summary>
        public const string LocationAutomatic = "Auto";

        public const string CursorWait = "Wait";

        public const string FreeRun = "FreeRun";

        /// <summary>
        /// Compared exactly with an include's run attribute.
        /// </summary>
        public const string Debug = "debug";
    }
}
