/*
 * Represents a 4x4 matrix of doubles that moves, turns, scales, mirrors or flattens 3D points and
 * vectors. The sixteen entries are held row by row, and points are multiplied as homogeneous
 * column vectors. The static factories build simple matrices and chain them with the * operator,
 * and the rightmost factor acts on a point first. Equality, hashing, ordering, text and
 * float-array output each read all sixteen entries. The helpers at the end apply one matrix to a
 * bounding box or to a set of points through those types' own Transform methods.
 */
using Emu;
using Emu.Mathematics;
using System.Collections.Generic;
using System;

using Emu.Geometry.Structs;

namespace Emu.Geometry
{
    /// <summary>
    /// A value type, so assignments copy all sixteen entries. A default-constructed Transform is
    /// all zeros, not Identity; use Identity or the diagonal constructor for a starting matrix.
    /// </summary>
    public struct Transform : IComparable<Transform>, IEquatable<Transform>
    {

        /// <summary>
        /// Field m_rc is the entry at row r, column c. The translation factories put the offset in
        /// m_03, m_13 and m_23, and the bottom row m_30..m_33 feeds the homogeneous w used when a
        /// point is transformed.
        /// </summary>
        internal double m_00;
        internal double m_01;
        internal double m_02;
        internal double m_03;
        internal double m_10;
        internal double m_11;
        internal double m_12;
        internal double m_13;
        internal double m_20;
        internal double m_21;
        internal double m_22;
        internal double m_23;
        internal double m_30;
        internal double m_31;
        internal double m_32;
        internal double m_33;

        /// <summary>
        /// Only the four diagonal entries are set; the other twelve keep the default zero.
        /// </summary>
        public static Transform Identity { get { return new Transform() { m_00 = 1, m_11 = 1, m_22 = 1, m_33 = 1 }; } }
        /// <summary>
        /// Every one of the sixteen entries gets EmuMath.UnsetValue, including the bottom row.
        /// </summary>
        public static Transform Unset { get { return new Transform() { m_00 = EmuMath.UnsetValue, m_01 = EmuMath.UnsetValue, m_02 = EmuMath.UnsetValue, m_03 = EmuMath.UnsetValue, m_10 = EmuMath.UnsetValue, m_11 = EmuMath.UnsetValue, m_12 = EmuMath.UnsetValue, m_13 = EmuMath.UnsetValue, m_20 = EmuMath.UnsetValue, m_21 = EmuMath.UnsetValue, m_22 = EmuMath.UnsetValue, m_23 = EmuMath.UnsetValue, m_30 = EmuMath.UnsetValue, m_31 = EmuMath.UnsetValue, m_32 = EmuMath.UnsetValue, m_33 = EmuMath.UnsetValue }; } }

        /// <summary>
        /// These properties read and write the matching field directly; the digits give row, then
        /// column.
        /// </summary>
        public double M00 { get { return this.m_00; } set { this.m_00 = value; } }
        public double M01 { get { return this.m_01; } set { this.m_01 = value; } }
        public double M02 { get { return this.m_02; } set { this.m_02 = value; } }
        public double M03 { get { return this.m_03; } set { this.m_03 = value; } }

        public double M10 { get { return this.m_10; } set { this.m_10 = value; } }
        public double M11 { get { return this.m_11; } set { this.m_11 = value; } }
        public double M12 { get { return this.m_12; } set { this.m_12 = value; } }
        public double M13 { get { return this.m_13; } set { this.m_13 = value; } }

        public double M20 { get { return this.m_20; } set { this.m_20 = value; } }
        public double M21 { get { return this.m_21; } set { this.m_21 = value; } }
        public double M22 { get { return this.m_22; } set { this.m_22 = value; } }
        public double M23 { get { return this.m_23; } set { this.m_23 = value; } }

