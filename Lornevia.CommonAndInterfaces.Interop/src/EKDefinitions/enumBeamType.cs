/*
 * Beam types. The split kinds keep BeamTypeSplit's low nibble of 1 and differ only above it, so
 * Split3 is 0x11 and Split3CW is 0x51; BeamTypeLast equals that highest value.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumBeamType
    {
        BeamTypeSingle = 0,
        BeamTypeSplit = 1,
        BeamTypeRef = 2,
        BeamTypeRefB = 4,
        BeamTypeSplit3 = 17, // 0x00000011
        BeamTypeSplit2 = 33, // 0x00000021
        BeamTypeSplit3C = 49, // 0x00000031
        BeamTypeSplit3CN = 65, // 0x00000041
        BeamTypeSplit3CW = 81, // 0x00000051
        BeamTypeLast = BeamTypeSplit3CW, // 0x00000051
    }
}
