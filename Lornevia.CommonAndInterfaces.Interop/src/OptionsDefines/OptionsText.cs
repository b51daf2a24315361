/*
 * Turns Module1 text pointers into managed strings: product names, short and long labels for each
 * licence type, option names and option descriptions. Every getter has the same shape. It returns
 * null when its Module1 pointer is null, and otherwise returns a new string read from that pointer
 * up to its terminating null. Nothing is cached, so each read allocates again, and a caller
 * needing a value repeatedly should keep it in a local. Getters are independent of one another, so
 * their order here changes nothing, and callers must handle null from any of them.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
  #region CommonTexts
	     public static class OptionsText
     {
     /// <summary>
     /// Product name getters come first. Nothing here maps them to enumFisheryProducts,
     /// enumHydrographyProducts, enumScienceProducts or enumSounderType, so a caller matching a
     /// product id to its text does that itself.
     /// </summary>
     public static unsafe string PI50String
     {get{
     return (Module1.jej != null) ? (new string(Module1.jej)) : default(string);

     }}
     public static unsafe string ES70String
     {get{
     return (Module1.jex != null) ? (new string(Module1.jex)) : default(string);

     }}
     public static unsafe string EK80String
     {get{
     return (Module1.jed != null) ? (new string(Module1.jed)) : default(string);

     }}
     public static unsafe string EK15String
     {get{
     return (Module1.jeb != null) ? (new string(Module1.jeb)) : default(string);

     }}
     public static unsafe string SA9510String
     {get{
     return (Module1.jea != null) ? (new string(Module1.jea)) : default(string);

     }}
     public static unsafe string ST2400String
     {get{
     return (Module1.jcq != null) ? (new string(Module1.jcq)) : default(string);

     }}
     public static unsafe string SN90String
     {get{
     return (Module1.jcx != null) ? (new string(Module1.jcx)) : default(string);

     }}
     /// <summary>
     /// PI50String and EAWBTString have no same-named enumSounderType member; their names match
     /// SysID_PI50 and SysID_EAWBT instead.
     /// </summary>
     public static unsafe string EAWBTString
     {get{
     return (Module1.jes != null) ? (new string(Module1.jes)) : default(string);

     }}
     public static unsafe string EA440String
     {get{
     return (Module1.jem != null) ? (new string(Module1.jem)) : default(string);

     }}
     public static unsafe string EA640String
     {get{
     return (Module1.jcz != null) ? (new string(Module1.jcz)) : default(string);

     }}
     public static unsafe string ES80String
     {get{
     return (Module1.jee != null) ? (new string(Module1.jee)) : default(string);

     }}
     public static unsafe string TOPASString
     {get{
     return (Module1.jdp != null) ? (new string(Module1.jdp)) : default(string);

     }}
     /// <summary>
     /// The six Short getters follow enumLicenseType's order: Single, Split4, Split3,
     /// CombiSplit3Single, Split3Single, CombiSingle2.
     /// </summary>
     public static unsafe string SingleShortString
     {get{
     return (Module1.jdn != null) ? (new string(Module1.jdn)) : default(string);

     }}
     public static unsafe string Split4ShortString
     {get{
     return (Module1.jcp != null) ? (new string(Module1.jcp)) : default(string);

     }}
     public static unsafe string Split3ShortString
     {get{
     return (Module1.jev != null) ? (new string(Module1.jev)) : default(string);

     }}
     public static unsafe string CombiSplit3SingleShortString
     {get{
     return (Module1.jez != null) ? (new string(Module1.jez)) : default(string);

     }}
     public static unsafe string Split3SingleShortString
     {get{
     return (Module1.jdj != null) ? (new string(Module1.jdj)) : default(string);

     }}
     public static unsafe string CombiSingle2ShortString
     {get{
     return (Module1.jeh != null) ? (new string(Module1.jeh)) : default(string);

     }}
     /// <summary>
     /// The Long getters repeat that order. Each Short and Long pair reads different pointers
     /// (Single uses jdn for short and jcw for long), so the two texts are independent.
     /// </summary>
     public static unsafe string SingleLongString
     {get{
     return (Module1.jcw != null) ? (new string(Module1.jcw)) : default(string);

     }}
     public static unsafe string Split4LongString
     {get{
     return (Module1.jdv != null) ? (new string(Module1.jdv)) : default(string);

     }}
     public static unsafe string Split3LongString
     {get{
     return (Module1.jfb != null) ? (new string(Module1.jfb)) : default(string);

     }}
     public static unsafe string CombiSplit3SingleLongString
     {get{
     return (Module1.jet != null) ? (new string(Module1.jet)) : default(string);

     }}
     public static unsafe string Split3SingleLongString
     {get{
     return (Module1.jds != null) ? (new string(Module1.jds)) : default(string);

     }}
     public static unsafe string CombiSingle2LongString
     {get{
     return (Module1.jec != null) ? (new string(Module1.jec)) : default(string);

     }}
     /// <summary>
     /// Option name getters start here; 15 of these 21 have a matching description getter below,
     /// named by inserting Descrpt before String, as BiomassString has BiomassDescrptString.
     /// </summary>
     public static unsafe string BiomassString
     {get{
     return (Module1.jdb != null) ? (new string(Module1.jdb)) : default(string);

     }}
     public static unsafe string BottomHardnessString
     {get{
     return (Module1.jeq != null) ? (new string(Module1.jeq)) : default(string);

     }}
     public static unsafe string DataReplayString
     {get{
     return (Module1.jeu != null) ? (new string(Module1.jeu)) : default(string);

     }}
     public static unsafe string EK500_OutputString
     {get{
     return (Module1.jdt != null) ? (new string(Module1.jdt)) : default(string);

     }}
     public static unsafe string FishingGearString
     {get{
     return (Module1.jeo != null) ? (new string(Module1.jeo)) : default(string);

     }}
     /// <summary>
     /// The underscore forms such as GPT_Control carry over into their Descrpt partners, so that
     /// naming rule holds for them too.
     /// </summary>
     public static unsafe string GPT_ControlString
     {get{
     return (Module1.jek != null) ? (new string(Module1.jek)) : default(string);

     }}
     public static unsafe string ManualMeanWaterTemperatureString
     {get{
     return (Module1.jew != null) ? (new string(Module1.jew)) : default(string);

     }}
     public static unsafe string PI_DSP_ControlString
     {get{
     return (Module1.jcv != null) ? (new string(Module1.jcv)) : default(string);

     }}
     public static unsafe string RemoteControlString
     {get{
     return (Module1.jdf != null) ? (new string(Module1.jdf)) : default(string);

     }}
     public static unsafe string RemoteDataString
     {get{
     return (Module1.jdc != null) ? (new string(Module1.jdc)) : default(string);

     }}
     public static unsafe string RemotingAsClientString
     {get{
     return (Module1.jdg != null) ? (new string(Module1.jdg)) : default(string);

     }}
     public static unsafe string SBT_ControlString
     {get{
     return (Module1.jdk != null) ? (new string(Module1.jdk)) : default(string);

     }}
     public static unsafe string TemperatureSourceSelectionString
     {get{
     return (Module1.jfa != null) ? (new string(Module1.jfa)) : default(string);

     }}
     public static unsafe string WBT_ControlString
     {get{
     return (Module1.jdw != null) ? (new string(Module1.jdw)) : default(string);

     }}
     /// <summary>
     /// GPT_Fishery, GPT_Scientific and GPT_Hydrography, like TIB_Control, SubBottomReplay_Control
     /// and TOPAS_Control after them, have no Descrpt getter in this class, so a lookup by that
     /// naming finds nothing for them.
     /// </summary>
     public static unsafe string GPT_FisheryString
     {get{
     return (Module1.jdd != null) ? (new string(Module1.jdd)) : default(string);

     }}
     public static unsafe string GPT_ScientificString
     {get{
     return (Module1.jdr != null) ? (new string(Module1.jdr)) : default(string);

     }}
     public static unsafe string GPT_HydrographyString
     {get{
     return (Module1.jef != null) ? (new string(Module1.jef)) : default(string);

     }}
     public static unsafe string TIB_ControlString
     {get{
     return (Module1.jdy != null) ? (new string(Module1.jdy)) : default(string);

     }}
     public static unsafe string SubBottomReplay_ControlString
     {get{
     return (Module1.jdu != null) ? (new string(Module1.jdu)) : default(string);

     }}
     public static unsafe string TOPAS_ControlString
     {get{
     return (Module1.jcy != null) ? (new string(Module1.jcy)) : default(string);

     }}
     public static unsafe string RequireTransducerChipString
     {get{
     return (Module1.jel != null) ? (new string(Module1.jel)) : default(string);

     }}
     /// <summary>
     /// Descriptions start here, alphabetical through WBT_Control, which is not quite the order of
     /// the names above.
     /// </summary>
     public static unsafe string BiomassDescrptString
     {get{
     return (Module1.jct != null) ? (new string(Module1.jct)) : default(string);

     }}
     public static unsafe string BottomHardnessDescrptString
     {get{
     return (Module1.jdz != null) ? (new string(Module1.jdz)) : default(string);

     }}
     /// <summary>
     /// CalibrationDescrptString sits between BottomHardness and DataReplay and has no
     /// CalibrationString partner here.
     /// </summary>
     public static unsafe string CalibrationDescrptString
     {get{
     return (Module1.jep != null) ? (new string(Module1.jep)) : default(string);

     }}
     public static unsafe string DataReplayDescrptString
     {get{
     return (Module1.jey != null) ? (new string(Module1.jey)) : default(string);

     }}
     public static unsafe string EK500_OutputDescrptString
     {get{
     return (Module1.jdo != null) ? (new string(Module1.jdo)) : default(string);

     }}
     public static unsafe string FishingGearDescrptString
     {get{
     return (Module1.jcs != null) ? (new string(Module1.jcs)) : default(string);

     }}
     public static unsafe string GPT_ControlDescrptString
     {get{
     return (Module1.jcr != null) ? (new string(Module1.jcr)) : default(string);

     }}
     public static unsafe string ManualMeanWaterTemperatureDescrptString
     {get{
     return (Module1.jdq != null) ? (new string(Module1.jdq)) : default(string);

     }}
     public static unsafe string PI_DSP_ControlDescrptString
     {get{
     return (Module1.jdl != null) ? (new string(Module1.jdl)) : default(string);

     }}
     public static unsafe string RemoteControlDescrptString
     {get{
     return (Module1.jdm != null) ? (new string(Module1.jdm)) : default(string);

     }}
     public static unsafe string RemoteDataDescrptString
     {get{
     return (Module1.jeg != null) ? (new string(Module1.jeg)) : default(string);

     }}
     public static unsafe string RemotingAsClientDescrptString
     {get{
     return (Module1.jer != null) ? (new string(Module1.jer)) : default(string);

     }}
     /// <summary>
     /// RequireTransducerChip falls here in the alphabetical run of descriptions, although its name
     /// getter comes last among the names.
     /// </summary>
     public static unsafe string RequireTransducerChipDescrptString
     {get{
     return (Module1.jda != null) ? (new string(Module1.jda)) : default(string);

     }}
     /// <summary>
     /// SaveRawDataDescrptString likewise has no name getter in this class.
     /// </summary>
     public static unsafe string SaveRawDataDescrptString
     {get{
     return (Module1.jdi != null) ? (new string(Module1.jdi)) : default(string);

     }}
     public static unsafe string SBT_ControlDescrptString
     {get{
     return (Module1.jen != null) ? (new string(Module1.jen)) : default(string);

     }}
     public static unsafe string TemperatureSourceSelectionDescrptString
     {get{
     return (Module1.jde != null) ? (new string(Module1.jde)) : default(string);

     }}
     public static unsafe string WBT_ControlDescrptString
     {get{
     return (Module1.jdh != null) ? (new string(Module1.jdh)) : default(string);

     }}
     /// <summary>
     /// Network, Uncodedrawfile and FMPulse descriptions follow WBT_Control outside the
     /// alphabetical run, and none has a name getter here.
     /// </summary>
     public static unsafe string NetworkDescrptString
     {get{
     return (Module1.jei != null) ? (new string(Module1.jei)) : default(string);

     }}
     public static unsafe string UncodedrawfileDescrptString
     {get{
     return (Module1.jdx != null) ? (new string(Module1.jdx)) : default(string);

     }}
     /// <summary>
     /// FMPulseDescrptString closes the class; it reads jcu, and no other getter here reads that
     /// pointer.
     /// </summary>
     public static unsafe string FMPulseDescrptString
     {get{
     return (Module1.jcu != null) ? (new string(Module1.jcu)) : default(string);

     }}
     }	// END static class OptionsText
  #endregion
}