        public double M30 { get { return this.m_30; } set { this.m_30 = value; } }
        public double M31 { get { return this.m_31; } set { this.m_31 = value; } }
        public double M32 { get { return this.m_32; } set { this.m_32 = value; } }
        public double M33 { get { return this.m_33; } set { this.m_33 = value; } }

        /// <summary>
        /// Row and column must each lie in 0..3, or IndexOutOfRangeException is thrown before any
        /// entry is read. For example, this[1, 3] is m_13, the Y offset of a translation.
        /// </summary>
        public double this[int row, int column]
        {
            get
            {
                if (row < 0) throw new IndexOutOfRangeException("Row can not be less than zero." );
                if (row > 3) throw new IndexOutOfRangeException("Row can not be greater than three."  );
                if (column < 0) throw new IndexOutOfRangeException("Column can not be less than zero."  );
                if (column > 3) throw new IndexOutOfRangeException("Column can not be greater than three."  );

                if (row == 0)
                {
                    if (column == 0) return m_00;
                    else if (column == 1) return m_01;
                    else if (column == 2) return m_02;
                    else if (column == 3) return m_03;
                }
                else if (row == 1)
                {
                    if (column == 0) return m_10;
                    else if (column == 1) return m_11;
                    else if (column == 2) return m_12;
                    else if (column == 3) return m_13;
                }
                else if (row == 2)
                {
                    if (column == 0) return m_20;
                    else if (column == 1) return m_21;
                    else if (column == 2) return m_22;
                    else if (column == 3) return m_23;
                }
                else if (row == 3)
                {
                    if (column == 0) return m_30;
                    else if (column == 1) return m_31;
                    else if (column == 2) return m_32;
                    else if (column == 3) return m_33;
                }
                // Every pair in 0..3 returns in one of the branches above, so this throw is
                // reached only if those branches and the range checks fall out of step.
                throw new IndexOutOfRangeException("Something's gone seriously wrong here. A row and column got passed to the matrix that weren't checked and not caught."  );
            }
            set
            {
                // The setter keeps the same range checks as the getter, so a bad index stores
                // nothing.
                if (row < 0 ) throw new IndexOutOfRangeException("Row can not be less than zero."  );
                if (row > 3) throw new IndexOutOfRangeException("Row can not be greater than three."  );
                if (column < 0) throw new IndexOutOfRangeException("Column can not be less than zero."  );
                if (column > 3) throw new IndexOutOfRangeException("Column can not be greater than three."  );

                if (row == 0)
                {
                    if (column == 0) m_00 = value;
                    else if (column == 1) m_01 = value;
                    else if (column == 2) m_02 = value;
                    else if (column == 3) m_03 = value;
                    return;
                }
                else if (row == 1)
                {
                    if (column == 0) m_10 = value;
                    else if (column == 1) m_11 = value;
                    else if (column == 2) m_12 = value;
                    else if (column == 3) m_13 = value;
                    return;
                }
                else if (row == 2)
                {
                    if (column == 0) m_20 = value;
                    else if (column == 1) m_21 = value;
                    else if (column == 2) m_22 = value;
                    else if (column == 3) m_23 = value;
                    return;
                }
                else if (row == 3)
                {
                    if (column == 0) m_30 = value;
                    else if (column == 1) m_31 = value;
                    else if (column == 2) m_32 = value;
                    else if (column == 3) m_33 = value;
                    return;
                }
                return;
            }
        }

        /// <summary>
        /// The : this() call zeroes every field first. The three diagonal entries then get the
        /// argument, while m_33 stays 1 so the matrix keeps an affine bottom row. For example, new
        /// Transform(2) maps (1, 1, 1) to (2, 2, 2) with w = 1.
        /// </summary>
        public Transform(double diagonalValue) : this()
        {
            m_00 = diagonalValue;
            m_11 = diagonalValue;
            m_22 = diagonalValue;
            m_33 = 1.0;
        }

        public static Transform Translation(EmuVector motion)
        {
            return Translation(motion.X, motion.Y, motion.Z);
        }

