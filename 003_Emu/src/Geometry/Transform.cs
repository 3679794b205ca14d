using Emu;
using Emu.Mathematics;
using System.Collections.Generic;
using System;

using Emu.Geometry.Structs;

namespace Emu.Geometry
{
    public struct Transform : IComparable<Transform>, IEquatable<Transform>
    {

        internal double qe;
        internal double qf;
        internal double qg;
        internal double qh;
        internal double qi;
        internal double qj;
        internal double qk;
        internal double ql;
        internal double qm;
        internal double qn;
        internal double qo;
        internal double qp;
        internal double qq;
        internal double qr;
        internal double qs;
        internal double qt;

        /// <summary>
        /// Identity is rebuilt on every access, so callers may modify the returned value freely.
        /// </summary>
        public static Transform Identity { get { return new Transform() { qe = 1, qj = 1, qo = 1, qt = 1 }; } }
        /// <summary>
        /// Every entry is set to the library's unset marker. This is distinct from the default
        /// struct, which is all zeros.
        /// </summary>
        public static Transform Unset { get { return new Transform() { qe = EmuMath.UnsetValue, qf = EmuMath.UnsetValue, qg = EmuMath.UnsetValue, qh = EmuMath.UnsetValue, qi = EmuMath.UnsetValue, qj = EmuMath.UnsetValue, qk = EmuMath.UnsetValue, ql = EmuMath.UnsetValue, qm = EmuMath.UnsetValue, qn = EmuMath.UnsetValue, qo = EmuMath.UnsetValue, qp = EmuMath.UnsetValue, qq = EmuMath.UnsetValue, qr = EmuMath.UnsetValue, qs = EmuMath.UnsetValue, qt = EmuMath.UnsetValue }; } }

        public double M00 { get { return this.qe; } set { this.qe = value; } }
        public double M01 { get { return this.qf; } set { this.qf = value; } }
        public double M02 { get { return this.qg; } set { this.qg = value; } }
        public double M03 { get { return this.qh; } set { this.qh = value; } }

        public double M10 { get { return this.qi; } set { this.qi = value; } }
        public double M11 { get { return this.qj; } set { this.qj = value; } }
        public double M12 { get { return this.qk; } set { this.qk = value; } }
        public double M13 { get { return this.ql; } set { this.ql = value; } }

        public double M20 { get { return this.qm; } set { this.qm = value; } }
        public double M21 { get { return this.qn; } set { this.qn = value; } }
        public double M22 { get { return this.qo; } set { this.qo = value; } }
        public double M23 { get { return this.qp; } set { this.qp = value; } }

