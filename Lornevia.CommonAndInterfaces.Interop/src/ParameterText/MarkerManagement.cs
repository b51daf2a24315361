/*
 * Exposes the text for marker, target tracking and school parameters as static read-only string
 * properties. Each getter reads one Module1 field and copies its contents into a new managed
 * string at the moment of the call. Nothing is cached and the class keeps no state of its own, so
 * the properties can be read in any order and need no setup first.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    // MarkerMgr

    public class MarkerManagement 
    {
        /// <summary>
        /// The string is rebuilt from Module1.biy on every read, so two reads give equal text but
        /// not necessarily the same object. Compare results with == on string-typed values or with
        /// string.Equals, not with ReferenceEquals or an object-typed ==.
        /// </summary>
        unsafe public static string MarkerManagerString
        {
            get
            {
                // The returned copy no longer depends on Module1.biy. A later change to that field
                // shows up on the next read, not in strings already handed out.
                return new string(Module1.biy);
            }
        }
        unsafe public static string TargetTrackingString
        {
            get
            {
                return new string(Module1.bik);
            }
        }
        unsafe public static string TrackingActiveString
        {
            get
            {
                // There is no setter, so this text can't be changed through this class. Changing
                // Module1.bib changes what every caller gets on its next read.
                return new string(Module1.bib);
            }
        }
        unsafe public static string DeleteMarkerString
        {
            get
            {
                return new string(Module1.bif);
            }
        }
        unsafe public static string MarkerSelectionString
        {
            get
            {
                return new string(Module1.bih);
            }
        }
        unsafe public static string ListChangeString
        {
            get
            {
                return new string(Module1.bit);
            }
        }
        unsafe public static string DepthString
        {
            get
            {
                // This property reads Module1.aws rather than one of the bi- or bj-prefixed fields
                // its neighbours use. Renaming or moving fields in Module1 has to keep this
                // pairing intact.
                return new string(Module1.aws);
            }
        }
        unsafe public static string TargetDataString
        {
            get
            {
                return new string(Module1.bid);
            }
        }
        unsafe public static string TargetIDString
        {
            get
            {
                return new string(Module1.biq);
            }
        }
        unsafe public static string TargetNewString
        {
            get
            {
                return new string(Module1.bij);
            }
        }
        unsafe public static string TargetDeleteString
        {
            get
            {
                return new string(Module1.biw);
            }
        }
        unsafe public static string TargetListString
        {
            get
            {
                return new string(Module1.bic);
            }
        }
        unsafe public static string PriorityString
        {
            get
            {
                return new string(Module1.bjd);
            }
        }
        unsafe public static string TrackWindowString
        {
            get
            {
                return new string(Module1.bjc);
            }
        }
        unsafe public static string TrackWindowBearingString
        {
            get
            {
                return new string(Module1.bil);
            }
        }
        unsafe public static string TrackWindowTiltString
        {
            get
            {
                return new string(Module1.bix);
            }
        }
        unsafe public static string StartRangeString
        {
            get
            {
                // Start and end range come from two separate fields, bim and bip, so editing one
                // leaves the other's text unchanged.
                return new string(Module1.bim);
            }
        }
        unsafe public static string EndRangeString
        {
            get
            {
                return new string(Module1.bip);
            }
        }
        unsafe public static string SchoolActiveString
        {
            get
            {
                return new string(Module1.bii);
            }
        }
        unsafe public static string MaximumDepthString
        {
            get
            {
                // Maximum and minimum depth read bjg-free fields big and bio, which are separate
                // from DepthString's aws, so the three depth texts can differ independently.
                return new string(Module1.big);
            }
        }
        unsafe public static string MinimumDepthString
        {
            get
            {
                return new string(Module1.bio);
            }
        }
        unsafe public static string MinSchoolSvString
        {
            get
            {
                return new string(Module1.bie);
            }
        }
        unsafe public static string SchoolVolumeString
        {
            get
            {
                return new string(Module1.biv);
            }
        }
        unsafe public static string TotalVolumeString
        {
            get
            {
                return new string(Module1.biu);
            }
        }
        unsafe public static string AverageSchoolSvString
        {
            get
            {
                return new string(Module1.bja);
            }
        }
        unsafe public static string UpperTiltString
        {
            get
            {
                return new string(Module1.bir);
            }
        }
        unsafe public static string LowerTiltString
        {
            get
            {
                return new string(Module1.bis);
            }
        }
        /// <summary>
        /// SchoolStartRangeString reads bjb while StartRangeString reads bim, so school ranges and
        /// track-window ranges can carry different text.
        /// </summary>
        unsafe public static string SchoolStartRangeString
        {
            get
            {
                return new string(Module1.bjb);
            }
        }
        unsafe public static string SchoolEndRangeString
        {
            get
            {
                return new string(Module1.bin);
            }
        }
        /// <summary>
        /// The school bearing pair reads bje and biz. Nothing here checks that start and end are
        /// consistent, because only text is returned.
        /// </summary>
        unsafe public static string SchoolStartBearingString
        {
            get
            {
                return new string(Module1.bje);
            }
        }
        unsafe public static string SchoolEndBearingString
        {
            get
            {
                return new string(Module1.biz);
            }
        }
        unsafe public static string DebugFlagString
        {
            get
            {
                // This reads Module1.awt, which sits beside DepthString's aws rather than among
                // the marker fields. Like the rest of the class, it returns a fresh copy on each
                // read.
                return new string(Module1.awt);
            }
        }
    }
}
