/*
 * Holds per-state text and value colors parsed from the textColor and valueColor attributes of a
 * skin XML node, and returns them by state index, with white as the fallback.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Drawing;
using System.Xml;

namespace Lornevia.ScreenManagement
{
    public class TextSkin : ITextSkin
    {
        /// <summary>
        /// Indexed by state number; each array is null until Load runs, and stays null when its
        /// attribute is absent.
        /// </summary>
        private Color[] textColor;
        private Color[] valueColor;
        /// <summary>
        /// Not assigned anywhere else, so TitleColor returns black for every state.
        /// </summary>
        private Color titleColor = Color.Black;

        public TextSkin()
        {
        }

        /// <summary>
        /// Replaces both arrays from the node's attributes; a missing attribute leaves its array
        /// null, so the matching getter falls back to white.
        /// </summary>
        public void Load(XmlNode skinNode)
        {
            textColor = GetTextColor(skinNode.Attributes["textColor"]);
            valueColor = GetTextColor(skinNode.Attributes["valueColor"]);
        }

        /// <summary>
        /// Splits the attribute on ':' into states and each state on ',' into red, green and blue.
        /// Example: "255,255,255:200,200,200" gives white for state 0 and light gray for state 1.
        /// An empty or non-numeric component throws FormatException. Fewer than three components
        /// throws IndexOutOfRangeException, and a value outside 0-255 throws ArgumentException from
        /// Color.FromArgb.
        /// </summary>
        private Color[] GetTextColor(XmlAttribute colorAttribute)
        {
            Color[] result = null;

            if (colorAttribute != null)
            {
                // Example: 
                // <TextSkin name="WhiteText" textColor="255,255,255:200,200,200"/>
                //
                // The first color in the string is state 0, second color is state 1, etc.
                //
                // A color is "rrr,ggg,bbb" where each value is in the range [0:255].

                string[] strColors = colorAttribute.InnerText.Split(new char[] { ':' });

                if (strColors.Length > 0)
                {
                    result = new Color[strColors.Length];
                }

                for (int i = 0; i < strColors.Length; i++)
                {
                    string[] rgb = strColors[i].Split(new char[] { ',' });
                    result[i] = Color.FromArgb(Convert.ToInt32(rgb[0]),
                                               Convert.ToInt32(rgb[1]),
                                               Convert.ToInt32(rgb[2]));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns white for any state outside the parsed range, for example state 2 when only two
        /// colors were given; ValueColor behaves the same way.
        /// </summary>
        public Color TextColor(int state)
        {
            if (textColor != null && state >= 0 && state < textColor.Length)
            {
                return textColor[state];
            }

            return Color.White;
        }

        public Color ValueColor(int state)
        {
            if (valueColor != null && state >= 0 && state < valueColor.Length)
            {
                return valueColor[state];
            }

            return Color.White;
        }


        public Color TitleColor(int state)
        {
            return titleColor;
        }

    }

}
