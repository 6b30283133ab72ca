/*
 * Assembly cache kinds; each value is a single distinct bit, so they can be combined.
 */
namespace Ranorex.Libs.WinApi
{
    //NOTE: Defined in fusion.h
    enum ASM_CACHE_FLAGS
    {
        ASM_CACHE_ZAP      = 0x1,
        ASM_CACHE_GAC      = 0x2,
        ASM_CACHE_DOWNLOAD = 0x4,
        ASM_CACHE_ROOT     = 0x8,
        ASM_CACHE_ROOT_EX  = 0x80,
    }
}
