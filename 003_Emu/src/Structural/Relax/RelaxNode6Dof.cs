/*
 * Extends the translational node with three rotations held in a RotationalDofs object, whose plane
 * is the node's local frame. PreProcess builds that frame from the summed end frames of adjacent
 * beams, then sets the masses from beam stiffnesses along with the step cap. Each step, the
 * integrator handles translations and then rotations. The angles it produces sit in RotDof.NewRot
 * until PostProcess turns them into one rotation and applies it to the node frame and to the
 * matching end of each adjacent beam. ResetForces clears moments and pending angles along with
 * forces.
 */
using System;
using System.Linq;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Elements;
using Emu.Geometry;
using Emu.Structural.Relax.Integration;

namespace Emu.Structural.Relax
{
    /// <summary>
    /// Relaxing node with 6 degrees of freedom
    /// </summary>



    public class RelaxNode6Dof : RelaxNode3Dof
    {
        /// <summary>
        /// Holds the local frame, pending angles and moments; created in the constructor so it
        /// exists before PreProcess.
        /// </summary>
        RotationalDofs _rotDof;
        private double _distRot;
        /// <summary>
        /// Frame at setup time, stored by InitialiseCoordSystem; CurrentCS changes as rotations are
        /// applied.
        /// </summary>
        private EmuPlane _initCS;

        #region public properties

        public RotationalDofs RotDof
        {
            get { return _rotDof; }
        }
        #endregion

        #region ctor
        public RelaxNode6Dof(Node innerNode)
            : base(innerNode)
        {
            this.Initialise();
        }
        #region setup
        public void Initialise()
        {
            this._rotDof = new RotationalDofs();
        }

        public void InitialiseCoordSystem(RotationalDofs rotDofs)
        {
            EmuVector xAxis = new EmuVector(0.0, 0.0, 0.0);
            EmuVector yAxis = new EmuVector(0.0, 0.0, 0.0);
            EmuPlane localCoordinateSystem;
            // Sums the x and y axes of each adjacent beam's frame at this node's end; the node is
            // the start end when it equals Nodes[0]. Non-beam elements are skipped, and with no
            // beams both sums stay zero. Example: x axes (1,0,0) and (0,1,0) sum to (1,1,0), which
            // unitizing turns into about (0.707, 0.707, 0).
            foreach (RelaxElement relaxElement in AdjacentElements)
            {
                if (relaxElement is RelaxBeam)
                {
                    RelaxBeam relaxBeam = relaxElement as RelaxBeam;
                    if (relaxBeam.Nodes[0].Equals(this))
                    {
                        localCoordinateSystem = relaxBeam.CoordinateSystem1;
                    }
                    else
                    {
                        localCoordinateSystem = relaxBeam.CoordinateSystem2;
                    }
                    xAxis += localCoordinateSystem.XAxis;
                    yAxis += localCoordinateSystem.YAxis;
                }
            }
            // The frame is placed at the initial position and unitized before InitialCS is built
            // from it, so InitialCS starts with the same unit axes.
            rotDofs.SetCoordSystem(new EmuPlane(this.InitialPosition, xAxis, yAxis));
            rotDofs.UnitizeCoordSystemVectors();

            InitialCS = new EmuPlane(rotDofs.CoordSys);
        }

        public EmuPlane InitialCS
        {
            get
            {
                return _initCS;
            }
            private set
            {
                _initCS = value;
            }
        }

        public EmuPlane CurrentCS
        {
            get
            {
                return _rotDof.CoordSys;
            }
            set
            {
                EmuPlane coordSys = value;
                _rotDof.SetCoordSystem(new EmuPlane(coordSys));
            }
        }

        #endregion

        #endregion

