using Emu.Mathematics;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// Base of the elements of a <see cref="MatrixModel"/>. The nodes are kept in the order they
    /// are added, so the first is the start and the second the end of a line element.
    /// </summary>
    public abstract class MatrixElement
    {
        protected List<IMatrixNode> _nodes = new List<IMatrixNode>();

        public void AddNode(IMatrixNode node)
        {
            _nodes.Add(node);
        }

        public ICollection<IMatrixNode> FeNodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// The dofs of the nodes, node after node; row i of the element stiffness matrix belongs to
        /// the i-th of them.
        /// </summary>
        public virtual ICollection<FeDof> DegreesOfFreedom
        {
            get { return _nodes.SelectMany(n => n.DegreesOfFreedom).ToList(); }
        }

        public abstract IFeMatrix GetElementStiffnessMatrix(ElementStiffnessMatrixFactory factory);
    }
}
