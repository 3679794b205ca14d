using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Emu.Data;
using Emu.Geometry.Base;
using Emu.Mathematics;
namespace Emu.Geometry.Structs
{
    /// <summary>
    /// Represent a point with three double precision floating point coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Serializable()]
    public struct EmuVector : IComparable<EmuVector>, IComparable, ICartesian, ISerializable, IEquatable<EmuVector>
    {
        /// <summary>
        /// Backing field for X; the fields keep X, Y, Z order so the sequential layout matches a
        /// three-double array.
        /// </summary>
        internal double m_x;

        internal double m_y;

        internal double m_z;

        #region Constructors

        /// <summary>
        /// Constructs a new vector from three values.
        /// </summary>
        public EmuVector(double x, double y, double z)
        {
            this.m_x = x;
            this.m_y = y;
            this.m_z = z;
        }

        /// <summary>
        /// Constructs a new vector from another vector.
        /// </summary>
        public EmuVector(EmuVector pt)
        {
            this.m_x = pt.m_x;
            this.m_y = pt.m_y;
            this.m_z = pt.m_z;
        }

        /// <summary>
        /// Constructs a new vector from a point.
        /// </summary>
        public EmuVector(EmuPoint pt)
        {
            this.m_x = pt.m_x;
            this.m_y = pt.m_y;
            this.m_z = pt.m_z;
        }

        /// <summary>
        /// Constructs a new vector from an array of double precision floating point values.
        /// </summary>
        public EmuVector(double[] coord)
        {
            // Only the first three entries are read; a shorter array throws
            // IndexOutOfRangeException and extra entries are ignored.
            this.m_x = coord[0];
            this.m_y = coord[1];
            this.m_z = coord[2];
        }

        #endregion Constructors

        /// <summary>
        /// Gets a deeply unset point where X, Y, Z = Rhino.RhinoMath.UnsetValue.
        /// A call to IsUnset will return true.
        /// </summary>
        public static EmuVector Unset
        {
            // Every coordinate holds the same sentinel, and VectorAngle returns this value when a
            // vector cannot be unitized, so callers can test a result against it.
            get { return new EmuVector(EmuMath.UnsetValue, EmuMath.UnsetValue, EmuMath.UnsetValue); }
        }

        /// <summary>
        /// The X coordinate of this vector. 
        /// </summary>
        public double X
        {
            get { return this.m_x; }
            set { this.m_x = value; }
        }

        /// <summary>
        /// The Y coordinate of this vector. 
        /// </summary>
        public double Y
        {
            get { return this.m_y; }
            set { this.m_y = value; }
        }

        /// <summary>
        /// The Z coordinate of this vector.
        /// </summary>
        public double Z
        {
            get { return this.m_z; }
            set { this.m_z = value; }
        }

        /// <summary>
        /// Gets the greatest coordinate value of the Vector3.
        /// </summary>
        public double MaxCoordinate
        {
            get { return DataUtilities.GetMaxValue(m_x, m_y, m_z); }
        }
        /// <summary>
        /// Gets the least coordinate value of the Vector3.
        /// </summary>
        public double MinCoordinate
        {
            get { return DataUtilities.GetMinValue(m_x, m_y, m_z); }
        }

        /// <summary>
        /// Zero all coordinates of the Vector3.
        /// </summary>
        public void Zero()
        {
            this.m_x = 0;
            this.m_y = 0;
            this.m_z = 0;
        }

