/*
 * Describes a lamp group by its group value, its lamp count and a list of tooltips. Each tooltip
 * holds the text for the off state and the text for the on state.
 */
using System.Collections.Generic;
using OnOff = Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class LampGroupDefinition : ILampGroupDefinition
    {
        /// <summary>
        /// The tooltip list is stored by reference, not copied. Nothing checks that its length
        /// matches numberOfLamps.
        /// </summary>
        public LampGroupDefinition(OnOff.LampGroup lampGroup, int numberOfLamps, List<LampToolTip> lampToolTips)
        {
            GroupName = lampGroup;
            NumberOfLamps = numberOfLamps;
            LampToolTips = lampToolTips;
        }

        /// <summary>
        /// GroupName and NumberOfLamps can be reassigned only inside this assembly, while
        /// LampToolTips has a public setter.
        /// </summary>
        public OnOff.LampGroup GroupName { get; internal set; }
        public int NumberOfLamps { get; internal set; }
        public List<LampToolTip> LampToolTips { get;  set; }
    }

    public class LampToolTip
    {
        public string OffText { get; set;}
        public string OnText { get; set;}

        public LampToolTip(string offText, string onText)
        {
            OffText = offText;
            OnText = onText;
        }
    }
}
