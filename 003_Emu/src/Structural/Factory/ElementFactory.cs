using Emu.Geometry.Structs;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Repositories;
using Emu.Geometry.Base;
using Emu.Structural.Material;
using Emu.Structural.Relax.Elements;


namespace Emu.Structural.Factory
{
    /// <summary>
    /// Each Create method adds the new edge to the mesh and the element to the repository; the
    /// relax, matrix and force-density methods only wrap an existing element and store nothing.
    /// </summary>
    public class ElementFactory
    {
        ElementRepository _repo;
        EmuMesh _mesh;
        // Indices are never reused, so an element created after a removal gets a key no other element has.
        int _nextIndex;
        NodeFactory _nodeFactory;
        internal ElementFactory(ElementRepository elementRepository, NodeFactory nodeFactory, EmuMesh mesh)
        {
            _repo = elementRepository;
            _mesh = mesh;
            _nodeFactory = nodeFactory;
        }

        public Bar CreateLinearBar(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection)
        {
            return CreateLinearBar(tempNode1, tempNode2, material, xSection, 0);
        }

        /// <summary>
        /// Bar. A one-Dof tension/compression only element
        /// </summary>
        /// <param name="tempNode1"></param>
        /// <param name="tempNode2"></param>
        /// <param name="material"></param>
        /// <param name="xSection"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public Bar CreateLinearBar(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection, int group)
        {
            // The element's index counts the elements created so far, so indices follow
            // creation order; the edge must be added to the mesh before its vertex indices are
            // read.
            var tempEdge = new EmuEdge(tempNode1.Location, tempNode2.Location, _nextIndex++);
            _mesh.AddEdge(tempEdge);

            var tempVert1 = tempEdge.Start;
            var tempVert2 = tempEdge.End;
            // The nodes are built from the mesh edge's vertices, so the nodes passed in only
            // supply locations.
            var node1 = _nodeFactory.Create(tempVert1, tempVert1.Index);
            var node2 = _nodeFactory.Create(tempVert2, tempVert2.Index);

            var answer = new Bar(node1, node2, material, xSection, tempEdge);
            answer.Group = group;
            _repo.Add(answer);
            return answer;
        }

        public Cable CreateCable(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection)
        {
            var tempEdge = new EmuEdge(tempNode1.Location, tempNode2.Location, _nextIndex++);
            _mesh.AddEdge(tempEdge);

            var tempVert1 = tempEdge.Start;
            var tempVert2 = tempEdge.End;
            var node1 = _nodeFactory.Create(tempVert1, tempVert1.Index);
            var node2 = _nodeFactory.Create(tempVert2, tempVert2.Index);

            var answer = new Cable(node1, node2, material, xSection, tempEdge);
            _repo.Add(answer);
            return answer;
        }

        public Spring CreateSpring(EmuPoint tempNode1, EmuPoint tempNode2, double springConstant, double targetLength)
        {
            // Free points enter as vertices with no index set, so the mesh gives them real
            // indices when the edge is added.
            var tempEdge = new EmuEdge(new EmuVertex(tempNode1.X, tempNode1.Y, tempNode1.Z), new EmuVertex(tempNode2.X, tempNode2.Y, tempNode2.Z), _nextIndex++);
            return CreateSpring(tempEdge, springConstant, targetLength);
        }

        public Spring CreateSpring(INode tempNode1, INode tempNode2, double springConstant, double targetLength)
        {
            var tempEdge = new EmuEdge(tempNode1.Location, tempNode2.Location, _nextIndex++);
            return CreateSpring(tempEdge, springConstant, targetLength);
        }

        /// <summary>
        /// Use this method to create a Spring. A one-Dof tension/compression-only Element
        /// </summary>
        /// <param name="edge">Edge on which to create the spring</param>
        /// <param name="springConstant">The apring consnat in kN. If this is less than zero, then  the spring will be created as a unilateral spring (non-resistent to compression)</param>
        /// <param name="targetLength">Target length</param>
        public Spring CreateSpring(EmuEdge edge, double springConstant, double targetLength)
        {
            _mesh.AddEdge(edge);

            var tempVert1 = edge.Start;
            var tempVert2 = edge.End;
            var node1 = _nodeFactory.Create(tempVert1, tempVert1.Index);
            var node2 = _nodeFactory.Create(tempVert2, tempVert2.Index);
            var answer = new Spring(node1, node2, edge, springConstant, targetLength);
            _repo.Add(answer);
            return answer;
        }

        public Beam CreateBeam(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection,
            int group)
        {
            return CreateBeam(tempNode1, tempNode2, material, xSection, group, EmuVector.Unset);
        }

