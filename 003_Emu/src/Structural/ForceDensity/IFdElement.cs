/*
 * Force density element contract. RowInCMatrix and ForceDensity are settable, and nodes are
 * attached through AddNode because FdNodes is read-only here.
 */
using Emu.Geometry.Base;
using System.Collections.Generic;

namespace Emu.Structural.ForceDensity
{
    public interface IFdElement : IIndexable
    {
        void AddNode(IFdNode node);

        int RowInCMatrix { get; set; }

        ICollection<IFdNode> FdNodes { get; }
   
        double ForceDensity { get; set; }
    }
}
