/*
 * Generic model container over a node type TNode and an element type TElement. It holds
 * collections of nodes, elements, ForceVector forces and ISupport supports, and its type
 * parameters carry no constraints.
 */
using Emu.Geometry.Base;
using Emu.Structural.Material;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Support;
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    public interface IGenericModel<TNode, TElement>
    {
        ICollection<TNode> Nodes { get; }

        ICollection<TElement> Elements { get; }

        ICollection<ForceVector> Forces { get; }

        ICollection<ISupport> Support { get; }
    }
}
