/*
 * Enumerates four tile kinds, A, B, C and K; default(DanzeTileType) is A.
 */
namespace Emu.Geometry.Danzer
{
    public enum DanzeTileType
    {
        A,
        B,
        C,
        K
    }
}