        /// <summary>
        /// The offsets sit in the last column, so with w = 1 a point (x, y, z) maps to (x + dx, y +
        /// dy, z + dz). Vectors are unchanged, because the vector operator skips that column.
        /// </summary>
        public static Transform Translation(double dx, double dy, double dz)
        {
            Transform rc = Identity;
            rc.m_03 = dx;
            rc.m_13 = dy;
            rc.m_23 = dz;
            // Identity already set m_33 to 1. This repeats it so the matrix stays affine.
            rc.m_33 = 1.0;
            return rc;
        }

        /// <summary>
        /// Builds a plane through the anchor with world X and Y axes and scales equally along all
        /// three directions, so the anchor stays fixed.
        /// </summary>
        public static Transform Scale(EmuPoint anchor, double scaleFactor)
        {
            return Scale(new EmuPlane(anchor, new EmuVector(1, 0, 0), new EmuVector(0, 1, 0)), scaleFactor, scaleFactor, scaleFactor);
        }

        /// <summary>
        /// Read the product right to left. t0 moves the plane origin to the world origin, r1 turns
        /// the plane axes onto world X, Y, Z, sc scales along those, r0 turns them back, and t1
        /// restores the origin. The rotations are applied in the reverse order of their names, r1
        /// before sc and r0 after it.
        /// </summary>
        public static Transform Scale(EmuPlane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            Transform t0 = Translation(EmuPoint.Origin - plane.Origin);
            EmuPlane wp = EmuPlane.WorldXY;
            Transform r0 = Rotation(wp.XAxis, wp.YAxis, wp.ZAxis, plane.XAxis, plane.YAxis, plane.ZAxis);
            Transform sc = Identity;
            sc[0, 0] = xScaleFactor;
            sc[1, 1] = yScaleFactor;
            sc[2, 2] = zScaleFactor;
            Transform r1 = Rotation(plane.XAxis, plane.YAxis, plane.ZAxis, wp.XAxis, wp.YAxis, wp.ZAxis);
            Transform t1 = Translation(plane.Origin - EmuPoint.Origin);

            return t1 * r0 * sc * r1 * t0;
        }
        /// <summary>
        /// Builds the axis-angle rotation from a given sine and cosine, wrapped between two
        /// translations so that rotationCenter stays fixed. The pair is not checked, so callers
        /// must pass sin and cos of one angle. For example, axis (0, 0, 1) with sin 1 and cos 0
        /// gives m_01 = -1 and m_10 = 1, which turns (1, 0, 0) into (0, 1, 0).
        /// </summary>
        public static Transform Rotation(double sinAngle, double cosAngle, EmuVector rotationAxis, EmuPoint rotationCenter)
        {
            //first translate to origin
            Transform r0 = Translation(EmuPoint.Origin - rotationCenter);

            // The formula below assumes a unit axis; with a longer axis its entries would also
            // scale the points.
            rotationAxis.Unitize();

            //then axis/angle rotation
            Transform xftm = new Transform()
            {
                m_00 = cosAngle + rotationAxis.X * rotationAxis.X * (1 - cosAngle),
                m_01 = rotationAxis.X * rotationAxis.Y * (1 - cosAngle) - rotationAxis.Z * sinAngle,
                m_02 = rotationAxis.X * rotationAxis.Z * (1 - cosAngle) + rotationAxis.Y * sinAngle,

                m_10 = rotationAxis.Y * rotationAxis.X * (1 - cosAngle) + rotationAxis.Z * sinAngle,
                m_11 = cosAngle + rotationAxis.Y * rotationAxis.Y * (1 - cosAngle),
                m_12 = rotationAxis.Y * rotationAxis.Z * (1 - cosAngle) - rotationAxis.X * sinAngle,

                m_20 = rotationAxis.Z * rotationAxis.X * (1 - cosAngle) - rotationAxis.Y * sinAngle,
                m_21 = rotationAxis.Z * rotationAxis.Y * (1 - cosAngle) + rotationAxis.X * sinAngle,
                m_22 = cosAngle + rotationAxis.Z * rotationAxis.Z * (1 - cosAngle),

                m_33 = 1.0
            };

            //then translate back
            return Translation(rotationCenter - EmuPoint.Origin) * xftm * r0;
        }
        /// <summary>
        /// A turn in the XY plane about a line parallel to world Z through rotationCenter.
        /// </summary>
        public static Transform Rotation(double angleRadians, EmuPoint rotationCenter)
        {
            return Rotation(angleRadians, new EmuVector(0, 0, 1), rotationCenter);
        }
        /// <summary>
        /// Converts the angle once to sine and cosine and hands both to the sin/cos overload.
        /// </summary>
        public static Transform Rotation(double angleRadians, EmuVector rotationAxis, EmuPoint rotationCenter)
        {
            return Rotation(Math.Sin(angleRadians), Math.Cos(angleRadians), rotationAxis, rotationCenter);
        }
        public static Transform Rotation(EmuVector startDirection, EmuVector endDirection, EmuPoint rotationCenter)
        {
            // Each direction is unitized only when its length is off from 1 by more than the fixed
            // tolerance, and the copy is then written back. A direction close enough to unit
            // length is used as given.
            if (Math.Abs(startDirection.Length - 1) > 1.490116119385e-08)
            {
                var unitized = startDirection;
                unitized.Unitize();
                startDirection = unitized;
            }
            if (Math.Abs(endDirection.Length - 1) > 1.490116119385e-08)
            {
                var unitized = endDirection;
                unitized.Unitize();
                endDirection = unitized;
            }

            // The dot product of two unit vectors and the length of their cross product are the
            // cosine and sine of the angle between them.
            double cos = endDirection * startDirection;
            // The axis is start × end, so by the right-hand rule the result turns start toward
            // end. For example, start (1, 0, 0) and end (0, 1, 0) give cos 0, axis (0, 0, 1) and
            // sin 1, which is a quarter turn about Z.
            EmuVector axis = EmuVector.CrossProduct(startDirection, endDirection);
            double sin = axis.Length;

            // A zero or non-unitizable cross product means the directions are parallel or opposite
            // and give no unique axis. Any perpendicular axis is used instead, with no turn or a
            // half turn as the sign of the dot product gives.
            if (0.0 == sin || !axis.Unitize())
            {
                axis.PerpendicularTo(startDirection);
                axis.Unitize();
                sin = 0;
                // For start (1, 0, 0) and end (-1, 0, 0) the cross product is zero and the dot
                // product is -1, so the result is a half turn about the perpendicular axis.
                cos = (cos < 0.0) ? -1.0 : 1.0;
            }

            return Rotation(sin, cos, axis, rotationCenter);
        }
        /// <summary>
        /// Matrix a has rows x0, y0, z0 and matrix b has columns x1, y1, z1. For orthonormal
        /// frames, a sends x0 to (1, 0, 0) and b sends (1, 0, 0) to x1, so b * a carries each start
        /// axis onto the matching end axis. Inputs are not orthonormalized here.
        /// </summary>
        public static Transform Rotation(EmuVector x0, EmuVector y0, EmuVector z0, EmuVector x1, EmuVector y1, EmuVector z1)
        {
            // Filled through the indexer starting from zeros, so only the 3x3 block and m_33 are
            // nonzero.
            Transform a = new Transform();
            a[0, 0] = x0.X;
            a[0, 1] = x0.Y;
            a[0, 2] = x0.Z;

            a[1, 0] = y0.X;
            a[1, 1] = y0.Y;
            a[1, 2] = y0.Z;

            a[2, 0] = z0.X;
            a[2, 1] = z0.Y;
            a[2, 2] = z0.Z;

            a[3, 3] = 1;

            // Here the end axes go in as columns, which makes this the transpose of how a was
            // filled.
            Transform b = new Transform()
            {
                m_00 = x1.X,
                m_10 = x1.Y,
                m_20 = x1.Z,
                m_01 = y1.X,
                m_11 = y1.Y,
                m_21 = y1.Z,
                m_02 = z1.X,
                m_12 = z1.Y,
                m_22 = z1.Z,
                m_33 = 1
            };

            return b * a;
        }

