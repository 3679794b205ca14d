/*
 * Acts as a relaxation-only element that ties points to a target surface with springs.
 * CreateSpringFromNode projects a point through ProjectionMethod onto TargetSurface and creates a
 * spring of the configured stiffness from the point to its projection. It then pins the projected
 * point with a nodal support recorded against the spring's index. ProjectionMethod and
 * TargetSurface must be set before any spring is created, and the Model passed in last supplies
 * the factories used.
 */
using System.Collections.Generic;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Design;
using Emu.Structural.Relax.Projection;
using Emu.Structural.Support;

namespace Emu.Structural.Elements
{
    public class SpringSurfController : Element
    {
        private List<Spring> _springs;
        /// <summary>
        /// Reused buffer holding the one point being projected. It is cleared at the start of each
        /// projection.
        /// </summary>
        private List<EmuPoint> _projectionPoints;
        private int _index;
        private List<NodalSupport> _nodalSupports;
        public IProjection ProjectionMethod;
        /// <summary>
        /// Keyed by spring index. Adding a spring whose index is already present makes
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, NodalSupport> _springIndexSupportMap;
        private IEmuSurface _surfaceToProjectTo;
        private double _stiffness;
        private double _slackLength;
        private TimberDesignParameters _designParameters;
        private Model _model;
        private int _projFreq;

        public SpringSurfController(int index)
        {
            _index = index;
            _springs = new List<Spring>();
            _projectionPoints = new List<EmuPoint>();
            _nodalSupports = new List<NodalSupport>();
            _springIndexSupportMap = new Dictionary<int, NodalSupport>();
        }

        public IEmuSurface TargetSurface
        {
            get { return _surfaceToProjectTo; }
            set { _surfaceToProjectTo = value; }
        }

        public double Stiffness
        {
            get { return _stiffness; }
            set { _stiffness = value; }
        }


        public double SlackLength
        {
            get { return _slackLength; }
            set { _slackLength = value; }
        }
        public TimberDesignParameters DesigParameters
        {
            get { return _designParameters; }
            set { _designParameters = value; }
        }

        public Model Model
        {
            get { return _model; }
            private set { _model = value; }
        }

        public List<Spring> Springs
        {
            get { return _springs; }
        }

        public override int Index
        {
            get { return _index; }
        }

        public Dictionary<int, NodalSupport> SpringIndexSupportMap
        {
            get { return _springIndexSupportMap; }
        }


        #region Weight
        /// <summary>
        /// Always 0, so the controller adds nothing to the model's weight sum.
        /// </summary>
        public override double Weight
        {
            get
            {
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Returns EmuPoint.Unset when the projection yields no points, and otherwise only the
        /// first result.
        /// </summary>
        public EmuPoint ProjectPointToSurface(EmuPoint pt)
        {
            _projectionPoints.Clear();
            _projectionPoints.Add(pt);
            IEmuSurface sfc = TargetSurface;

            EmuPoint[] projectedPoints = ProjectionMethod.Project(sfc, _projectionPoints);
            if (projectedPoints.Length == 0)
            {
                return EmuPoint.Unset;
            }

            return projectedPoints[0];
        }



        /// <summary>
        /// Returns null and creates nothing when the projected point is not valid. The support is
        /// made after the spring because the map is keyed by the spring's index.
        /// </summary>
        public Spring CreateSpringFromNode(EmuPoint pt, Model model)
        {
            Model = model;
            EmuPoint projectedPoint = ProjectPointToSurface(pt);

            Spring spring = null;
            if (projectedPoint.IsValid)
            {
                spring = CreateSpring(pt, projectedPoint, Model);
                Springs.Add(spring);

                NodalSupport support = CreateNodalSupport(projectedPoint);
                SpringIndexSupportMap.Add(spring.Index, support);
            }

            return spring;
        }

        private NodalSupport CreateNodalSupport(EmuPoint projectedPoint)
        {
            // The first three support flags are true and the last three false, and the vertex
            // carries index -1.
            NodalSupport nSupport = Model.SupportFactory.CreateNodalSupport(new EmuVertex(projectedPoint, -1), true, true, true, false, false, false);
            _nodalSupports.Add(nSupport);
            return nSupport;
        }

        private Spring CreateSpring(EmuPoint pt, EmuPoint projectedPoint, Model targetModel)
        {
            // The spring's target length is the projection distance times SlackLength, so a point
            // 2 units from the surface with SlackLength 0.9 gets 1.8.
            double distance = pt.DistanceTo(projectedPoint);
            return targetModel.ElementFactory.CreateSpring(pt, projectedPoint, this.Stiffness, distance * SlackLength);
        }


        public override Relax.Elements.RelaxElement GetRelaxElement(Model model)
        {
            return model.ElementFactory.CreateRelaxSpringSurfaceController(this);
        }

        /// <summary>
        /// The controller has no nodes and only acts during relaxation.
        /// </summary>
        public override MatrixStiffness.MatrixElement GetMatrixElement(Model model)
        {
            throw new System.NotSupportedException("A spring surface controller is only supported by dynamic relaxation");
        }

        public override ForceDensity.IFdElement GetForceDensityElement(Model model)
        {
            throw new System.NotSupportedException("A spring surface controller is only supported by dynamic relaxation");
        }

        #region ProjectionFrequency
        public int ProjectionFrequency
        {
            get
            {
                return _projFreq;
            }

            set
            {
                _projFreq = value;
            }
        }

        #endregion
    }
}
