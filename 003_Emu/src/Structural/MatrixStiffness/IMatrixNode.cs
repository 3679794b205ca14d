/*
 * Matrix stiffness node contract: coordinates, an index and adjacent elements, plus a settable
 * Location and a DegreesOfFreedom collection with AddDof for attaching FeDof entries.
 */
using Emu.Geometry.Base;
using Emu.Structural.Elements;
using System.Collections.Generic;

namespace Emu.Structural.MatrixStiffness
{
    public interface IMatrixNode : ITopologyElements, ICartesian, IIndexable
    {
        ICollection<FeDof> DegreesOfFreedom { get; }

        void AddDof(FeDof dof);

        EmuVertex Location { get; set; }
    }
}