        /// <summary>
        /// Delegates through a plane built from the point and the normal.
        /// </summary>
        public static Transform Mirror(EmuPoint pointOnMirrorPlane, EmuVector normalToMirrorPlane)
        {
            return Mirror(new EmuPlane(pointOnMirrorPlane, normalToMirrorPlane));
        }
        /// <summary>
        /// A reflection I - 2nnᵀ with translation -2dn, built from the plane equation (a, b, c, d).
        /// It reflects correctly only when (a, b, c) has unit length. For example, (0, 0, 1, -5)
        /// gives m_22 = -1 and m_23 = 10, so z = 3 maps to z = 7.
        /// </summary>
        public static Transform Mirror(EmuPlane mirrorPlane)
        {
            double[] equation = mirrorPlane.PlaneEquation;
            double a = equation[0];
            double b = equation[1];
            double c = equation[2];
            double d = equation[3];

            return new Transform()
            {
                m_00 = 1 - 2 * a * a,
                m_01 = -2 * a * b,
                m_02 = -2 * a * c,
                m_03 = -2 * a * d,

                m_10 = -2 * a * b,
                m_11 = 1 - 2 * b * b,
                m_12 = -2 * b * c,
                m_13 = -2 * b * d,

                m_20 = -2 * a * c,
                m_21 = -2 * b * c,
                m_22 = 1 - 2 * c * c,
                m_23 = -2 * c * d,

                m_33 = 1
            };
        }
        /// <summary>
        /// Orthogonal projection onto the plane: P = I - n nᵀ with translation (n·o) n = -d n, where
        /// n = (a, b, c) is the unit normal and d = -(n·o) from the plane equation.
        /// </summary>
        public static Transform PlanarProjection(EmuPlane plane)
        {
            // With (a, b, c, d) = (0, 0, 1, -5), m_22 becomes 0 and m_23 becomes 5, so every point
            // lands at z = 5 with its x and y unchanged.
            double[] equation = plane.PlaneEquation;
            double a = equation[0];
            double b = equation[1];
            double c = equation[2];
            double d = equation[3];

            return new Transform()
            {
                m_00 = 1 - a * a,
                m_01 = -a * b,
                m_02 = -a * c,
                m_03 = -a * d,

                m_10 = -a * b,
                m_11 = 1 - b * b,
                m_12 = -b * c,
                m_13 = -b * d,

                m_20 = -a * c,
                m_21 = -b * c,
                m_22 = 1 - c * c,
                m_23 = -c * d,

                m_33 = 1
            };
        }
        /// <summary>
        /// Another name for PlaneToPlane, with the same result.
        /// </summary>
        public static Transform ChangeBasis(EmuPlane plane0, EmuPlane plane1) { return PlaneToPlane(plane0, plane1); }
        /// <summary>
        /// Applied right to left: the plane0 origin moves to the world origin, the plane0 axes turn
        /// onto the plane1 axes, and the result moves to the plane1 origin. So plane0's origin maps
        /// exactly to plane1's origin.
        /// </summary>
        public static Transform PlaneToPlane(EmuPlane plane0, EmuPlane plane1)
        {
            Transform t0 = Translation(EmuPoint.Origin - plane0.Origin);
            Transform r0 = Rotation(plane0.XAxis, plane0.YAxis, plane0.ZAxis, plane1.XAxis, plane1.YAxis, plane1.ZAxis);
            return Translation(plane1.Origin - EmuPoint.Origin) * r0 * t0;
        }
        /// <summary>
        /// Both planes sit at the world origin, built from the X and Y basis vectors. The two
        /// translations in PlaneToPlane are therefore zero moves, and only the rotation part
        /// remains.
        /// </summary>
        public static Transform ChangeBasis(EmuVector initialBasisX, EmuVector initialBasisY, EmuVector initialBasisZ, EmuVector finalBasisX, EmuVector finalBasisY, EmuVector finalBasisZ)
        {
            EmuPlane initial = new EmuPlane(EmuPoint.Origin, initialBasisX, initialBasisY);
            EmuPlane final = new EmuPlane(EmuPoint.Origin, finalBasisX, finalBasisY);

            return PlaneToPlane(initial, final);
        }

