using Emu.Geometry.Base;
using Emu.Geometry.Structs;

namespace Emu.Structural.Elements
{
    public interface INode : ITopologyElements, ICartesian, IIndexable
    {
        /// <summary>
        /// Location and the inherited X, Y, Z setters are separate members. This interface does not
        /// link them.
        /// </summary>
        EmuVertex Location { get; set; }

        /// <summary>
        /// Flag describes whether node can be rotated when moved, if an edge is replaced
        /// </summary>
        bool IsRotatable { get; set; }

        bool IsCylidrical { get; set; }
    }
}
