/*
 * Three-way status made of none, singular and infinte; an uninitialised value reads as none.
 */
using Emu.Geometry.Structs;

namespace Emu.Geometry
{
    public enum LinePlaneXStatus
    {
        none,
        singular,
        infinte
    }
}
