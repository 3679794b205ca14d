/*
 * Describes a support as six restraint flags held in one bool array, with indices 0 to 5 standing
 * for Tx, Ty, Tz, Rx, Ry and Rz. It also holds an optional point, the node it belongs to and its
 * index in the model. The flag properties read and write that array directly, so replacing the
 * array through Constraints changes what they report. Static helpers classify a set of six flags
 * as pinned, clamped or free.
 */
using Emu.Geometry.Structs;
using Emu.Geometry.Base;
using Emu.Geometry;
using Emu.Structural.Elements;
using System;

namespace Emu.Structural.Support
{
    // Support is 6 DOF. If pinned: fix the 3 trans dof.
    public class NodalSupport : ISupport, ICartesian
    {
        bool[] _constraintChecksArr;

        EmuVertex _internalPt;

        INode _nodeInModel;

        #region Constructors

        public NodalSupport()
            : this(new bool[6]) { }

        public NodalSupport(bool[] constraints)
        {
            InitializeSupport();
            // The passed array is stored as it is, so later changes, whether made to the array or
            // through Tx to Rz, are shared with the caller.
            Constraints = constraints;
        }

        public NodalSupport(EmuVertex internalPoint, bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
        {
            InitializeSupport();

            Tx = tX;
            Ty = tY;
            Tz = tZ;
            Rx = rX;
            Ry = rY;
            Rz = rZ;

            // The overload without a point passes null here, and X, Y, Z and Length then have no
            // point to read.
            InternalPoint = internalPoint;
        }

        public NodalSupport(bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
            : this(null, tX, tY, tZ, rX, rY, rZ)
        { }

        #endregion

        #region Private Methods

        void InitializeSupport()
        {
            // A fresh all-false array, so the flag setters in the constructors have storage to
            // write into.
            _constraintChecksArr = new bool[6];
        }

    #endregion

    #region Properties

    public bool[] Constraints
    {
      get { return _constraintChecksArr; }
      set
      {
        // Null passes this check and is stored, after which the flag properties have no array to
        // index. Any length other than six throws.
        if (value != null && value.Length != 6)
        {
          throw new Exception(Text.C53020403f12ea960.Ce3b52e395e82f123(764008792));
        }
        _constraintChecksArr = value;
      }
    }

        public int IndexInModel { get; set; }
        public bool Tx { get { return _constraintChecksArr[0]; } set { _constraintChecksArr[0] = value; } }
        public bool Ty { get { return _constraintChecksArr[1]; } set { _constraintChecksArr[1] = value; } }
        public bool Tz { get { return _constraintChecksArr[2]; } set { _constraintChecksArr[2] = value; } }
        public bool Rx { get { return _constraintChecksArr[3]; } set { _constraintChecksArr[3] = value; } }
        public bool Ry { get { return _constraintChecksArr[4]; } set { _constraintChecksArr[4] = value; } }
        public bool Rz { get { return _constraintChecksArr[5]; } set { _constraintChecksArr[5] = value; } }

        public EmuVertex InternalPoint { get { return _internalPt; } set { _internalPt = value; } }

        public INode NodeInModel { get { return _nodeInModel; } set { _nodeInModel = value; } }

        public double X { get { return _internalPt.X; } set { _internalPt.X = value; } }
        public double Y { get { return _internalPt.Y; } set { _internalPt.Y = value; } }
        public double Z { get { return _internalPt.Z; } set { _internalPt.Z = value; } }

        public int Index { get { return IndexInModel; } }

        public double Length { get { return InternalPoint.Length; } }

    #endregion

    #region Methods
    public double GetCoordinate(int axis)
    {
      return GeometryUtilities.GetCoordinate(this, axis);
    }

    #endregion

    #region static Methods

    public static bool IsSupportPinned(bool UX, bool UY, bool UZ, bool RX, bool RY, bool RZ)
        {
            // & binds tighter than &&, so this reads as (all translations fixed) && (no rotation
            // fixed). A mix such as only Tz fixed is neither pinned, clamped nor free.
            return UX & UY & UZ && !RX & !RY & !RZ;
        }
        public static bool IsSupportClamped(bool UX, bool UY, bool UZ, bool RX, bool RY, bool RZ)
        {
            return UX & UY & UZ && RX & RY & RZ;
        }
        public static bool IsSupportFree(bool UX, bool UY, bool UZ, bool RX, bool RY, bool RZ)
        {
            return !UX & !UY & !UZ && !RX & !RY & !RZ;
        }
        #endregion
    }
}