        public double M30 { get { return this.qq; } set { this.qq = value; } }
        public double M31 { get { return this.qr; } set { this.qr = value; } }
        public double M32 { get { return this.qs; } set { this.qs = value; } }
        public double M33 { get { return this.qt; } set { this.qt = value; } }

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
                    if (column == 0) return qe;
                    else if (column == 1) return qf;
                    else if (column == 2) return qg;
                    else if (column == 3) return qh;
                }
                else if (row == 1)
                {
                    if (column == 0) return qi;
                    else if (column == 1) return qj;
                    else if (column == 2) return qk;
                    else if (column == 3) return ql;
                }
                else if (row == 2)
                {
                    if (column == 0) return qm;
                    else if (column == 1) return qn;
                    else if (column == 2) return qo;
                    else if (column == 3) return qp;
                }
                else if (row == 3)
                {
                    if (column == 0) return qq;
                    else if (column == 1) return qr;
                    else if (column == 2) return qs;
                    else if (column == 3) return qt;
                }
                // All out-of-range indices are rejected above, so this line is never reached.
                throw new IndexOutOfRangeException("Something's gone seriously wrong here. A row and column got passed to the matrix that weren't checked and not caught."  );
            }
            set
            {
                if (row < 0 ) throw new IndexOutOfRangeException("Row can not be less than zero."  );
                if (row > 3) throw new IndexOutOfRangeException("Row can not be greater than three."  );
                if (column < 0) throw new IndexOutOfRangeException("Column can not be less than zero."  );
                if (column > 3) throw new IndexOutOfRangeException("Column can not be greater than three."  );

                if (row == 0)
                {
                    if (column == 0) qe = value;
                    else if (column == 1) qf = value;
                    else if (column == 2) qg = value;
                    else if (column == 3) qh = value;
                    return;
                }
                else if (row == 1)
                {
                    if (column == 0) qi = value;
                    else if (column == 1) qj = value;
                    else if (column == 2) qk = value;
                    else if (column == 3) ql = value;
                    return;
                }
                else if (row == 2)
                {
                    if (column == 0) qm = value;
                    else if (column == 1) qn = value;
                    else if (column == 2) qo = value;
                    else if (column == 3) qp = value;
                    return;
                }
                else if (row == 3)
                {
                    if (column == 0) qq = value;
                    else if (column == 1) qr = value;
                    else if (column == 2) qs = value;
                    else if (column == 3) qt = value;
                    return;
                }
                // Unreachable after the range checks above, because every row branch returns.
                return;
            }
        }

        /// <summary>
        /// Only the three upper diagonal entries take the value; M33 stays 1. For example, new
        /// Transform(2) scales by 2 about the origin.
        /// </summary>
        public Transform(double diagonalValue) : this()
        {
            qe = diagonalValue;
            qj = diagonalValue;
            qo = diagonalValue;
            qt = 1.0;
        }

        public static Transform Translation(EmuVector motion)
        {
            return Translation(motion.X, motion.Y, motion.Z);
        }

        public static Transform Translation(double dx, double dy, double dz)
        {
            Transform rc = Identity;
            rc.qh = dx;
            rc.ql = dy;
            rc.qp = dz;
            // Identity already set qt to 1. This repeats it so the matrix stays affine.
            rc.qt = 1.0;
            return rc;
        }

        public static Transform Scale(EmuPoint anchor, double scaleFactor)
        {
            // A uniform scale about a point is a plane scale using world-aligned axes centred on
            // the anchor.
            return Scale(new EmuPlane(anchor, new EmuVector(1, 0, 0), new EmuVector(0, 1, 0)), scaleFactor, scaleFactor, scaleFactor);
        }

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

            // Reads right to left: move the plane origin to the world origin, rotate, scale along
            // world axes, rotate again, then move back to the plane origin.
            return t1 * r0 * sc * r1 * t0;
        }
        /// <summary>
        /// The caller supplies the sine and cosine directly. Nothing checks that sin² + cos² = 1;
        /// any other pair also scales the result.
        /// </summary>
        public static Transform Rotation(double sinAngle, double cosAngle, EmuVector rotationAxis, EmuPoint rotationCenter)
        {
            //first translate to origin
            Transform r0 = Translation(EmuPoint.Origin - rotationCenter);

            // The axis-angle formula below holds only for a unit axis. This is a local copy, so
            // the caller's vector is unchanged.
            rotationAxis.Unitize();

            //then axis/angle rotation
            Transform xftm = new Transform()
            {
                qe = cosAngle + rotationAxis.X * rotationAxis.X * (1 - cosAngle),
                qf = rotationAxis.X * rotationAxis.Y * (1 - cosAngle) - rotationAxis.Z * sinAngle,
                qg = rotationAxis.X * rotationAxis.Z * (1 - cosAngle) + rotationAxis.Y * sinAngle,

                qi = rotationAxis.Y * rotationAxis.X * (1 - cosAngle) + rotationAxis.Z * sinAngle,
                qj = cosAngle + rotationAxis.Y * rotationAxis.Y * (1 - cosAngle),
                qk = rotationAxis.Y * rotationAxis.Z * (1 - cosAngle) - rotationAxis.X * sinAngle,

                qm = rotationAxis.Z * rotationAxis.X * (1 - cosAngle) - rotationAxis.Y * sinAngle,
                qn = rotationAxis.Z * rotationAxis.Y * (1 - cosAngle) + rotationAxis.X * sinAngle,
                qo = cosAngle + rotationAxis.Z * rotationAxis.Z * (1 - cosAngle),

                qt = 1.0
            };

            //then translate back
            Transform rc = Translation(rotationCenter - EmuPoint.Origin) * xftm * r0;
            return rc;
        }
        public static Transform Rotation(double angleRadians, EmuPoint rotationCenter)
        {
            return Rotation(angleRadians, new EmuVector(0, 0, 1), rotationCenter);
        }
        public static Transform Rotation(double angleRadians, EmuVector rotationAxis, EmuPoint rotationCenter)
        {
            return Rotation(Math.Sin(angleRadians), Math.Cos(angleRadians), rotationAxis, rotationCenter);
        }
        public static Transform Rotation(EmuVector startDirection, EmuVector endDirection, EmuPoint rotationCenter)
        {
            // Only vectors whose length is off by more than about the square root of double
            // epsilon are rescaled. Near-unit input is used as given.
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
            // cosine and sine of the angle between them, in that order.
            double sin = endDirection * startDirection;
            EmuVector axis = EmuVector.CrossProduct(startDirection, endDirection);
            double cos = axis.Length;

            // A zero or non-unitizable cross product means the directions are parallel or opposite
            // and give no unique axis. Any perpendicular axis is used instead, with a quarter-turn
            // pair of values whose sign follows the dot product.
            if (0.0 == cos || !axis.Unitize())
            {
                axis.PerpendicularTo(startDirection);
                axis.Unitize();
                cos = 0;
                sin = (sin < 0.0) ? -1.0 : 1.0;
            }

            return Rotation(cos, sin, axis, rotationCenter);
        }
        /// <summary>
        /// Matrix a holds the start axes as rows and b holds the end axes as columns. b * a
        /// therefore maps x0 to x1, y0 to y1 and z0 to z1 when both frames are orthonormal.
        /// </summary>
        public static Transform Rotation(EmuVector x0, EmuVector y0, EmuVector z0, EmuVector x1, EmuVector y1, EmuVector z1)
        {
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

            Transform b = new Transform()
            {
                qe = x1.X,
                qi = x1.Y,
                qm = x1.Z,
                qf = y1.X,
                qj = y1.Y,
                qn = y1.Z,
                qg = z1.X,
                qk = z1.Y,
                qo = z1.Z,
                qt = 1
            };

            return b * a;
        }

        public static Transform Mirror(EmuPoint pointOnMirrorPlane, EmuVector normalToMirrorPlane)
        {
            return Mirror(new EmuPlane(pointOnMirrorPlane, normalToMirrorPlane));
        }
        public static Transform Mirror(EmuPlane mirrorPlane)
        {
            // The reflection formula I - 2nnᵀ, with a translation of -2dn, assumes a, b, c form a
            // unit normal in the plane equation ax + by + cz + d = 0.
            double[] equation = mirrorPlane.PlaneEquation;
            double a = equation[0];
            double b = equation[1];
            double c = equation[2];
            double d = equation[3];

            return new Transform()
            {
                qe = 1 - 2 * a * a,
                qf = -2 * a * b,
                qg = -2 * a * c,
                qh = -2 * a * d,

                qi = -2 * a * b,
                qj = 1 - 2 * b * b,
                qk = -2 * b * c,
                ql = -2 * b * d,

                qm = -2 * a * c,
                qn = -2 * b * c,
                qo = 1 - 2 * c * c,
                qp = -2 * c * d,

                qt = 1
            };
        }
        /// <summary>
        /// Orthogonal projection onto the plane: P = I - n nᵀ with translation (n·o) n = -d n, where
        /// n = (a, b, c) is the unit normal and d = -(n·o) from the plane equation.
        /// </summary>
        public static Transform PlanarProjection(EmuPlane plane)
        {
            double[] equation = plane.PlaneEquation;
            double a = equation[0];
            double b = equation[1];
            double c = equation[2];
            double d = equation[3];

            return new Transform()
            {
                qe = 1 - a * a,
                qf = -a * b,
                qg = -a * c,
                qh = -a * d,

                qi = -a * b,
                qj = 1 - b * b,
                qk = -b * c,
                ql = -b * d,

                qm = -a * c,
                qn = -b * c,
                qo = 1 - c * c,
                qp = -c * d,

                qt = 1
            };
        }
        public static Transform ChangeBasis(EmuPlane plane0, EmuPlane plane1) { return PlaneToPlane(plane0, plane1); }
        public static Transform PlaneToPlane(EmuPlane plane0, EmuPlane plane1)
        {
            Transform t0 = Translation(EmuPoint.Origin - plane0.Origin);
            Transform r0 = Rotation(plane0.XAxis, plane0.YAxis, plane0.ZAxis, plane1.XAxis, plane1.YAxis, plane1.ZAxis);
            // Moves plane0's origin to the world origin, rotates plane0's axes onto plane1's, and
            // then moves to plane1's origin.
            return Translation(plane1.Origin - EmuPoint.Origin) * r0 * t0;
        }
        public static Transform ChangeBasis(EmuVector initialBasisX, EmuVector initialBasisY, EmuVector initialBasisZ, EmuVector finalBasisX, EmuVector finalBasisY, EmuVector finalBasisZ)
        {
            // Only the X and Y basis vectors define each plane. The given Z vectors are not passed
            // on.
            EmuPlane initial = new EmuPlane(EmuPoint.Origin, initialBasisX, initialBasisY);
            EmuPlane final = new EmuPlane(EmuPoint.Origin, finalBasisX, finalBasisY);

            return PlaneToPlane(initial, final);
        }

        /// <summary>
        /// Exact floating-point comparison with no tolerance. Two matrices built along different
        /// routes to the same transform can compare unequal. NaN entries never compare equal, so
        /// Unset is equal to itself only if its marker is not NaN.
        /// </summary>
        public static bool operator ==(Transform a, Transform b)
        {
            return
              a.qe == b.qe && a.qf == b.qf && a.qg == b.qg && a.qh == b.qh &&
              a.qi == b.qi && a.qj == b.qj && a.qk == b.qk && a.ql == b.ql &&
              a.qm == b.qm && a.qn == b.qn && a.qo == b.qo && a.qp == b.qp &&
              a.qq == b.qq && a.qr == b.qr && a.qs == b.qs && a.qt == b.qt;
        }
        public static bool operator !=(Transform a, Transform b)
        {
            return
              a.qe != b.qe || a.qf != b.qf || a.qg != b.qg || a.qh != b.qh ||
              a.qi != b.qi || a.qj != b.qj || a.qk != b.qk || a.ql != b.ql ||
              a.qm != b.qm || a.qn != b.qn || a.qo != b.qo || a.qp != b.qp ||
              a.qq != b.qq || a.qr != b.qr || a.qs != b.qs || a.qt != b.qt;
        }
        /// <summary>
        /// Row-major product: entry (r,c) is row r of a dotted with column c of b. In a * b, b is
        /// applied to a point first and a second, so t1 * r0 * sc * r1 * t0 runs t0 first.
        /// </summary>
        public static Transform operator *(Transform a, Transform b)
        {
            return new Transform()
            {
                qe = a.qe * b.qe + a.qf * b.qi + a.qg * b.qm + a.qh * b.qq,
                qf = a.qe * b.qf + a.qf * b.qj + a.qg * b.qn + a.qh * b.qr,
                qg = a.qe * b.qg + a.qf * b.qk + a.qg * b.qo + a.qh * b.qs,
                qh = a.qe * b.qh + a.qf * b.ql + a.qg * b.qp + a.qh * b.qt,
                qi = a.qi * b.qe + a.qj * b.qi + a.qk * b.qm + a.ql * b.qq,
                qj = a.qi * b.qf + a.qj * b.qj + a.qk * b.qn + a.ql * b.qr,
                qk = a.qi * b.qg + a.qj * b.qk + a.qk * b.qo + a.ql * b.qs,
                ql = a.qi * b.qh + a.qj * b.ql + a.qk * b.qp + a.ql * b.qt,
                qm = a.qm * b.qe + a.qn * b.qi + a.qo * b.qm + a.qp * b.qq,
                qn = a.qm * b.qf + a.qn * b.qj + a.qo * b.qn + a.qp * b.qr,
                qo = a.qm * b.qg + a.qn * b.qk + a.qo * b.qo + a.qp * b.qs,
                qp = a.qm * b.qh + a.qn * b.ql + a.qo * b.qp + a.qp * b.qt,
                qq = a.qq * b.qe + a.qr * b.qi + a.qs * b.qm + a.qt * b.qq,
                qr = a.qq * b.qf + a.qr * b.qj + a.qs * b.qn + a.qt * b.qr,
                qs = a.qq * b.qg + a.qr * b.qk + a.qs * b.qo + a.qt * b.qs,
                qt = a.qq * b.qh + a.qr * b.ql + a.qs * b.qp + a.qt * b.qt
            };
        }
        public static EmuPoint operator *(Transform m, EmuPoint p)
        {
            double x = p.X;
            double y = p.Y;
            double z = p.Z;
            EmuPoint rc = new EmuPoint();
            rc.X = m.qe * x + m.qf * y + m.qg * z + m.qh;
            rc.Y = m.qi * x + m.qj * y + m.qk * z + m.ql;
            rc.Z = m.qm * x + m.qn * y + m.qo * z + m.qp;
            var w = m.qq * x + m.qr * y + m.qs * z + m.qt;
            // A zero homogeneous w would divide by zero. The result is then left unscaled rather
            // than set to infinity. For affine matrices the bottom row is 0,0,0,1, so w is always
            // 1.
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
        /// Vectors are directions and have no position, so the translation column (qh, ql, qp) and
        /// the bottom row are both ignored.
        /// </summary>
        public static EmuVector operator *(Transform m, EmuVector v)
        {
            double x = v.X;
            double y = v.Y;
            double z = v.Z;
            return new EmuVector
            {
                X = m.qe * x + m.qf * y + m.qg * z,
                Y = m.qi * x + m.qj * y + m.qk * z,
                Z = m.qm * x + m.qn * y + m.qo * z
            };
        }

        public static Transform Multiply(Transform a, Transform b) { return a * b; }

        public EmuBoundingBox TransformBoundingBox(EmuBoundingBox bbox)
        {
            // The box is passed by value, so transforming rc leaves the caller's box unchanged.
            EmuBoundingBox rc = bbox;
            rc.Transform(this);
            return rc;
        }
        public EmuPoint[] TransformList(IEnumerable<EmuPoint> points)
        {
            // The input is copied, so the source sequence is left untouched. An empty sequence
            // gives an empty array.
            List<EmuPoint> rc = new List<EmuPoint>(points);
            for (int i = 0; i < rc.Count; i++)
            {
                EmuPoint p = rc[i];
                // EmuPoint is a struct, so the transformed copy must be stored back into the list.
                p.Transform(this);
                rc[i] = p;
            }
            return rc.ToArray();
        }
        #region System.Object, System.IEquatable<Emu.Geometry.Transform>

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
        /// XOR of the entry hashes keeps equal matrices hashing equally. Swapping any two entries
        /// gives the same hash, so transposes always collide.
        /// </summary>
        public override int GetHashCode()
        {
            return
              qe.GetHashCode() ^ qf.GetHashCode() ^ qg.GetHashCode() ^ qh.GetHashCode() ^
              qi.GetHashCode() ^ qj.GetHashCode() ^ qk.GetHashCode() ^ ql.GetHashCode() ^
              qm.GetHashCode() ^ qn.GetHashCode() ^ qo.GetHashCode() ^ qp.GetHashCode() ^
              qq.GetHashCode() ^ qr.GetHashCode() ^ qs.GetHashCode() ^ qt.GetHashCode();
        }

        /// <summary>
        /// Uses the invariant culture so the decimal separator does not depend on the machine's
        /// locale. Output is four tab-separated rows, each ending in CRLF.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.IFormatProvider fp = System.Globalization.CultureInfo.InvariantCulture;
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", qe.ToString(fp), qf.ToString(fp), qg.ToString(fp), qh.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", qi.ToString(fp), qj.ToString(fp), qk.ToString(fp), ql.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", qm.ToString(fp), qn.ToString(fp), qo.ToString(fp), qp.ToString(fp));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\r\n", qq.ToString(fp), qr.ToString(fp), qs.ToString(fp), qt.ToString(fp));
            return sb.ToString();
        }

        #endregion
        /// <summary>
        /// Transposes the matrix.
        /// </summary>
        public Transform Transpose()
        {
            // A fresh matrix is needed, because writing into this one while reading it would
            // overwrite entries not yet swapped.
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
            float[] rc = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double value = this[i, j];
                    // True writes row by row, so index 3 is M03. False writes column by column, so
                    // index 3 is M30. Each value is narrowed from double to float.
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
        /// Compares from M33 backwards to M00. The first differing entry decides, so the bottom row
        /// has the highest priority.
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
        /// Builds a new list in the original order and leaves pts unchanged.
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