        public Beam CreateBeam(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection,
            int group, EmuVector yAxis)
        {
            var tempEdge = new EmuEdge(tempNode1.Location, tempNode2.Location, _nextIndex++);
            _mesh.AddEdge(tempEdge);

            var tempVert1 = tempEdge.Start;
            var tempVert2 = tempEdge.End;
            var node1 = _nodeFactory.Create(tempVert1, tempVert1.Index);
            var node2 = _nodeFactory.Create(tempVert2, tempVert2.Index);
            // Beams carry bending, so both end nodes get rotational freedom; this is set on nodes
            // that may be shared with other elements.
            node1.IsRotatable = true;
            node2.IsRotatable = true;
            var answer = new Beam(node1, node2, material, xSection, tempEdge, group, yAxis);
            _repo.Add(answer);
            return answer;
        }
        /// <summary>
        /// Create a lath element
        /// </summary>
        /// <param name="tempNode1"></param>
        /// <param name="tempNode2"></param>
        /// <param name="material"></param>
        /// <param name="xSection"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public Lath CreateLath(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection,
            int group)
        {
            var tempEdge = new EmuEdge(tempNode1.Location, tempNode2.Location, _nextIndex++);
            _mesh.AddEdge(tempEdge);

            var tempVert1 = tempEdge.Start;
            var tempVert2 = tempEdge.End;
            var node1 = _nodeFactory.Create(tempVert1, tempVert1.Index);
            var node2 = _nodeFactory.Create(tempVert2, tempVert2.Index);
            node1.IsRotatable = true;
            node2.IsRotatable = true;
            // On top of rotation, lath end nodes are flagged cylindrical.
            node1.IsCylidrical = true;
            node2.IsCylidrical = true;
            var answer = new Lath(node1, node2, material, xSection, tempEdge, group);
            _repo.Add(answer);
            return answer;
        }

        public Beam CreateBeam(INode tempNode1, INode tempNode2, IMaterial material, XSection xSection)
        {
            return CreateBeam(tempNode1, tempNode2, material, xSection, 0);
        }

        /// <summary>
        /// The defaults are a fresh steel material and a hollow circular section built from 0.050
        /// and 0.005.
        /// </summary>
        public Beam CreateBeam(int nodeIndex1, int nodeIndex2)
        {
            var material = GenericElasticMaterial.TypicalSteelMaterial;
            var xSection = new CircularHollowSection(0, 0.050, 0.005);
            return CreateBeam(nodeIndex1, nodeIndex2, material, xSection);
        }

        /// <summary>
        /// Create a beam by node indexes, note that the nodes be present in the model
        /// </summary>
        /// <param name="nodeIndex1">Start node index</param>
        /// <param name="nodeIndex2">End node index</param>
        /// <param name="material">Material</param>
        /// <param name="xSection">Cross-section</param>
        /// <returns></returns>
        public Beam CreateBeam(int nodeIndex1, int nodeIndex2, IMaterial material, XSection xSection)
        {
            INode n1 = null;
            INode n2 = null;

            // Any failure from the lookup is rethrown as ArgumentException carrying the bad index,
            // and the original exception is dropped.
            try
            {
                n1 = _nodeFactory.Nodes.GetItem(nodeIndex1);
            }
            catch
            {
                throw new System.ArgumentException(string.Format(Resources.cs.Get("4802"), nodeIndex1));
            }

            try
            {
                n2 = _nodeFactory.Nodes.GetItem(nodeIndex2);
            }
            catch
            {
                throw new System.ArgumentException(string.Format(Resources.cs.Get("4802"), nodeIndex2));
            }

            // Beams made from node indices always go in group 0 with an unset y axis.
            return CreateBeam(n1, n2, material, xSection, 0);
        }

        public SpringSurfController CreateSpringSurfaceController()
        {
            // The controller takes the next element index and goes into the same repository as
            // bars and beams.
            var answer= new SpringSurfController(_nextIndex++);
            _repo.Add(answer);
            return answer;
        }

        public RelaxLath CreateRelaxLath(Lath lath)
        {
            return new RelaxLath(lath);
        }

        public Relax.Elements.SpringSurfaceControllerRelax CreateRelaxSpringSurfaceController(SpringSurfController springSurfController)
        {
            return new SpringSurfaceControllerRelax(springSurfController);
        }

        public RelaxElement CreateRelaxSpring(Spring spring)
        {
            return new RelaxSpring(spring);
        }

        public RelaxElement CreateRelaxBar(Bar bar)
        {
            return new RelaxBar(bar);
        }

        public RelaxElement CreateRelaxCable(Cable cable)
        {
            return new RelaxCable(cable);
        }
        public RelaxElement CreateRelaxBeam(Beam beam)
        {
            return new RelaxBeam(beam);
        }

        public MatrixElement CreateMatrixBeam(Beam beam)
        {
            return new MatrixBeam(beam);
        }

        public MatrixElement CreateMatrixBar(Bar bar)
        {
            return new MatrixBar(bar);
        }

        public ForceDensity.IFdElement CreateFdBar(Bar bar)
        {
            return new ForceDensity.FdBar(bar);
        }
        
        /// <summary>
        /// Internal overload: a beam given to the force-density solver is treated as an axial bar.
        /// </summary>
        internal ForceDensity.IFdElement CreateFdBar(Beam bar)
        {
            return new ForceDensity.FdBar(bar);
        }
    }
}
