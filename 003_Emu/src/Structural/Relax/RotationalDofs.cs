/*
 * Per-node rotational state: a local coordinate plane, three pending rotation angles, internal and
 * external moments, angular velocity and acceleration, the current rotation and a group number. It
 * holds the data and forwards frame operations to EmuPlane. RelaxNode6Dof fills and resets the
 * angles and moments and rotates the frame through TransformCoordSystem.
 */
using Emu.Geometry;
using Emu.Geometry.Structs;
using Emu.Mathematics;

namespace Emu.Structural.Relax
{
    public class RotationalDofs : Dofs
    {
        private EmuPlane _coordSys;
        private double[] _newRot;
        private EmuVector _internalMoment;
        private EmuVector _externalMoment;
        private EmuVector _accAngular;
        private EmuVector _velAngular;
        private EmuVector _currentRotation;
        private int _group;

        /// <summary>
        /// Starts with a new plane and three zero angles; the parameterless constructor sets the
        /// group to -1.
        /// </summary>
        public RotationalDofs(int groupIndex)
        {
            _coordSys = new EmuPlane();
            _newRot = new double[3];
            this.Group = groupIndex;
        }

        public RotationalDofs()
            : this(-1)
        {

        }

        /// <summary>
        /// Replaces all three axes of the stored plane without unitizing them.
        /// </summary>
        public void SetCoordSystVectors(EmuVector xVec, EmuVector yVec, EmuVector zVec)
        {
            _coordSys.XAxis = xVec;
            _coordSys.YAxis = yVec;
            _coordSys.ZAxis = zVec;
        }

        public EmuPlane CoordSys
        {
            get { return _coordSys; }
        }

        /// <summary>
        /// Replaces the stored plane; later origin, transform and unitize calls act on the stored
        /// one.
        /// </summary>
        public void SetCoordSystem(EmuPlane plane)
        {
            _coordSys = plane;
        }

        public void UnitizeCoordSystemVectors()
        {
            _coordSys.UnitizeVectors();
        }

        public void SetCoordSystemOrigin(EmuPoint pt)
        {
            this._coordSys.Origin = pt;
        }

        public void TransformCoordSystem(IMatrix<double> tM)
        {
            _coordSys.Transform(tM);
        }

        /// <summary>
        /// Indices 0, 1 and 2 hold the angles about X, Y and Z, as RelaxNode6Dof's SetRotationX/Y/Z
        /// write them and RotateCS reads them.
        /// </summary>
        public double[] NewRot
        {
            get { return _newRot; }
            set { _newRot = value; }
        }

        public EmuVector InternalMoment
        {
            get { return _internalMoment; }
            set { _internalMoment = value; }
        }

        public EmuVector ExternalMoment
        {
            get { return _externalMoment; }
            set { _externalMoment = value; }
        }

        public EmuVector AccelerationAngular
        {
            get { return _accAngular; }
            set { _accAngular = value; }
        }

        public EmuVector VelocityAngular
        {
            get { return _velAngular; }
            set { _velAngular = value; }
        }
        public EmuVector CurrentRotation
        {
            get { return _currentRotation; }
            set { _currentRotation = value; }
        }

        public int Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
            }
        }
    }
}