        /// <summary>
        /// Compares the entries exactly, with no tolerance. A NaN entry makes two matrices unequal
        /// even to themselves, while 0.0 and -0.0 compare equal.
        /// </summary>
        public static bool operator ==(Transform a, Transform b)
        {
            return
              a.m_00 == b.m_00 && a.m_01 == b.m_01 && a.m_02 == b.m_02 && a.m_03 == b.m_03 &&
              a.m_10 == b.m_10 && a.m_11 == b.m_11 && a.m_12 == b.m_12 && a.m_13 == b.m_13 &&
              a.m_20 == b.m_20 && a.m_21 == b.m_21 && a.m_22 == b.m_22 && a.m_23 == b.m_23 &&
              a.m_30 == b.m_30 && a.m_31 == b.m_31 && a.m_32 == b.m_32 && a.m_33 == b.m_33;
        }
        /// <summary>
        /// Written as the exact negation of ==: true as soon as any one entry differs.
        /// </summary>
        public static bool operator !=(Transform a, Transform b)
        {
            return
              a.m_00 != b.m_00 || a.m_01 != b.m_01 || a.m_02 != b.m_02 || a.m_03 != b.m_03 ||
              a.m_10 != b.m_10 || a.m_11 != b.m_11 || a.m_12 != b.m_12 || a.m_13 != b.m_13 ||
              a.m_20 != b.m_20 || a.m_21 != b.m_21 || a.m_22 != b.m_22 || a.m_23 != b.m_23 ||
              a.m_30 != b.m_30 || a.m_31 != b.m_31 || a.m_32 != b.m_32 || a.m_33 != b.m_33;
        }
        /// <summary>
        /// A standard row-by-column product. Since points are column vectors, (a * b) * p applies b
        /// first and then a; for example, Translation(...) * r applies r, then the move.
        /// </summary>
        public static Transform operator *(Transform a, Transform b)
        {
            return new Transform()
            {
                m_00 = a.m_00 * b.m_00 + a.m_01 * b.m_10 + a.m_02 * b.m_20 + a.m_03 * b.m_30,
                m_01 = a.m_00 * b.m_01 + a.m_01 * b.m_11 + a.m_02 * b.m_21 + a.m_03 * b.m_31,
                m_02 = a.m_00 * b.m_02 + a.m_01 * b.m_12 + a.m_02 * b.m_22 + a.m_03 * b.m_32,
                m_03 = a.m_00 * b.m_03 + a.m_01 * b.m_13 + a.m_02 * b.m_23 + a.m_03 * b.m_33,
                m_10 = a.m_10 * b.m_00 + a.m_11 * b.m_10 + a.m_12 * b.m_20 + a.m_13 * b.m_30,
                m_11 = a.m_10 * b.m_01 + a.m_11 * b.m_11 + a.m_12 * b.m_21 + a.m_13 * b.m_31,
                m_12 = a.m_10 * b.m_02 + a.m_11 * b.m_12 + a.m_12 * b.m_22 + a.m_13 * b.m_32,
                m_13 = a.m_10 * b.m_03 + a.m_11 * b.m_13 + a.m_12 * b.m_23 + a.m_13 * b.m_33,
                m_20 = a.m_20 * b.m_00 + a.m_21 * b.m_10 + a.m_22 * b.m_20 + a.m_23 * b.m_30,
                m_21 = a.m_20 * b.m_01 + a.m_21 * b.m_11 + a.m_22 * b.m_21 + a.m_23 * b.m_31,
                m_22 = a.m_20 * b.m_02 + a.m_21 * b.m_12 + a.m_22 * b.m_22 + a.m_23 * b.m_32,
                m_23 = a.m_20 * b.m_03 + a.m_21 * b.m_13 + a.m_22 * b.m_23 + a.m_23 * b.m_33,
                m_30 = a.m_30 * b.m_00 + a.m_31 * b.m_10 + a.m_32 * b.m_20 + a.m_33 * b.m_30,
                m_31 = a.m_30 * b.m_01 + a.m_31 * b.m_11 + a.m_32 * b.m_21 + a.m_33 * b.m_31,
                m_32 = a.m_30 * b.m_02 + a.m_31 * b.m_12 + a.m_32 * b.m_22 + a.m_33 * b.m_32,
                m_33 = a.m_30 * b.m_03 + a.m_31 * b.m_13 + a.m_32 * b.m_23 + a.m_33 * b.m_33
            };
        }
        /// <summary>
        /// Computes the homogeneous w from the bottom row and divides by it when it is nonzero.
        /// Affine matrices give w = 1, so the result is unchanged. When w is 0 the coordinates are
        /// returned undivided.
        /// </summary>
        public static EmuPoint operator *(Transform m, EmuPoint p)
        {
            double x = p.X;
            double y = p.Y;
            double z = p.Z;
            EmuPoint rc = new EmuPoint();
            rc.X = m.m_00 * x + m.m_01 * y + m.m_02 * z + m.m_03;
            rc.Y = m.m_10 * x + m.m_11 * y + m.m_12 * z + m.m_13;
            rc.Z = m.m_20 * x + m.m_21 * y + m.m_22 * z + m.m_23;
            var w = m.m_30 * x + m.m_31 * y + m.m_32 * z + m.m_33;
            if (w != 0.0)
            {
                w = 1.0 / w;
                rc.X *= w;
                rc.Y *= w;
                rc.Z *= w;
            }
            return rc;
        }
        /// <summary>
        /// Vectors are directions and have no position, so the translation column (m_03, m_13, m_23) and
        /// the bottom row are both ignored.
        /// </summary>
        public static EmuVector operator *(Transform m, EmuVector v)
        {
            // Only the upper-left 3x3 block is used, so for example Translation(5, 0, 0) leaves
            // every vector as it was.
            double x = v.X;
            double y = v.Y;
            double z = v.Z;
            return new EmuVector
            {
                X = m.m_00 * x + m.m_01 * y + m.m_02 * z,
                Y = m.m_10 * x + m.m_11 * y + m.m_12 * z,
                Z = m.m_20 * x + m.m_21 * y + m.m_22 * z
            };
        }

