using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.Material;
using Emu.Structural.Support;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// Matrix model is a decorator class for Model and it's child elements. It bridges the nodal and element objects with classes used for stiffness matrix creation.
    /// </summary>
    public class MatrixModel : IHasInnerModel, IGenericModel<IMatrixNode, MatrixElement>
    {
        private Model numericalModel;
        private ElementStiffnessMatrixFactory _factory;
        /// <summary>
        /// Dictionaries keyed by the inner model's node and element Index. Duplicate indices make
        /// the constructor throw in Dictionary.Add.
        /// </summary>
        private Dictionary<int, IMatrixNode> _nodeDict;
        private Dictionary<int, MatrixElement> _elementDict;
        private int _dofs;


        public int NumberOfDofs
        {
            get { return _dofs; }
        }

        public ElementStiffnessMatrixFactory ElementFactory
        {
            get { return _factory; }
        }

        /// <summary>
        /// Chains to the main constructor with an empty model that keeps the current tolerance.
        /// </summary>
        public MatrixModel()
            : this(new Model(Model.Tolerance))
        {

        }

        public MatrixModel(Model numericalModel)
        {
            _factory = new ElementStiffnessMatrixFactory();

            this.numericalModel = numericalModel;
            _elementDict = new Dictionary<int, MatrixElement>();
            _nodeDict = new Dictionary<int, IMatrixNode>();
            _dofs = 0;
            // Nodes must be created before elements, because addMatrixElements looks up each
            // element's nodes in _nodeDict.
            addMatrixNodes();
            addMatrixElements();
        }

        public Model InnerModel
        {
            get { return numericalModel; }
        }

        /// <summary>
        /// Numbers the global dofs consecutively in the order Model.Nodes is enumerated: 6 per
        /// rotatable node and 3 otherwise. Example: a rotatable node followed by a plain one gets
        /// dofs 0..5 and 6..8, and NumberOfDofs becomes 9. DofType values are taken as the casts
        /// 0..dofInNode-1.
        /// </summary>
        private void addMatrixNodes()
        {
            int dofInNode = -1;

            foreach (INode node in numericalModel.Nodes)
            {
                IMatrixNode matNode = new MatrixNode(node);

                // solid rotatable nodes have 6 dofs
                if (node.IsRotatable)
                {
                    dofInNode = 6;
                }
                // solid nodes have 3 dofs
                else
                {
                    dofInNode = 3;
                }

                for (int i = 0; i < dofInNode; i++)
                {
                    DofType type = (DofType)i;
                    FeDof dof = new FeDof(_dofs, type);

                    matNode.AddDof(dof);

                    _dofs++;
                }

                _nodeDict.Add(node.Index, matNode);
            }
        }
        private void addMatrixElements()
        {
            foreach (IElement el in numericalModel.Elements)
            {
                MatrixElement matEl = createMatrixElement(el);

                // Node order from el.Nodes is kept, and MatrixBar and MatrixBeam treat the first
                // node added as Start and the second as End.
                foreach (INode node in el.Nodes)
                {
                    // Throws KeyNotFoundException if an element refers to a node that is not in
                    // numericalModel.Nodes.
                    IMatrixNode matNode = _nodeDict[node.Index];
                    matEl.AddNode(matNode);
                }

                _elementDict.Add(el.Index, matEl);
            }
        }

        /// <summary>
        /// Method for creating the correct a MatrixElement by using the IHasMatrixElement.GetMatrixElement method
        /// </summary>
        /// <param name="el"></param>
        /// <returns>A MatrixElement suitable for el</returns>
        private MatrixElement createMatrixElement(IElement el)
        {
            return el.GetMatrixElement(numericalModel);
        }

        public IMatrixNode GetNode(int i)
        {
            if (_nodeDict.ContainsKey(i))
            {
                return _nodeDict[i];
            }
            else
            {
                throw new ArgumentException(Res.index + i.ToString());
            }
        }

        public ICollection<IMatrixNode> Nodes
        {
            // Returns a new list on each call, so changes to it do not affect the model.
            get { return _nodeDict.Values.ToList(); }
        }

        public MatrixElement GetMatrixElement(int i)
        {
            return _elementDict[i];
        }

        public ICollection<MatrixElement> Elements
        {
            get { return _elementDict.Values.ToList(); }
        }


        public ICollection<ForceVector> Forces
        {
            get { return numericalModel.Forces; }
        }

        public ICollection<ISupport> Support
        {
            get { return numericalModel.Supports; }
        }
    }

    public class FeDof : Dof
    {
        /// <summary>
        /// Create a new FE-degree of freedom
        /// </summary>
        /// <param name="index">Index of the dof</param>
        /// <param name="type">Type of the dof (<see cref="DofType"/>)</param>
        public FeDof(int index, DofType type)
            : base(index, type)
        { }
        /// <summary>
        /// The dof's position in the global stiffness matrix is its creation index in
        /// addMatrixNodes.
        /// </summary>
        public int IndexInGlobalK
        {
            get { return base.Index; }
        }

        public override string ToString()
        {
            return Res.indexsmall + base.Index.ToString() + Res.dofsmall + DofType.ToString();
        }
    }
    public class MatrixBar : MatrixElement, IHasMaterial, IHasXSection, ILineElement<IMatrixNode>
    {
        private Bar _bar;
        /// <summary>
        /// Representation of a Bar-element of a Matrix model. 
        /// </summary>
        /// <remarks>
        /// <para>Decorator class of Bar</para></remarks>
        public MatrixBar(Bar bar)
        {
            _bar = bar;
        }

        public XSection CrossSection
        {
            get { return _bar.CrossSection; }
        }

        IMatrixNode _end;
        public IMatrixNode End
        {
            get
            {
                // The start and end nodes are cached on first access, so nodes added after that
                // are not seen through these properties.
                if (_end == null)
                {
                    _end = _nodes.ElementAt(1);
                }
                return _end;
            }
        }

        public double Length
        {
            get { return _bar.InitialLength; }
        }

        public EmuVector LineVector
        {
            get { return _bar.LineVector; }
        }

        public IMaterial Material
        {
            get { return _bar.Material; }
        }


        IMatrixNode _start;
        public IMatrixNode Start
        {
            get
            {
                if (_start == null)
                {
                    _start = _nodes.ElementAt(0);
                }
                return _start;
            }
        }

        /// <summary>
        /// Gets the internal bar of the matrix bar
        /// </summary>
        public Bar InnerBar
        {
            get
            {
                return _bar;
            }
        }

        /// <summary>
        /// A bar carries no moment, so it takes only the X, Y and Z dofs of its nodes, also at a
        /// node that a beam makes rotatable.
        /// </summary>
        public override ICollection<FeDof> DegreesOfFreedom
        {
            get { return _nodes.SelectMany(n => n.DegreesOfFreedom.Where(d => d.DofType <= DofType.Z)).ToList(); }
        }

        public override IFeMatrix GetElementStiffnessMatrix(ElementStiffnessMatrixFactory factory)
        {
            return factory.BuildBarElementMatrix(this);
        }

    }

    public class MatrixBeam : MatrixElement, IHasMaterial, IHasXSection, ILineElement<IMatrixNode>
    {
        private Beam _beam;

        public MatrixBeam(Beam beam)
        {
            _beam = beam;
        }

        public XSection CrossSection
        {
            get { return _beam.CrossSection; }
        }

        /// <summary>
        /// Matrix node in the end of the beam
        /// </summary>
        public IMatrixNode End
        {
            get { return _nodes.ElementAt(1); }
        }

        /// <summary>
        /// Length of the matrix beam. InnerBeam dependent
        /// </summary>
        public double Length
        {
            get { return _beam.InitialLength; }
        }

        /// <summary>
        /// Line vector of the matrix beam. InnerBeam dependent
        /// </summary>
        public EmuVector LineVector
        {
            get { return _beam.LineVector; }
        }

        /// <summary>
        /// Matrix material of the matrix beam
        /// </summary>
        public IMaterial Material
        {
            get { return _beam.Material; }
        }

        /// <summary>
        /// Matrix node in beam start
        /// </summary>
        public IMatrixNode Start
        {
            get { return _nodes.ElementAt(0); }
        }

        /// <summary>
        /// Reference to the inner beam
        /// </summary>
        public Beam InnerBeam
        {
            get { return _beam; }
        }

        public override IFeMatrix GetElementStiffnessMatrix(ElementStiffnessMatrixFactory factory)
        {
            return factory.BuildBernoulliBeamStiffnessMatrix(this);
        }
    }
}