        /// <summary>
        /// Tests if all coordinates of the Vector3 have valid double precision values.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!DataUtilities.IsValidDouble(m_x) || !DataUtilities.IsValidDouble(m_y) || !DataUtilities.IsValidDouble(m_z)) return false;
                return true;
            }
        }

        /// <summary>
        /// Gets the minimum coordinate value of this point.
        /// </summary>
        public double MinimumCoordinate
        {
            get
            {
                EmuPoint pt = new EmuPoint(this);
                return pt.MinCoordinate;
            }
        }
        /// <summary>
        /// Gets the maximum coordinate value of this point.
        /// </summary>
        public double MaximumCoordinate
        {
            get
            {
                EmuPoint pt = new EmuPoint(this);
                return pt.MaxCoordinate;
            }
        }

        /// <summary>
        ///  Gets the length of this Vector3.
        /// </summary>
        public double Length
        {
            get
            {
                return Hypotenuse(m_x, m_y, m_z);
            }
        }

        /// <summary>
        /// Gets the squared length of this Vector3.
        /// </summary>
        public double SquareLength
        {
            get
            {
                return m_x * m_x + m_y * m_y + m_z * m_z;
            }
        }
        /// <summary>
        /// Tests if the length of the Vector3 is 1.0 or not.
        /// </summary>
        public bool IsUnitVector
        {
            get
            {
                // The tolerance is about the square root of double epsilon, so a length such as
                // 1.00000001 still counts as a unit vector.
                return Math.Abs(Hypotenuse(m_x, m_y, m_z) - 1) <= 1.490116119385e-08;
            }
        }

        #region Declare implemented methods and properties
        int IComparable.CompareTo(object obj)
        {
            if (!(obj is EmuVector))
            {
                throw new ArgumentException("Could not perform 'compare to' because argument was not a Vector3", nameof(obj));
            }
            return CompareTo((EmuVector)obj);
        }

        /// <summary>
        /// Compare from one point to another, first by X, then by Y and eventually by Z.
        /// </summary>
        public int CompareTo(EmuVector other)
        {
            if (this.m_x < other.m_x)
                return -1;

            if (this.m_x > other.m_x)
                return +1;

            if (this.m_y < other.m_y)
                return -1;

            if (this.m_y > other.m_y)
                return +1;

            if (this.m_z < other.m_z)
                return -1;

            if (this.m_z > other.m_z)
                return +1;

            return 0;
        }

        /// <summary>
        /// Converts this vector to unit length and returns true if successful.
        /// </summary>
        public bool Unitize()
        {
            // Tiny vectors (length under 1e-12) and vectors with invalid coordinates are left
            // unchanged, so dividing by a near-zero length can never produce huge or non-finite
            // values.
            if (!IsTiny() && IsValid)
            {
                double num = Length;
                m_x /= num;
                m_y /= num;
                m_z /= num;
                return true;

            }
            return false;
        }

        /// <summary>
        /// Rotates this Vector3 around an arbitrary axis.
        /// This assumes that the Vector3 is unitized.
        /// </summary>
        public bool Rotate(double angleRadians, EmuVector rotationAxis)
        {
            // An invalid vector, angle or axis, or a zero axis, makes the method return false with
            // the vector unchanged.
            if (!IsValid || !rotationAxis.IsValid || rotationAxis.IsZero || !DataUtilities.IsValidDouble(angleRadians)
              )
                return false;

            double zeroTolerance = Configuration.DoubleZeroTolerance;
            // The axis is a copy, so unitizing it here does not change the caller's vector.
            rotationAxis.Unitize();
            double d1 = Math.Sin(angleRadians);
            double d2 = Math.Cos(angleRadians);
            double rotationAxisX = rotationAxis.m_x;
            double rotationAxisY = rotationAxis.m_y;
            double rotationAxisZ = rotationAxis.m_z;
            double x = this.m_x;
            double y = this.m_y;
            double z = this.m_z;
            // Rotation about a unit coordinate axis uses the short planar formulas; only the
            // positive axes get this path, and a negative axis falls through to the general
            // Rodrigues form, which gives the same result.
            if (Math.Abs(rotationAxisX - 1) < zeroTolerance)
            {
                y = d2 * this.m_y - d1 * this.m_z;
                z = d1 * this.m_y + d2 * this.m_z;
            }
            else if (Math.Abs(rotationAxisY - 1) < zeroTolerance)
            {
                x = d2 * this.m_x + d1 * this.m_z;
                z = (-d1) * this.m_x + d2 * this.m_z;
            }
            else if (Math.Abs(rotationAxisZ - 1) < zeroTolerance)
            {
                x = d2 * this.m_x - d1 * this.m_y;
                y = d1 * this.m_x + d2 * this.m_y;
            }
            else
            {
                // Rodrigues rotation matrix applied to the original components, so every output is
                // computed from unchanged inputs before any field is written.
                x = (this.m_x * (d2 + rotationAxisX * rotationAxisX * (1.0 - d2)) + this.m_y * (rotationAxisX * rotationAxisY * (1.0 - d2) - rotationAxisZ * d1) + this.m_z * (rotationAxisX * rotationAxisZ * (1.0 - d2) + rotationAxisY * d1));
                y = (this.m_x * (rotationAxisY * rotationAxisX * (1.0 - d2) + rotationAxisZ * d1) + this.m_y * (d2 + rotationAxisY * rotationAxisY * (1.0 - d2)) + this.m_z * (rotationAxisY * rotationAxisZ * (1.0 - d2) - rotationAxisX * d1));
                z = (this.m_x * (rotationAxisZ * rotationAxisX * (1.0 - d2) - rotationAxisY * d1) + this.m_y * (rotationAxisZ * rotationAxisY * (1.0 - d2) + rotationAxisX * d1) + this.m_z * (d2 + rotationAxisZ * rotationAxisZ * (1.0 - d2)));
            }

            m_x = x;
            m_y = y;
            m_z = z;
            return true;
        }

        /// <summary>
        /// Reverses the Vector3
        /// </summary>
        public bool Reverse()
        {
            if (!IsValid)
                return false;

            m_x = -m_x;
            m_y = -m_y;
            m_z = -m_z;
            return true;
        }
        /// <summary>
        /// Gets a value indicating whether or not two vectors are parallel.
        /// </summary>
        public int IsParallelTo(EmuVector other)
        {
            // The default tolerance is in radians and is roughly 0.1 degree.
            return this.IsParallelTo(other, 0.0017239487234092835);
        }
        /// <summary>
        /// Gets a value indicating whether or not two vectors are parallel.
        /// </summary>
        public int IsParallelTo(EmuVector other, double angleTolerance)
        {
            if (this.IsValid && other.IsValid && (DataUtilities.IsValidDouble(angleTolerance)))
            {
                double num = EmuVector.VectorAngle(this, other);
                // The angle from VectorAngle is never negative, so only the lower bound matters
                // here; the sentinel returned for an unitizable vector fails both tests, so the
                // result is 0.
                if (num < angleTolerance && num > -angleTolerance)
                    return 1;
                if (num < Math.PI + angleTolerance && num > Math.PI - angleTolerance)
                    return -1;
            }
            return 0;
        }
        /// <summary>
        /// Returns true if the vectors are perpendicular (to within the specified tollerance) and false otherwise.
        /// </summary>
        public bool IsPerpendicularTo(EmuVector other)
        {
            // The default tolerance is one degree in radians.
            return this.IsPerpendicularTo(other, 0.017453292519943295);
        }
        /// <summary>
        /// Returns true if the vectors are perpendicular (to within the specified tollerance) and false otherwise.
        /// </summary>
        public bool IsPerpendicularTo(EmuVector other, double angleTolerance)
        {
            bool flag = false;
            double num = this.Length * other.Length;
            // The normalized dot product is the cosine of the angle, and a perpendicular pair
            // keeps it within sin(tolerance) of zero. With a zero-length vector the product is 0,
            // so the result is false.
            if ((num > 0.0) && (Math.Abs((m_x * other.m_x + m_y * other.m_y + m_z * other.m_z) / num) <= Math.Sin(angleTolerance)))
                flag = true;
            return flag;
        }


        #endregion

        #region statics
        internal static double Hypotenuse(double x, double y, double z)
        {
            if (!DataUtilities.IsValidDouble(x) || !DataUtilities.IsValidDouble(y) || !DataUtilities.IsValidDouble(z))
                return 0.0;
            double a = Math.Abs(x);
            double num1 = Math.Abs(y);
            double num2 = Math.Abs(z);
            // The largest magnitude is swapped into a, so the two ratios below stay within [0, 1]
            // and squaring cannot overflow. For example, (3, 4, 0) gives a = 4, ratios 0.75 and 0,
            // and 4 * sqrt(1.5625) = 5.
            if (num1 >= a && num1 >= num2)
            {
                double num3 = a;
                a = num1;
                num1 = num3;
            }
            else if (num2 >= a && num2 >= num1)
            {
                double num3 = a;
                a = num2;
                num2 = num3;
            }
            // The threshold is the smallest normal double; below it, taking 1/a could overflow, so
            // a subnormal a is returned as the length.
            if (a > 2.2250738585072014E-308)
            {
                double num3 = 1.0 / a;
                double num4 = num1 * num3;
                double num5 = num2 * num3;
                return a * Math.Sqrt(1.0 + num4 * num4 + num5 * num5);
            }
            else if (a > 0.0 && DataUtilities.IsValidDouble(a))
                return a;
            else
                return 0.0;
        }
        /// <summary>
        /// Computes the cross product of two vectors.
        /// </summary>
        public static EmuVector CrossProduct(EmuVector a, EmuVector b)
        {
            // Standard right-handed cross product: (ay*bz - az*by, az*bx - ax*bz, ax*by - ay*bx).
            return new EmuVector(a.m_y * b.m_z - b.m_y * a.m_z, a.m_z * b.m_x - b.m_z * a.m_x, a.m_x * b.m_y - b.m_x * a.m_y);
        }

        /// <summary>
        /// Returns the dot product of two vectors.
        /// </summary>
        public static double DotProduct(EmuVector a, EmuVector b)
        {
            return a.m_x * b.m_x + a.m_y * b.m_y + a.m_z * b.m_z;
        }

        /// <summary>
        /// Returns the angle between two vectors (in radians)
        /// </summary>
        public static double VectorAngle(EmuVector a, EmuVector b)
        {
            // a and b are copies, so unitizing them leaves the caller's vectors unchanged.
            if (!a.Unitize() || !b.Unitize())
            {
                return EmuMath.UnsetValue;
            }
            double c = EmuVector.DotProduct(a, b);
            // Rounding can push the dot product of two unit vectors slightly past ±1, and
            // Math.Acos would then return NaN.
            if (c > 1.0)
            {
                c = 1.0;
            }
            if (c < -1.0)
            {
                c = -1.0;
            }
            return Math.Acos(c);
        }

        public static double VectorAngle(EmuVector a, EmuVector b, EmuVector normal)
        {
            if (!a.Unitize() || !b.Unitize())
            {
                return EmuMath.UnsetValue;
            }
            double c = EmuVector.DotProduct(a, b);
            if (c > 1.0)
            {
                c = 1.0;
            }
            if (c < -1.0)
            {
                c = -1.0;
            }
            // The sign comes from whether the cross product points within 90 degrees of normal. A
            // parallel pair has a zero cross product, which gives the sentinel, so the result is
            // then -Acos(c).
            return (EmuVector.VectorAngle(EmuVector.CrossProduct(a, b), normal) < 1.5707963267948966) ? Math.Acos(c) : (-Math.Acos(c));
        }
        #endregion

        #region serialization
        private EmuVector(SerializationInfo info, StreamingContext context)
        {
            this.m_x = info.GetDouble("x");
            this.m_y = info.GetDouble("y");
            this.m_z = info.GetDouble("z");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("x", this.m_x);
            info.AddValue("y", this.m_y);
            info.AddValue("z", this.m_z);
        }
        #endregion

        /// <summary>
        /// Determines whether or not a EmuVector is very tiny.
        /// </summary>
        /// <param name="tolerance">
        /// The length of the vector must be &lt; tolerance.
        /// </param>
        /// <returns>
        /// true if the vector length is &lt; tolerance.
        /// </returns>
        public bool IsTiny(double tolerance)
        {
            return (this.Length < tolerance);
        }

        /// <summary>
        /// Determines whether or not a EmuVector is very tiny.
        /// true if the vector length is &lt; 1.0e-12.
        /// </summary>
        public bool IsTiny()
        {
            return (IsTiny(1.0e-12));
        }
        /// <summary>
        /// Returns true if all coordinates of the vector are 0.0 and false otherwise.
        /// </summary>
        public bool IsZero
        {
            get
            {
                return ((this.m_x == 0.0) && (this.m_y == 0.0) && (this.m_z == 0.0));
            }
        }

        /// <summary>
        /// The angle between two vectors taking a reference plane into account
        /// </summary>
        public static double VectorAngle(EmuVector a, EmuVector b, EmuPlane plane)
        {
            EmuPoint pt;
            EmuPoint pt2;
            // Both vectors are projected onto the plane by moving their tips from the origin to
            // the closest plane point, so any out-of-plane component is dropped.
            pt = (plane.Origin + a);
            pt2 = (plane.Origin + b);
            pt = plane.ClosestPoint(pt);
            pt2 = plane.ClosestPoint(pt2);
            a = pt - plane.Origin;
            b = pt2 - plane.Origin;

            if (!a.Unitize())
                return EmuMath.UnsetValue;

            if (!b.Unitize())
                return EmuMath.UnsetValue;

            double f = a * b;
            if (f >= 1.0)
                f = 1.0;
            else if (f < -1.0)
                f = -1.0;
            double ff = Math.Acos(f);
            // Exact 0 and pi are returned before the cross product, because the cross product of
            // parallel vectors is zero and has no direction.
            if (Math.Abs(ff) < 1.0E-064)
                return 0.0;
            if (Math.Abs(ff - Math.PI) < 1.0E-064)
                return Math.PI;
            EmuVector p3 = CrossProduct(a, b);
            // If the cross product points along the plane normal, the turn from a to b is
            // counter-clockwise, so the acute angle is kept; otherwise the reflex angle 2*pi - ff
            // is returned, which gives a range of [0, 2*pi).
            if (plane.ZAxis.IsParallelTo(p3) == 1)
                return ff;
            return 2.0 * Math.PI - ff;
        }

        /// <summary>
        /// The angle (counter-clockwise) between two vectors taking a reference plane into account.
        /// </summary>
        public static double VectorAngle(EmuVector a, EmuVector b, EmuPlane plane, bool counterClockwise)
        {
            if (counterClockwise)
                return VectorAngle(a, b, plane);
            EmuPoint pt = (plane.Origin + a);
            EmuPoint pt2 = (plane.Origin + b);
            pt = plane.ClosestPoint(pt);
            pt2 = plane.ClosestPoint(pt2);
            a = pt - plane.Origin;
            b = pt2 - plane.Origin;

            if (!a.Unitize())
                return EmuMath.UnsetValue;

            if (!b.Unitize())
                return EmuMath.UnsetValue;

            double f = a * b;
            if (f >= 1.0)
                f = 1.0;
            else if (f < -1.0)
                f = -1.0;
            double ff = Math.Acos(f);
            if (Math.Abs(ff) < 1.0E-064)
                return 0.0;
            if (Math.Abs(ff - Math.PI) < 1.0E-064)
                return Math.PI;
            // If the cross product points along the plane normal, b lies counter-clockwise from a,
            // so the clockwise turn is the reflex angle 2*pi - ff; otherwise it is ff.
            if (plane.ZAxis.IsParallelTo(CrossProduct(a, b)) == 1)
                return 2.0 * Math.PI - ff;
            return ff;
        }

        public static EmuVector operator *(EmuVector vector, double t)
        {
            return (new EmuVector(vector.m_x * t, vector.m_y * t, vector.m_z * t));
        }
        public static EmuVector Multiply(EmuVector vector, double t)
        {
            return (new EmuVector(vector.m_x * t, vector.m_y * t, vector.m_z * t));
        }

        public static EmuVector operator *(double t, EmuVector vector)
        {
            return (new EmuVector(vector.m_x * t, vector.m_y * t, vector.m_z * t));
        }

        public static EmuVector Multiply(double t, EmuVector vector)
        {
            return (new EmuVector(vector.m_x * t, vector.m_y * t, vector.m_z * t));
        }

        /// <summary>
        /// Division by zero follows double rules and yields infinities or NaN without throwing.
        /// </summary>
        public static EmuVector operator /(EmuVector vector, double t)
        {
            return (new EmuVector(vector.m_x / t, vector.m_y / t, vector.m_z / t));
        }

        public static EmuVector Divide(EmuVector vector, double t)
        {
            return (new EmuVector(vector.m_x / t, vector.m_y / t, vector.m_z / t));
        }

        public static EmuVector operator +(EmuVector vector1, EmuVector vector2)
        {
            return (new EmuVector(vector1.m_x + vector2.m_x, vector1.m_y + vector2.m_y, vector1.m_z + vector2.m_z));
        }

        public static EmuVector Add(EmuVector vector1, EmuVector vector2)
        {
            return (new EmuVector(vector1.m_x + vector2.m_x, vector1.m_y + vector2.m_y, vector1.m_z + vector2.m_z));
        }

        public static EmuVector operator -(EmuVector vector1, EmuVector vector2)
        {
            return (new EmuVector(vector1.m_x - vector2.m_x, vector1.m_y - vector2.m_y, vector1.m_z - vector2.m_z));
        }

        public static EmuVector Subtract(EmuVector vector1, EmuVector vector2)
        {
            return (new EmuVector(vector1.m_x - vector2.m_x, vector1.m_y - vector2.m_y, vector1.m_z - vector2.m_z));
        }

        /// <summary>
        /// This operator returns the scalar dot product, not a vector.
        /// </summary>
        public static double operator *(EmuVector vector1, EmuVector vector2)
        {
            return (vector1.m_x * vector2.m_x + vector1.m_y * vector2.m_y + vector1.m_z * vector2.m_z);
        }

        public static double Multiply(EmuVector vector1, EmuVector vector2)
        {
            return (vector1.m_x * vector2.m_x + vector1.m_y * vector2.m_y + vector1.m_z * vector2.m_z);
        }

        public static EmuVector operator -(EmuVector vector)
        {
            return (new EmuVector(-vector.m_x, -vector.m_y, -vector.m_z));
        }

        public static EmuVector Negate(EmuVector vector)
        {
            return (new EmuVector(-vector.m_x, -vector.m_y, -vector.m_z));
        }

        public static Boolean operator ==(EmuVector a, EmuVector b)
        {
            // Exact comparison, so NaN components make a vector unequal to itself; EqualsAlmost
            // gives a tolerant comparison.
            return (a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z);
        }

        public static Boolean operator !=(EmuVector a, EmuVector b)
        {
            return (a.m_x != b.m_x || a.m_y != b.m_y || a.m_z != b.m_z);
        }

        /// <summary>
        /// This is the same lexicographic X, Y, Z ordering as CompareTo.
        /// </summary>
        public static Boolean operator <(EmuVector a, EmuVector b)
        {
            if (a.X < b.X)
                return true;
            if (a.X == b.X)
            {
                if (a.Y < b.Y)
                    return true;
                if (a.Y == b.Y)
                    if (a.Z < b.Z)
                        return true;
            }
            return false;
        }

        public static Boolean operator <=(EmuVector a, EmuVector b)
        {
            return a.CompareTo(b) <= 0;
        }

        public static Boolean operator >(EmuVector a, EmuVector b)
        {
            if (a.X > b.X)
                return true;
            if (a.X == b.X)
            {
                if (a.Y > b.Y)
                    return true;
                if (a.Y == b.Y)
                    if (a.Z > b.Z)
                        return true;
            }
            return false;
        }

        public static Boolean operator >=(EmuVector a, EmuVector b)
        {
            return a.CompareTo(b) >= 0;
        }

        public override bool Equals(object obj)
        {
            return (obj is EmuVector && this == ((EmuVector)obj));
        }

        public bool Equals(EmuVector vector)
        {
            return (this == vector);
        }
        /// <summary>
        /// Returns true if the two vectors' components each have a maximum difference less than tol.
        /// </summary>
        public bool EqualsAlmost(EmuVector vector, double tol)
        {
            EmuPoint pt1, pt2;
            pt1 = new EmuPoint(this);
            pt2 = new EmuPoint(vector);
            return pt1.DistanceTo(pt2) < tol;
        }

        public override int GetHashCode()
        {
            // XOR of the component hashes, so permuted vectors such as (1,2,3) and (3,2,1)
            // collide; equal vectors still get equal hashes.
            return m_x.GetHashCode() ^ m_y.GetHashCode() ^ m_z.GetHashCode();
        }

        public override string ToString()
        {
            // The output is rounded to three decimals and formatted with the current culture, so
            // it is not suited to round-tripping.
            return (Math.Round(X, 3).ToString() + "," + Math.Round(Y, 3) + "," + Math.Round(Z, 3));
        }

        public double[] ToArray()
        {
            double[] result = { m_x, m_y, m_z };
            return result;
        }

        public static EmuVector XAxis
        {
            get
            {
                return new EmuVector(1.0, 0.0, 0.0);
            }
        }
        public static EmuVector YAxis
        {
            get
            {
                return new EmuVector(0.0, 1.0, 0.0);
            }
        }
        public static EmuVector ZAxis
        {
            get
            {
                return new EmuVector(0.0, 0.0, 1.0);
            }
        }

        public double GetCoordinate(int axis)
        {
            return GeometryUtilities.GetCoordinate(this, axis);
        }

        public bool PerpendicularTo(EmuVector other)
        {
            EmuVector p2 = EmuVector.CrossProduct(this, other);
            // b × (a × b) is the component of a orthogonal to b, scaled by |b|², so the result is
            // perpendicular to other but not unit length.
            this = EmuVector.CrossProduct(other, p2);
            return true;
        }

        public void Transform(Transform xform)
        {
            double den;
            // Homogeneous divide: the bottom row of the matrix gives w, and a zero w leaves den at
            // 0, so the result collapses to the origin instead of dividing by zero.
            den = xform.m_30 * m_x + xform.m_31 * m_y + xform.m_32 * m_z + xform.m_33;
            if (den != 0.0) den = 1.0 / den;

            // A vector is a direction, so the translation column is not applied.
            double xx = den * (xform.m_00 * m_x + xform.m_01 * m_y + xform.m_02 * m_z);
            double yy = den * (xform.m_10 * m_x + xform.m_11 * m_y + xform.m_12 * m_z);
            double zz = den * (xform.m_20 * m_x + xform.m_21 * m_y + xform.m_22 * m_z);
            m_x = xx;
            m_y = yy;
            m_z = zz;
        }
    }
}