        /// <summary>
        /// A named form of a * b, with the same order rule: b applies first.
        /// </summary>
        public static Transform Multiply(Transform a, Transform b) { return a * b; }

        /// <summary>
        /// Transforms the local copy rc and returns it, leaving the box work to
        /// EmuBoundingBox.Transform.
        /// </summary>
        public EmuBoundingBox TransformBoundingBox(EmuBoundingBox bbox)
        {
            EmuBoundingBox rc = bbox;
            rc.Transform(this);
            return rc;
        }
        /// <summary>
        /// Each point is read out, transformed and stored back at index i, so the list holds the
        /// result even when EmuPoint is a value type. Empty input gives an empty array.
        /// </summary>
        public EmuPoint[] TransformList(IEnumerable<EmuPoint> points)
        {
            List<EmuPoint> rc = new List<EmuPoint>(points);
            for (int i = 0; i < rc.Count; i++)
            {
                EmuPoint p = rc[i];
                p.Transform(this);
                rc[i] = p;
            }
            return rc.ToArray();
        }
        #region System.Object, System.IEquatable<Emu.Geometry.Transform>

        /// <summary>
        /// Only a boxed Transform can compare equal; any other object, or null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Transform) return Equals((Transform)obj);
            return false;
        }

        public bool Equals(Transform other)
        {
            return this == other;
        }

