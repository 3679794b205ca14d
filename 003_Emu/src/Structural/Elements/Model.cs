/*
 * Holds a finite-element model as repositories for nodes, elements, forces, materials, cross
 * sections and supports, plus a mesh. The constructor creates each repository once and hands the
 * same instances to the factories, so the factories and the read-only repository properties share
 * state. Index lookups turn a missing material or section into a specific exception, and
 * PreProcessFemModel prepares the mesh.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Exceptions;
using Emu.Structural.Factory;
using Emu.Structural.Material;
using Emu.Structural.Repositories;
using System.Collections.Generic;

namespace Emu.Structural.Elements
{
    /// <summary>
    /// Represents a finite element model. Also represents a graph, where <see cref="INode"/> is a vertex, and <see cref="Element1D"/> is an edge.
    /// </summary>
    public class Model
    {
        private NodeRepository _nodeRepository;
        private ElementRepository _elementRepository;
        private ForceRepository _forceRepository;
        private MaterialRepository _materialRepository;
        private XSectionRepository _xSectionRepository;
        private SupportRepository _supportRepository;
        private EmuMesh _emuMesh;
        /// <summary>
        /// Static, so every Model shares it, and constructing any Model overwrites it for all the
        /// others.
        /// </summary>
        private static double _tolerance;
        private NodeFactory _nodeFactory;
        private SupportFactory _nodalSupportFactory;
        private ElementFactory _elementFactory;
        private ForceFactory _forceFactory;
        private MaterialFactory _materialFactory;
        private XSectionFactory _xSectionFactory;

        public Model()
            : this(0.0001)
        {
        }

        /// <summary>
        /// NodeFactory is assigned before ElementFactory is built because the element factory
        /// receives it, together with the shared mesh. The force and support factories get the node
        /// repository, and the force factory also gets the element repository.
        /// </summary>
        public Model(double tolerance)
        {
            Tolerance = tolerance;
            _emuMesh = new EmuMesh();
            _nodeRepository = new NodeRepository();
            _elementRepository = new ElementRepository();
            _forceRepository = new ForceRepository();
            _materialRepository = new MaterialRepository();
            _supportRepository = new SupportRepository();
            _xSectionRepository = new XSectionRepository();
            NodeFactory = new NodeFactory(_nodeRepository);
            ElementFactory = new ElementFactory(_elementRepository, NodeFactory, _emuMesh);
            MaterialFactory = new MaterialFactory(_materialRepository);
            XSectionFactory = new XSectionFactory(_xSectionRepository);
            ForceFactory = new ForceFactory(_forceRepository, _nodeRepository, _elementRepository);
            SupportFactory = new SupportFactory(_supportRepository, _nodeRepository);
        }

        public static double Tolerance
        {
            get { return _tolerance; }
            private set { _tolerance = value; }
        }

        public NodeFactory NodeFactory
        {
            get { return _nodeFactory; }
            private set { _nodeFactory = value; }
        }

        public SupportFactory SupportFactory
        {
            get { return _nodalSupportFactory; }
            private set { _nodalSupportFactory = value; }
        }

        public ElementFactory ElementFactory
        {
            get { return _elementFactory; }
            private set { _elementFactory = value; }
        }

        public ForceFactory ForceFactory
        {
            get { return _forceFactory; }
            private set { _forceFactory = value; }
        }

        public MaterialFactory MaterialFactory
        {
            get { return _materialFactory; }
            private set { _materialFactory = value; }
        }

        public XSectionFactory XSectionFactory
        {
            get { return _xSectionFactory; }
            private set { _xSectionFactory = value; }
        }

        public NodeRepository Nodes
        {
            get { return _nodeRepository; }
        }

        public ElementRepository Elements
        {
            get { return _elementRepository; }
        }

        public XSectionRepository XSectons
        {
            get { return _xSectionRepository; }
        }

        public MaterialRepository Materials
        {
            get { return _materialRepository; }
        }

        public ForceRepository Forces
        {
            get { return _forceRepository; }
        }

        public SupportRepository Supports
        {
            get { return _supportRepository; }
        }

        public int NodeCount
        {
            get { return _nodeRepository.Count; }
        }

        public int ElementCount
        {
            get { return _elementRepository.Count; }
        }

        /// <summary>
        /// Sums each element's own Weight. An empty model gives 0, and elements reporting 0, such
        /// as spring surface controllers, add nothing.
        /// </summary>
        public double CalculateModelWeight()
        {
            double Weight = 0;
            foreach (IElement element in _elementRepository)
            {
                Weight += element.Weight;
            }
            return Weight;
        }

        /// <summary>
        /// Throws MaterialNotFoundException instead of returning null when the repository has no
        /// material with that index.
        /// </summary>
        public IMaterial GetMaterialByIndex(int index)
        {
            IMaterial returnMaterial = _materialRepository.GetMaterialWithIndex(index);
            if (returnMaterial == null)
            {
                throw new MaterialNotFoundException(index);
            }

            return returnMaterial;
        }

        /// <summary>
        /// Mirrors GetMaterialByIndex, throwing SectionNotFoundException when no section has the
        /// index.
        /// </summary>
        public CrossSection.XSection GetXSectionlByIndex(int index)
        {
            CrossSection.XSection returnXSection = _xSectionRepository.GetSectionWithIndex(index);
            if (returnXSection == null)
            {
                throw new SectionNotFoundException(index);
            }

            return returnXSection;
        }

        /// <summary>
        /// Calculates the mesh tolerance, sorts the rings around each node, creates panels from bars and unifies the normals.
        /// </summary>
        public void PreProcessFemModel()
        {
            // The mesh steps run in this order, and face and vertex normals are computed last,
            // after the normals have been unified.
            this._emuMesh.CalculateTolerance();
            this._emuMesh.SortNodalORings();
            this._emuMesh.CreatePanelsFromBars();
            this._emuMesh.UnifyNormals();
            this._emuMesh.CalculateFacesAndVerticesNormals();
        }

        /// <summary>
        /// Built anew on each read from the current node locations, so it follows added or moved
        /// nodes. With no nodes, an empty list is passed.
        /// </summary>
        public EmuBoundingBox BoundingBox
        {
            get
            {
                List<EmuPoint> points = new List<EmuPoint>();
                foreach (INode node in _nodeRepository)
                {
                    points.Add(node.Location.Point);
                }

                return new EmuBoundingBox(points);
            }
        }

        /// <summary>
        /// The six counts go in the order nodes, elements, materials, sections, forces, supports,
        /// and the resource format string must match that order.
        /// </summary>
        public override string ToString()
        {
            return string.Format(Resources.ModelPropertiesAsString, NodeCount, ElementCount,
                Materials.Count, XSectons.Count, Forces.Count, Supports.Count);
        }
    }
}