        #region public methods
        /// <summary>
        /// Translational mass is alpha times the summed axial stiffness E*A/L. Rotational mass adds
        /// the largest rotational term of each beam.
        /// </summary>
        public void CalcGsaFictiousMasses()
        {
            Double mTrans = 0.0;
            Double mRot = 0.0;

            Double alpha = 3;

            // Only RelaxBeam neighbours count; other element types add nothing to either mass.
            foreach (RelaxElement relElement in AdjacentElements)
            {
                if (relElement is RelaxBeam)
                {
                    RelaxBeam relBeam = relElement as RelaxBeam;
                    Double maxCompRot = 0.0;
                    // Example: E = 210000, A = 10, L = 1000 gives 2100, so a node with only this
                    // beam gets a translational mass of 3 × 2100 = 6300. The rotational term is
                    // the largest of 4EIx/L, 4EIy/L and J, and J enters as is, without E or L.
                    mTrans += relBeam.Material.E * relBeam.CrossSection.A / relBeam.InitialLength;
                    Double compRot1 = 4 * relBeam.Material.E * relBeam.CrossSection.Ix / relBeam.InitialLength;
                    Double compRot2 = 4 * relBeam.Material.E * relBeam.CrossSection.Iy / relBeam.InitialLength;
                    Double compRot3 = relBeam.CrossSection.J;

                    if (compRot1 > maxCompRot)
                    {
                        maxCompRot = compRot1;
                    }
                    if (compRot2 > maxCompRot)
                    {
                        maxCompRot = compRot2;
                    }
                    if (compRot3 > maxCompRot)
                    {
                        maxCompRot = compRot3;
                    }
                    mRot += maxCompRot;
                }
            }
            _transMass = alpha * mTrans;
            _rotMass = alpha * mRot;
        }

        public void CalcMass(double dt)
        {
            double maxM = 0;
            double maxIm = 0;

            // Unlike CalcGsaFictiousMasses, this keeps the largest beam term rather than a sum.
            // Every adjacent element must be a RelaxBeam, or the loop's cast throws.
            foreach (RelaxBeam be in AdjacentElements)
            {
                double M = be.Material.E * be.CrossSection.A / be.InitialLength;
                if (M > maxM)
                {
                    maxM = M;
                }
                double Im1 = 4 * be.Material.E * be.CrossSection.Ix / be.InitialLength;
                double Im2 = 4 * be.Material.E * be.CrossSection.Iy / be.InitialLength;
                double Im3 = be.CrossSection.J;
                if (Im1 > maxIm)
                {
                    maxIm = Im1;
                }
                if (Im2 > maxIm)
                {
                    maxIm = Im2;
                }
                if (Im3 > maxIm)
                {
                    maxIm = Im3;
                }
            }
            // Example: dt = 0.5 and maxM = 2100 give 0.25 × 2100 / 2 = 262.5.
            _transMass = Math.Pow(dt, 2) * maxM / 2;
            _rotMass = Math.Pow(dt, 2) * maxIm / 2;
        }

        public override void IntegrateTimeStep(IIntegrator integrator)
        {
            integrator.IntegrateTranslationalDofs(this);
            integrator.IntegrateRotationalDofs(this);
        }

        public override EmuPoint CurrentPosition
        {
            get
            {
                return base.CurrentPosition;
            }
            set
            {
                // The frame origin follows each position change, so the local frame stays centred
                // on the moving node.
                base.CurrentPosition = value;
                _rotDof.SetCoordSystemOrigin(value);
            }
        }
        /// <summary>
        /// Calculates the resulting rotation vector for a rotation first around the X axis, then around the new Y axis and finally around the new Z axis
        /// </summary>
        public EmuVector CalcRotationVector(EmuVector v1, EmuVector v2, EmuVector v3, double a1, double a2, double a3)
        {
            return EmuMath.CalcRotationVector(v1, v2, v3, a1, a2, a3);
        }

