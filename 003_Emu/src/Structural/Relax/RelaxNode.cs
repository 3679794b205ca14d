/*
 * Abstract base for a node during relaxation, wrapping an original structural Node. It keeps two
 * geometries apart. X, Y, Z, InitialPosition, InitalNormal, Length and the subtraction operator
 * read the original node, while CurrentX/Y/Z, ToString and the subclasses' CurrentPosition read
 * the moving position. Forces, velocity, acceleration and the fictitious masses are per-node state
 * that subclasses and integrators read and write. Subclasses decide how PreProcess sets masses
 * before relaxing, how IntegrateTimeStep calls the integrator and what PostProcess does after a
 * step.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Geometry.Base;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Elements;
using Emu.Structural.Relax.Integration;
using Emu.Geometry;

namespace Emu.Structural.Relax
{
    public abstract class RelaxNode : IIndexable, ICartesian
    {
        #region private fields
        /// <summary>
        /// Moving position; it starts at the original node's location and is what CurrentX/Y/Z and
        /// the subclasses' CurrentPosition expose.
        /// </summary>
        protected EmuPoint _newPosition;
        protected Node _originalNode;
        /// <summary>
        /// The translational and rotational fictitious masses stay zero until set, for example by a
        /// subclass's PreProcess.
        /// </summary>
        protected double _transMass;
        protected double _rotMass;

        private EmuVector _currentNormal;
        private EmuVector _accTrans;
        private EmuVector _externalForce;
        private EmuVector _internalForce;
        private EmuVector _velTrans;
        private List<RelaxElement> _adjacentElements;
        #endregion


        #region abstract
        public abstract EmuPoint CurrentPosition { get; set; }

        public abstract void IntegrateTimeStep(IIntegrator integrator);

        public abstract void PreProcess(double dt);

        public abstract void PostProcess();

        public abstract void AddExternalLoad(ForceVector force);
        #endregion


        #region constructors

        public RelaxNode(Node innerNode)
        {
            this._originalNode = innerNode;
            this._newPosition = new EmuPoint(innerNode.Location.Point);
            // Starts empty. RelaxNode3Dof sums over this list for its mass and stability limit, so
            // the list must be filled before PreProcess runs.
            this.AdjacentElements = new List<RelaxElement>();
            this.CurrentNormal = this.InitalNormal;
        }

        #endregion

        #region public  properties
        public double MassFictTrans
        {
            get
            {
                return _transMass;
            }
            set
            {
                _transMass = value;
            }
        }

        public double MassFictRot
        {
            get
            {
                return _rotMass;
            }
            set
            {
                _rotMass = value;
            }
        }

        /// <summary>
        /// Always the original node's location; assigning to this property leaves it unchanged.
        /// </summary>
        public EmuPoint InitialPosition
        {
            get
            {
                return this._originalNode.Location.Point;
            }
            set
            {
                value = this._originalNode.Location.Point;
            }
        }

        public EmuVector InitalNormal
        {
            get
            {
                return this._originalNode.Normal;
            }
        }

        public EmuVector CurrentNormal
        {
            get
            {
                return _currentNormal;
            }
            set
            {
                _currentNormal = value;
            }
        }

        public EmuVector AccelerationTranslational
        {
            get
            {
                return _accTrans;
            }
            set
            {
                _accTrans = value;
            }

        }

        public EmuVector ExternalForce
        {
            get
            {
                return _externalForce;
            }
            set
            {
                _externalForce = value;
            }
        }

        public EmuVector InternalForce
        {
            get
            {
                return _internalForce;
            }
            set
            {
                _internalForce = value;
            }
        }

        public EmuVector VelocityTranslational
        {
            get
            {
                return _velTrans;
            }
            set
            {
                _velTrans = value;
            }
        }

        /// <summary>
        /// Same index as the wrapped node, which is the key RelaxModel uses in its node dictionary.
        /// </summary>
        public int Index
        {
            get { return _originalNode.Index; }

        }

        /// <summary>
        /// Elements adjacent to this node
        /// </summary>
        public List<RelaxElement> AdjacentElements
        {
            get { return _adjacentElements; }
            protected set { _adjacentElements = value; }
        }

        #endregion

        #region inlets
        /// <summary>
        /// Resets internal and external forces to zero
        /// </summary>
        public virtual void ResetForces()
        {
            // Subclasses' AddExternalLoad adds onto ExternalForce, so loads keep accumulating
            // until this reset.
            InternalForce = new EmuVector(0.0, 0.0, 0.0);
            ExternalForce = new EmuVector(0.0, 0.0, 0.0);
        }
        #endregion


        /// <summary>
        /// Current position of node
        /// </summary>
        public double CurrentX
        {
            // Read from the moving position; the setter changes nothing, so nodes are moved
            // through CurrentPosition.
            get { return _newPosition.X; }
            set { value = _newPosition.X; }
        }
        public double CurrentY
        {
            get { return _newPosition.Y; }
            set { value = _newPosition.Y; }
        }
        public double CurrentZ
        {
            get { return _newPosition.Z; }
            set { value = _newPosition.Z; }
        }

        #region overrides
        /// <summary>
        /// Initial coordinate of node
        /// </summary>
        public double X
        {
            // Returns the original coordinate, not the relaxed one; the empty setter ignores
            // writes, so these always match the wrapped node.
            get { return _originalNode.X; }
            set { }
        }
        public double Y
        {
            get { return _originalNode.Y; }
            set { }
        }
        public double Z
        {
            get { return _originalNode.Z; }
            set { }
        }
        #endregion

        public double Length
        {
            get { return _originalNode.Length; }
        }

        #region operators
        /// <summary>
        /// Subtracts the original nodes, so the result depends only on the initial positions,
        /// however far either node has moved.
        /// </summary>
        public static EmuVector operator -(RelaxNode point1, RelaxNode point2)
        {
            return new EmuVector(point1._originalNode - point2._originalNode);
        }

        public override string ToString()
        {
            // Shows the current position, not the original one.
            return _newPosition.ToString();
        }

        #endregion
        /// <summary>
        /// Gets the node coordinate in the specified direction
        /// </summary>
        /// <param name="axis">0 for X; 1 for Y; 2 for Z</param>
        public double GetCoordinate(int axis)
        {
            return GeometryUtilities.GetCoordinate(this, axis);
        }

    }
}
