/*
 * Names an icon set and holds the icon strings for its normal and disabled states.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class IconSet : IIconSet
    {
        /// <summary>
        /// The empty initializer is always overwritten by the only constructor, so Name is whatever
        /// was passed, null included.
        /// </summary>
        private string _name = "";

        public IconSet(string name, string normalIcon, string disabledIcon)
        {
            _name = name;
            NormalIcon = normalIcon;
            DisabledIcon = disabledIcon;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DisabledIcon { get; set; }
        public string NormalIcon { get; set; }
    }
}