        public virtual void RotateCS(RotationalDofs rotDofs)
        {
            EmuVector xAxis = new EmuVector(1.0, 0, 0);
            EmuVector yAxis = new EmuVector(0, 1.0, 0);
            EmuVector zAxis = new EmuVector(0, 0, 1.0);
            // Starts from the global unit axes and reads the angles from NewRot in X, Y, Z order.
            EmuVector r = CalcRotationVector(xAxis, yAxis, zAxis, rotDofs.NewRot[0], rotDofs.NewRot[1], rotDofs.NewRot[2]);
            // A near-zero rotation skips the transform entirely, leaving all frames untouched.
            if (!r.IsTiny())
            {
                IMatrix<double> t = EmuMath.CalcTransformationMatrix(r);
                // The same matrix turns the node frame and, for each adjacent beam, the end frame
                // at this node, so the beam ends stay aligned with the node.
                rotDofs.TransformCoordSystem(t);
                foreach (RelaxElement adjElement in AdjacentElements)
                {
                    if (adjElement is RelaxBeam)
                    {
                        RelaxBeam localBeam = adjElement as RelaxBeam;
                        if (localBeam.Nodes[0].Equals(this))
                        {
                            localBeam.TransformStartCoordinateSystem(t);
                        }
                        else
                        {
                            localBeam.TransformEndCoordinateSystem(t);
                        }
                    }
                }
            }
        }

        public override void PostProcess()
        {
            // Applies the angles gathered during the step. It has to run before ResetForces clears
            // NewRot, or the rotation is lost.
            RotateCS(_rotDof);
        }

        public override void ResetForces()
        {
            base.ResetForces();
            ResetRotational();
        }

        protected virtual void ResetRotational()
        {
            ResetRotational(this._rotDof);
        }

        protected void ResetRotational(RotationalDofs rotDof)
        {
            rotDof.InternalMoment = new EmuVector(0.0, 0.0, 0.0);
            rotDof.ExternalMoment = new EmuVector(0.0, 0.0, 0.0);
            // The angles are cleared inside the existing array, so anything holding a reference to
            // NewRot sees the zeros.
            rotDof.NewRot[0] = 0.0;
            rotDof.NewRot[1] = 0.0;
            rotDof.NewRot[2] = 0.0;
        }
        /// <summary>
        /// The cap is 0.02π rad, about 0.0628. Component sizes are compared, and all three are
        /// scaled by the largest one, keeping their ratio.
        /// </summary>
        public EmuVector StabilityControlRotation(EmuVector vec)
        {
            // Example: (0.1, 0.05, 0) exceeds the cap on X, and the factor 0.0628 / 0.1 ≈ 0.628
            // gives about (0.0628, 0.0314, 0). A vector within the cap on every component is
            // returned unscaled.
            _distRot = Math.PI * 0.02;
            if ((Math.Abs(vec.X) > _distRot) || (Math.Abs(vec.Y) > _distRot) || (Math.Abs(vec.Z) > _distRot))
            {
                double maxMove = -1000000;
                maxMove = Math.Max(maxMove, Math.Abs(vec.X));
                maxMove = Math.Max(maxMove, Math.Abs(vec.Y));
                maxMove = Math.Max(maxMove, Math.Abs(vec.Z));
                double factor = _distRot / maxMove;
                vec.X *= factor;
                vec.Y *= factor;
                vec.Z *= factor;
            }
            return vec;
        }

        public override void PreProcess(double dt)
        {
            // The frame is set first. The base then computes 2 × stiffness as the mass and sets
            // the step cap, and CalcGsaFictiousMasses overwrites that translational mass, so its
            // values are the ones kept.
            InitialiseCoordSystem(this._rotDof);
            base.PreProcess(dt);
            CalcGsaFictiousMasses();
            CalcStabilityLimit();

        }

        /// <summary>
        /// Each setter writes one pending angle into NewRot; PostProcess applies it and ResetForces
        /// clears it.
        /// </summary>
        public virtual void SetRotationX(double x)
        {
            _rotDof.NewRot[0] = x;
        }
        public virtual void SetRotationY(double y)
        {
            _rotDof.NewRot[1] = y;
        }
        public virtual void SetRotationZ(double z)
        {
            _rotDof.NewRot[2] = z;
        }

        public override void AddExternalLoad(ForceVector force)
        {
            base.AddExternalLoad(force);
            // Moments accumulate on the rotational DOFs until ResetForces clears them.
            this.RotDof.ExternalMoment += new EmuVector(force.Moment);
        }

        #endregion

    }
}