        /// <summary>
        /// XORs the sixteen entry hashes. Matrices that are equal entry by entry give equal hashes,
        /// which Equals relies on.
        /// </summary>
        public override int GetHashCode()
        {
            return
              m_00.GetHashCode() ^ m_01.GetHashCode() ^ m_02.GetHashCode() ^ m_03.GetHashCode() ^
              m_10.GetHashCode() ^ m_11.GetHashCode() ^ m_12.GetHashCode() ^ m_13.GetHashCode() ^
              m_20.GetHashCode() ^ m_21.GetHashCode() ^ m_22.GetHashCode() ^ m_23.GetHashCode() ^
              m_30.GetHashCode() ^ m_31.GetHashCode() ^ m_32.GetHashCode() ^ m_33.GetHashCode();
        }

        /// <summary>
        /// Writes four tab-separated rows, each ending in CRLF, using the invariant culture, so the
        /// decimal separator is always '.'.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.IFormatProvider fp = System.Globalization.CultureInfo.InvariantCulture;
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", m_00.ToString(fp), m_01.ToString(fp), m_02.ToString(fp), m_03.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", m_10.ToString(fp), m_11.ToString(fp), m_12.ToString(fp), m_13.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", m_20.ToString(fp), m_21.ToString(fp), m_22.ToString(fp), m_23.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", m_30.ToString(fp), m_31.ToString(fp), m_32.ToString(fp), m_33.ToString(fp));
            return sb.ToString();
        }

        #endregion
        /// <summary>
        /// Transposes the matrix.
        /// </summary>
        public Transform Transpose()
        {
            // The result starts at zero, but both loops cover all sixteen positions, so every
            // entry is overwritten with this[j, i].
            Transform rc = new Transform();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    rc[i, j] = this[j, i];
                }
            }

            return rc;
        }
        /// <summary>
        /// Retrieves the float array representing this transformation.
        /// </summary>
        public float[] ToFloatArray(bool rowDominant)
        {
            // With rowDominant true the entry at row i, column j goes to index i*4 + j, otherwise
            // to j*4 + i; for example, m_03 lands at index 3 or 12. The cast to float drops
            // precision.
            float[] rc = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double value = this[i, j];
                    if (rowDominant)
                    {
                        rc[(i * 4) + j] = (float)value;
                    }
                    else
                    {
                        rc[(j * 4) + i] = (float)value;
                    }
                }
            }
            return rc;
        }

        #region IComparable<Transform> Members

        /// <summary>
        /// Scans from m_33 backward through each row, up to row 0, and the first entry that differs
        /// decides the result. For example, Identity against Translation(1, 0, 0) first differs at
        /// m_03, where 0 &lt; 1, so the result is -1. A NaN fails both tests and counts as equal at
        /// its position.
        /// </summary>
        public int CompareTo(Transform other)
        {
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 3; j >= 0; j--)
                {
                    if (this[i, j] < other[i, j]) return -1;
                    else if (this[i, j] > other[i, j]) return 1;
                }
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// Returns a new list with each point transformed by xform; the pts list itself is only
        /// read.
        /// </summary>
        public static List<EmuPoint> TransformPointCollection(List<EmuPoint> pts, Transform xform)
        {
            List<EmuPoint> ept = new List<EmuPoint>();
            foreach (EmuPoint p in pts)
            {
                EmuPoint q = p;
                q.Transform(xform); ept.Add(q);
            }
            return ept;
        }
    }
}
