/*
 * Holds, as string constants, the element and attribute names for a skins node tree. A Skins node
 * carries background colour attributes, LevelZero to LevelTwo nodes name three levels, and
 * TextSkin, Skin and Icon nodes describe text colours, bitmap skins and icons.
 */
using System.Drawing;

namespace Lornevia.WpfResourcesLib
{
    #region SkinsConfig
    /// <summary>
    /// Root node; its attributes give a base background colour and separate ones for levels one and
    /// two.
    /// </summary>
    public class NodeSkins
    {
        public const string NodeName = "Skins";
        // Attributes
        public const string BackgroundColourAttribute = "backgroundColour";
        public const string L1BackgroundColourAttribute = "l1BackgroundColour";
        public const string L2BackgroundColourAttribute = "l2BackgroundColour";
    }

    /// <summary>
    /// Level nodes are told apart only by their element names and declare no attributes here.
    /// </summary>
    public class NodeLevelZero
    {
        public const string NodeName = "LevelZero";
    }

    public class NodeLevelOne
    {
        public const string NodeName = "LevelOne";
    }

    public class NodeLevelTwo
    {
        public const string NodeName = "LevelTwo";
    }

    /// <summary>
    /// Named set of text, value and title colours that a Skin node can refer to through its
    /// textSkin attribute.
    /// </summary>
    public class NodeTextSkin
    {
        public const string NodeName = "TextSkin";
        // Attributes
        public const string NameAttribute = "name";
        public const string TextColorAttribute = "textColor";
        public const string ValueColorAttribute = "valueColor";
        public const string TitleColorAttribute = "titleColor";
    }

    /// <summary>
    /// A bitmap-based skin with a margin, a state count, a transparent colour and a reference to a
    /// TextSkin by name.
    /// </summary>
    public class NodeSkin
    {
        public const string NodeName = "Skin";
        // Attributes
        public const string NameAttribute = "name";
        public const string TextSkinAttribute = "textSkin";
        public const string MarginAttribute = "margin";
        public const string StatesAttribute = "states";
        public const string BitmapAttribute = "bitmap";
        public const string TransparentColorAttribute = "transparentColor";
    }

    /// <summary>
    /// Same bitmap, states and transparency attributes as Skin, but without text skin or margin.
    /// </summary>
    public class NodeIcon
    {
        public const string NodeName = "Icon";
        // Attributes
        public const string NameAttribute = "name";
        public const string StatesAttribute = "states";
        public const string BitmapAttribute = "bitmap";
        public const string TransparentColorAttribute = "transparentColor";
    }
    #endregion
}
