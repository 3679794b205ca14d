/*
 * A ghost element with zero stiffness that adjusts a set of surface springs instead of adding
 * forces. SetTopology collects the RelaxSpring objects matching the controller's springs.
 * PostProcess then periodically projects each spring's node position onto the controller's surface
 * and writes the result to the model node. When the design parameters are activated, it also
 * nudges each spring constant up or down so the bending utilization of timber beams at that node
 * moves toward the sought ratio. The force methods are empty, and the zero stiffness keeps this
 * element out of the time-step estimate.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Structural.Design;
using Emu.Structural.Elements;
using Emu.Structural.Material;
using Emu.Structural.Support;

namespace Emu.Structural.Relax.Elements
{
    // ########################  CLASS 
    public class SpringSurfaceControllerRelax : RelaxElement
    {
        #region PRIVATE FIELDS

        private readonly SpringSurfController _springSurfController;
        private List<RelaxSpring> _relaxSprings;
        private TimberDesignParameters _desigPar;
        private int _iteration;
        /// <summary>
        /// Counts spring visits across all PostProcess calls. Together with _inc, it limits
        /// stiffness changes to one visit in every ten.
        /// </summary>
        private double _count;
        private double _inc = 10;
        /// <summary>
        /// Scale for every adjustment step. SetTopology sets it to the constant of the last spring
        /// it collects.
        /// </summary>
        private double _baseStiffness;
        #endregion PRIVATE FIELDS

        #region CONSTRUCTOR 
        public SpringSurfaceControllerRelax(SpringSurfController springSurfController)
        {
            _springSurfController = springSurfController;
            _desigPar = springSurfController.DesigParameters;
            _relaxSprings = new List<RelaxSpring>();
            _iteration = 0;
        }
        #endregion CONSTRUCTOR

        #region OVERRIDES 
        public override int Index
        {
            get
            {
                return _springSurfController.Index;
            }
        }
        public override double StiffnessRotational
        {
            get
            {
                return 0;
            }
        }
        public override double StiffnessTranslational
        {
            get
            {
                return 0;
            }
        }
        public override void PostProcess()
        {
            AdjustToSurface();
            if (_desigPar.Activated)
            {
                AdjustStiffness();
            }
        }
        #endregion OVERRIDES 

        #region PRIVATE METHODS  

        // ########################  METHOD 
        private void AdjustToSurface()
        {
            // A frequency of zero or less disables projection entirely.
            int iterations = Math.Max(_springSurfController.ProjectionFrequency, 0);
            if (iterations == 0)
            {
                return;
            }
            // _iteration starts at 0, so projection runs on the first call. It is reset and then
            // incremented to 1, so with a frequency of 5 projection runs on calls 1, 6, 11 and so
            // on.
            if (_iteration % iterations == 0)
            {
                _iteration = 0;
                foreach (RelaxSpring spring in _relaxSprings)
                {
                    RelaxNode relaxNode = spring.Nodes[0];
                    NodalSupport nodalSupport = _springSurfController.SpringIndexSupportMap[spring.Index];
                    INode node = _springSurfController.Model.Nodes[nodalSupport.IndexInModel];
                    EmuPoint newPoint = _springSurfController.ProjectPointToSurface(relaxNode.CurrentPosition);
                    // The projected point is written to the model node's location, not to the
                    // relax node's current position.
                    node.Location.Point = new EmuPoint(newPoint);
                }
            }
            _iteration++;
        }
        // ########################  METHOD 
        private void AdjustStiffness()
        {
            foreach (RelaxSpring relaxSpring in _relaxSprings)
            {
                double utilization = GetConnectedElementUtilization(relaxSpring);
                // One counter is shared by all springs and calls. At 0 the first spring is
                // adjusted and the count restarts, then nine visits pass before the next
                // adjustment. With four springs, the next adjusted spring is the third one in the
                // third call. Utilization is still computed on every visit.
                if (_count % _inc == 0)
                {
                    _count = 0;
                    AdjustStiffness(utilization, relaxSpring);
                }
                _count++;
            }
        }
        // ########################  METHOD 
        private void AdjustStiffness(double utilization, RelaxSpring spring)
        {
            double value = GetAdjustsValue(utilization, _desigPar.SoughtUtilizationRatio);
            double threshold = 0.01;
            double factor = 0;
            // Above the target, stiffness drops by the step unless the constant is already zero or
            // less. Below the target, it rises unless the spring's current length is under 0.01.
            // Exactly on target, the factor stays 0 and nothing changes.
            if (utilization > _desigPar.SoughtUtilizationRatio)
            {
                if (spring.SpringConstant <= 0)
                {
                    factor = 0;
                }
                else
                {
                    factor = -value;
                }

            }
            else if (utilization < _desigPar.SoughtUtilizationRatio)
            {
                if (spring.CurrentLength < threshold)
                {
                    return;
                }
                factor = value;
            }
            spring.SpringConstant += factor;
        }
        // ########################  METHOD 
        private double GetAdjustsValue(double util, double soughtUtil)
        {
            // The step size depends on the distance from the target. Within 0.01, it is 0.1% of
            // base stiffness when over target and zero when under. Within 0.10 it is 1%, and
            // otherwise 10%. For a sought ratio of 0.8 and a utilization of 0.85, the gap of 0.05
            // gives 0.01 · base.
            if (Math.Abs(util - soughtUtil) < 0.01)
            {
                if (util > soughtUtil)
                {
                    return 0.001 * _baseStiffness;
                }
                else
                {
                    return 0;
                }
            }
            else if (Math.Abs(util - soughtUtil) < .10)
            {
                return 0.01 * _baseStiffness;
            }
            return 0.10 * _baseStiffness;
        }
        // ########################  METHOD 
        private double GetConnectedElementUtilization(RelaxSpring spring)
        {
            // Only the spring's first node is checked. The result is the largest utilization over
            // the adjacent timber beams, or 0 when there are none, which counts as below target.
            RelaxNode relaxNode = spring.Nodes[0];
            double util = 0;
            foreach (RelaxElement connectedElements in relaxNode.AdjacentElements)
            {
                if (connectedElements is RelaxBeam)
                {
                    RelaxBeam relaxLath = connectedElements as RelaxBeam;
                    if (relaxLath.Material is TimberMaterial)
                    {
                        TimberMaterial timberMaterial = relaxLath.Material as TimberMaterial;
                        EmuVector forcesAtNode;
                        // Takes the beam's end moment at the spring node: Moment1 when the node is
                        // the beam's start, otherwise Moment2.
                        if (connectedElements.Nodes[0].Equals(relaxNode))
                        {
                            forcesAtNode = relaxLath.Moment1;
                        }
                        else
                        {
                            forcesAtNode = relaxLath.Moment2;
                        }

                        // Strong-axis stress uses the moment's X component with Ix and half the
                        // depth. Weak-axis stress uses the Y component with Iy and half the width.
                        // Both are checked against the same Fmk strength.
                        double strong = StructualUtilities.ComputeBendingStess(forcesAtNode.X, relaxLath.CrossSection.Ix, relaxLath.CrossSection.MaximumDepth / 2.0d);
                        double weak = StructualUtilities.ComputeBendingStess(forcesAtNode.Y, relaxLath.CrossSection.Iy, relaxLath.CrossSection.MaximumWidth / 2.0d);
                        double km = StructualUtilities.GetKm(relaxLath.CrossSection);
                        double utilization = StructualUtilities.ComputeBiAxialBendingUtilization(strong, weak, timberMaterial.Fmk, timberMaterial.Fmk, km);
                        if (utilization > util)
                        {
                            util = utilization;
                        }
                    }
                }
            }
            return util;
        }
        #endregion PRIVATE METHODS

        #region OVERRIDES 
        public override void CalcInternalForce()
        {
        }
        public override void Initialize()
        {
        }
        public override void PushForceToNodes()
        {
        }
        // ########################  METHOD 
        public override void SetTopology(System.Collections.Generic.Dictionary<int, RelaxNode> allNodesInModel, System.Collections.Generic.Dictionary<int, RelaxElement> allElementsInModel)
        {
            foreach (Spring spring in _springSurfController.Springs)
            {
                int indx = spring.Index;
                // The indexer throws KeyNotFoundException if a spring index is absent. Entries of
                // any other element type give null and are skipped.
                RelaxSpring relaxSpring = allElementsInModel[indx] as RelaxSpring;
                if (relaxSpring == null)
                {
                    continue;
                }
                _relaxSprings.Add(relaxSpring);
                _baseStiffness = relaxSpring.SpringConstant;
            }
        }
        public override bool IsGhost
        {
            get
            {
                return true;
            }
        }
        public override int Group
        {
            get
            {
                return _springSurfController.Group;
            }
        }
        #endregion
    }
}
