/*
 * Wraps a model Bar as an axial-only relaxation element whose stiffness is E·A divided by the
 * bar's initial length. Each step, CalcInternalForce measures the elongation from the current node
 * positions, turns it into a force along the current start-to-end direction and stores it in
 * AxialForce. PushForceToNodes then adds that force at the start node and its negative at the end
 * node, so it must run after CalcInternalForce. Section, material, index, group, length and line
 * vector are read straight from the wrapped bar.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.Material;

namespace Emu.Structural.Relax.Elements
{
    // ########################  CLASS 
    public class RelaxBar : Relax1D, IHasMaterial, IHasXSection
    {
        #region PRIVATE FIELDS

        protected Bar _innerBar;

        #endregion PRIVATE FIELDS

        // ########################  CONSTRUCTOR 
        public RelaxBar(Bar innerbar)
        {
            _innerBar = innerbar;
            this.CurrentLength = _innerBar.InitialLength;
        }

        // ########################  PROPERTY 
        public XSection CrossSection
        {
            get { return _innerBar.CrossSection; }
        }

        // ########################  PROPERTY 
        public IMaterial Material
        {
            get { return _innerBar.Material; }
        }

        // ########################  PROPERTY 
        public override double StiffnessTranslational
        {
            get
            {
                // Axial spring constant k = E·A/L0, using the initial length rather than the
                // current one. For E 210000, A 100 and L0 1000 this gives 21000.
                return this.Material.E * this.CrossSection.A / _innerBar.InitialLength;
            }
        }

        // ########################  PROPERTY 
        public override int Index
        {
            get { return _innerBar.Index; }
        }

        // ########################  PROPERTY 
        public override double StiffnessRotational
        {
            get
            {
                // A negative value never exceeds the zero start value used when
                // IntegrationProperties searches for the stiffest rotational element, so a bar is
                // never picked there.
                return -1;
            }
        }

        // ########################  PROPERTY 
        public override double NormalForce
        {
            get
            {
                double leng = _innerBar.InitialLength;
                double delLeng = CurrentLength - leng;
                // Positive in tension and negative in compression. With k 21000 and a current
                // length of 1001 against an initial length of 1000, N is 21000 · 1 = 21000.
                return this.Material.E * this.CrossSection.A / leng * delLeng;
            }
        }

        // ########################  PROPERTY 
        public override bool IsGhost
        {
            get
            {
                return false;
            }
        }

        // ########################  PROPERTY 
        public override int Group
        {
            get { return _innerBar.Group; }
        }

        // ########################  PROPERTY 
        public override double Length
        {
            get { return _innerBar.Length; }
        }

        // ########################  PROPERTY 
        public override EmuVector LineVector
        {
            get { return _innerBar.LineVector; }
        }

        // ########################  METHOD 
        public override void CalcInternalForce()
        {
            double deltaLength = CalcDeltaLength();
            // The result is kept in AxialForce for PushForceToNodes rather than applied to the
            // nodes here.
            AxialForce = CalInternalForceVector(deltaLength);
        }

        // ########################  METHOD 
        protected double CalcDeltaLength()
        {
            double leng = _innerBar.InitialLength;
            return CurrentLength - leng;
        }
        // ########################  METHOD 
        protected EmuVector CalInternalForceVector(double dl)
        {
            EmuVector vec = CurrentLineVector;
            // Unitizing keeps only the direction, so the magnitude comes from k·dl alone, and the
            // direction is the deformed one.
            vec.Unitize();
            vec = vec * (this.Material.E * this.CrossSection.A / _innerBar.InitialLength) * dl;
            return vec;
        }

        // ########################  METHOD 
        public override void PushForceToNodes()
        {
            // When dl > 0 the vector points from start to end, so adding it at the start and
            // subtracting it at the end pulls the two nodes toward each other. Compression pushes
            // them apart.
            Nodes[0].InternalForce += AxialForce;
            Nodes[1].InternalForce += -AxialForce;
        }

        // ########################  METHOD 
        public override void Initialize()
        {
        }

        // ########################  METHOD 
        public override void SetTopology(Dictionary<int, RelaxNode> allNodesInModel, Dictionary<int, RelaxElement> allElementsInModel)
        {
            int iStart = _innerBar.Start.Index;
            int iEnd = _innerBar.End.Index;

            // The indices come from the wrapped bar's end nodes, and both must already be keys in
            // the node dictionary.
            Set1DTopology(allNodesInModel, iStart, iEnd);
        }
    }
}
