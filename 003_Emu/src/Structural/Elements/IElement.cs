/*
 * Structural element contract. Besides nodes, weight and group, it turns itself into matrix, relax
 * and force density element forms, each built against a Model passed in by the caller.
 */
using Emu.Geometry.Base;
using Emu.Structural.ForceDensity;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Relax.Elements;
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    /// <summary>
    /// Definition of general structural element
    /// </summary>
    public interface IElement : IIndexable
    {
        /// <summary>Nodes of element</summary>
        IList<INode> Nodes { get; }

        double Weight { get; }

        /// <summary>
        /// Group is settable, while Nodes and Weight are read-only through this interface.
        /// </summary>
        int Group { get; set; }

        MatrixElement GetMatrixElement(Model model);

        RelaxElement GetRelaxElement(Model model);

        IFdElement GetForceDensityElement(Model model);




    }
}
