/*
 * Wraps a model node so matrix stiffness code can attach degrees of freedom to it, while index,
 * adjacent elements, length and coordinates are read from the wrapped node, and the location and
 * coordinate setters write through to it.
 */
using Emu.Geometry.Base;
using Emu.Structural.Elements;
using System.Collections.Generic;

namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// Node of a <see cref="MatrixModel"/>: decorator of a model node that holds its degrees of
    /// freedom. Index and location are those of the model node.
    /// </summary>
    public class MatrixNode : IMatrixNode
    {
        private INode _node;
        private List<FeDof> _dofs = new List<FeDof>();

        public MatrixNode(INode node)
        {
            _node = node;
        }

        /// <summary>
        /// Hands out the live list, not a copy, so adding through this collection has the same
        /// effect as AddDof.
        /// </summary>
        public ICollection<FeDof> DegreesOfFreedom
        {
            get { return _dofs; }
        }

        /// <summary>
        /// Appends in call order and does not reject a degree of freedom that is already present.
        /// </summary>
        public void AddDof(FeDof dof)
        {
            _dofs.Add(dof);
        }

        public EmuVertex Location
        {
            get { return _node.Location; }
            set { _node.Location = value; }
        }

        public List<int> AdjacentElements
        {
            get { return _node.AdjacentElements; }
        }

        public double X { get { return _node.X; } set { _node.X = value; } }
        public double Y { get { return _node.Y; } set { _node.Y = value; } }
        public double Z { get { return _node.Z; } set { _node.Z = value; } }

        public double Length
        {
            get { return _node.Length; }
        }

        public double GetCoordinate(int axis)
        {
            return _node.GetCoordinate(axis);
        }

        public int Index
        {
            get { return _node.Index; }
        }
    }
}
