/*
 * Creates nodes in a node repository that other code can read through Nodes, or returns the node
 * already stored when the index falls within the repository's count. The coordinate overload
 * builds a vertex and passes it to the vertex overload.
 */
using Emu.Geometry.Base;
using Emu.Structural.Repositories;
using Emu.Structural.Elements;

namespace Emu.Structural.Factory
{
    public class NodeFactory
    {
        private NodeRepository nodeRepository;

        internal NodeFactory( NodeRepository nodeRepository)
        {
            this.nodeRepository = nodeRepository;
        }

        public NodeRepository Nodes
        {
            get { return nodeRepository; }
        }



        public INode Create(double x, double y, double z, int i)
        {
            EmuVertex vert = new EmuVertex(x, y, z, i);
            return this.Create(vert, i);
        }

        /// <summary>
        /// A new node is added only when index is at least Count. For example, with Count 3, index
        /// 3 adds a node, while index 1 returns the stored node and ignores vert.
        /// </summary>
        public INode Create(EmuVertex vert , int index)
        {           

            //If there is no such element in the list then create a new one
            if (index + 1 > nodeRepository.Count)
            {
                INode node = new Node(vert, index);
                this.nodeRepository.Add(node);
                return node;
            }
            else
            {
                return this.nodeRepository.GetItem(index);
            }

        }
    }
}
