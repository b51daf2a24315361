/*
 * Pairs a unit's raw name, used to select it, with its display text; ToString returns the display
 * text, so a list showing the object directly shows the translated name.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class UnitName
    {
        public string TranslatedName
        {
            get { return translatedName; }
            set { translatedName = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string name = "";
        private string translatedName = "";

        public UnitName(string name, string translatedName)
        {
            this.name = name;
            this.translatedName = translatedName;
        }

        public override string ToString()
        {
            return TranslatedName;
        }
    }
}
