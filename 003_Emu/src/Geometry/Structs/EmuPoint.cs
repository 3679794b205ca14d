/*
 * Represents a mutable 3D point held as three doubles, with arithmetic, comparison and
 * transformation on it. Point minus point yields an EmuVector, and point plus or minus a vector
 * yields a point. Equality and ordering compare coordinates exactly, with no tolerance, and
 * ordering is lexicographic on X, then Y, then Z. Zero, Transform, MirrorAbout and Move overwrite
 * the instance in place, while the operators and static helpers return new points.
 */
using System;
using System.Linq;
using Emu.Geometry.Base;
using Emu.Mathematics;
using Emu.Data;

namespace Emu.Geometry.Structs
{
  /// <summary>
  /// Being a struct, each copy is independent, so calling Zero, Transform, MirrorAbout or Move on a
  /// copy leaves the original unchanged.
  /// </summary>
  public struct EmuPoint : IComparable<EmuPoint>, IComparable, ICartesian
  {
    #region members
    internal double m_x, m_y, m_z;
    #endregion
    #region create (public constructor)
    public EmuPoint(double x, double y, double z)
    {
      m_x = x;
      m_y = y;
      m_z = z;
    }

    public EmuPoint(EmuPoint pt)
    {
      m_x = pt.X;
      m_y = pt.Y;
      m_z = pt.Z;
    }

    public EmuPoint(EmuVector vector)
    {
      m_x = vector.X;
      m_y = vector.Y;
      m_z = vector.Z;
    }

    /// <summary>
    /// Accepts exactly three elements in X, Y, Z order; any other length throws ArgumentException.
    /// </summary>
    public EmuPoint(double[] coord)
    {
      if (coord.Length == 3)
      {
        m_x = coord[0];
        m_y = coord[1];
        m_z = coord[2];
      }
      else
      {
        throw new ArgumentException("Point must be a list of three doubles.");
      }
    }

    /// <summary>
    /// Built fresh on each access with every coordinate set to EmuMath.UnsetValue; EmuPolyline
    /// returns it as its failure result from ClosestPoint and PointAt.
    /// </summary>
    public static EmuPoint Unset
    {
      get { return new EmuPoint(EmuMath.UnsetValue, EmuMath.UnsetValue, EmuMath.UnsetValue); }
    }
    #endregion

    #region properties

    public double X
    {
      get { return m_x; }
      set { m_x = value; }
    }

    public double Y
    {
      get { return m_y; }
      set { m_y = value; }
    }

    public double Z
    {
      get { return m_z; }
      set { m_z = value; }
    }

    /// <summary>
    /// True only when all three coordinates pass DataUtilities.IsValidDouble.
    /// </summary>
    public bool IsValid
    {
      get
      {
        return ((DataUtilities.IsValidDouble(X)) && (DataUtilities.IsValidDouble(Y)) && (DataUtilities.IsValidDouble(Z)));
      }
    }

    /// <summary>
    /// Both properties build a new three-element array from ToArray and pass it to DataUtilities.
    /// </summary>
    public double MaxCoordinate { get { return DataUtilities.GetMaxValue(this.ToArray()); } }
    public double MinCoordinate { get { return DataUtilities.GetMinValue(this.ToArray()); } }

    public static EmuPoint Origin
    {
      get { return new EmuPoint(0.0, 0.0, 0.0); }
    }

    /// <summary>
    /// Distance from (0,0,0); for example (3,4,0) gives 5.
    /// </summary>
    public double Length
    {
      get { return this.DistanceTo(EmuPoint.Origin); }
    }
    #endregion

    #region methods
    public void Zero()
    {
      m_x = m_y = m_z = 0.0;
    }

    /// <summary>
    /// Euclidean distance; for example (1,2,2) measured against the origin gives sqrt(1+4+4) = 3.
    /// </summary>
    public double DistanceTo(EmuPoint pt)
    {
      return Math.Sqrt(
          Math.Pow((m_x - pt.m_x), 2.0) + Math.Pow((m_y - pt.m_y), 2.0) + Math.Pow((m_z - pt.m_z), 2.0));
    }

    /// <summary>
    /// Lexicographic order in which Y is checked only when X is equal, and Z only when Y is equal,
    /// so (1,5,0) sorts before (2,0,0).
    /// </summary>
    public int CompareTo(EmuPoint other)
    {
      if (m_x < other.m_x)
        return -1;
      else if (m_x > other.m_x)
        return 1;
      else if (m_y < other.m_y)
        return -1;
      else if (m_y > other.m_y)
        return 1;
      else if (m_z < other.m_z)
        return -1;
      else if (m_z > other.m_z)
        return 1;
      else
        return 0;
    }

    /// <summary>
    /// Any argument that is not a boxed EmuPoint, null included, throws ArgumentException.
    /// </summary>
    int IComparable.CompareTo(object a)
    {
      if (a is EmuPoint)
      {
        return CompareTo((EmuPoint)a);
      }
      else
      {
        throw new ArgumentException("Object is not a CadPoint", "other");
      }
    }

    /// <summary>
    /// Delegates to operator ==, so only exactly equal coordinates count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is EmuPoint)
        return (this == (EmuPoint)obj);
      return false;
    }

    /// <summary>
    /// XOR is commutative, so permuted points such as (1,2,3) and (3,2,1) produce the same hash.
    /// </summary>
    public override int GetHashCode()
    {
      return m_x.GetHashCode() ^ m_y.GetHashCode() ^ m_z.GetHashCode();
    }

    public double[] ToArray()
    {
      return new double[3] { m_x, m_y, m_z };
    }

    public EmuVector ToVector()
    {
      return new EmuVector(m_x, m_y, m_z);
    }

    /// <summary>
    /// Each coordinate is rounded to three decimals, so 1.23456 prints as 1.235, and each is
    /// formatted with the current culture.
    /// </summary>
    public override string ToString()
    {
      return (Math.Round(X, 3)).ToString() + ", " + (Math.Round(Y, 3)).ToString() + ", " + (Math.Round(Z, 3)).ToString();
    }

    public double GetCoordinate(int axis)
    {
      return GeometryUtilities.GetCoordinate(this, axis);
    }

    /// <summary>
    /// Treats the point as homogeneous (x, y, z, 1), multiplies it by the 4x4 matrix and divides by
    /// the resulting w. The old coordinates are saved first so every row reads pre-transform
    /// values. For example, an identity matrix with M03 = 2 maps (1,1,1) to (3,1,1) with w = 1.
    /// </summary>
    public void Transform(Transform xform)
    {
      double X0 = X;
      double Y0 = Y;
      double Z0 = Z;
      double x = xform.M00 * X0 + xform.M01 * Y0 + xform.M02 * Z0 + xform.M03;
      double y = xform.M10 * X0 + xform.M11 * Y0 + xform.M12 * Z0 + xform.M13;
      double z = xform.M20 * X0 + xform.M21 * Y0 + xform.M22 * Z0 + xform.M23;
      double num = xform.M30 * X0 + xform.M31 * Y0 + xform.M32 * Z0 + xform.M33;
      if (num != 0.0)
        num = 1.0 / num;
      this.X = num * x;
      this.Y = num * y;
      this.Z = num * z;
    }

    /// <summary>
    /// The plane computes the reflected point, which is then copied into this instance.
    /// </summary>
    public void MirrorAbout(EmuPlane plane)
    {
      EmuPoint pt = plane.MirrorAbout(this);
      X = pt.X;
      Y = pt.Y;
      Z = pt.Z;
    }

    /// <summary>
    /// Returns the vector from this point to v; from (1,0,0) to (4,0,0) it gives (3,0,0).
    /// </summary>
    public EmuVector VectorTo(EmuPoint v)
    {
      return v - this;
    }

    public EmuPoint ClonePoint()
    {
      return new EmuPoint(X, Y, Z);
    }

    /// <summary>
    /// Replaces the whole struct value with the translated point.
    /// </summary>
    public void Move(EmuVector moveVertex)
    {
      this = this + moveVertex;
    }
    #endregion

    #region operators
    /// <summary>
    /// Scales every coordinate, which is a scaling about the origin. The named static methods
    /// repeat the matching operators.
    /// </summary>
    public static EmuPoint operator *(EmuPoint point, double t)
    {
      return new EmuPoint(point.m_x * t, point.m_y * t, point.m_z * t);
    }

    public static EmuPoint Multiply(EmuPoint point, double t)
    {
      return new EmuPoint(point.m_x * t, point.m_y * t, point.m_z * t);
    }

    public static EmuPoint operator *(double t, EmuPoint point)
    {
      return new EmuPoint(point.m_x * t, point.m_y * t, point.m_z * t);
    }

    public static EmuPoint Multiply(double t, EmuPoint point)
    {
      return new EmuPoint(point.m_x * t, point.m_y * t, point.m_z * t);
    }

    /// <summary>
    /// Dividing by zero does not throw; IEEE arithmetic yields infinities or NaN.
    /// </summary>
    public static EmuPoint operator /(EmuPoint point, double t)
    {
      return new EmuPoint(point.m_x / t, point.m_y / t, point.m_z / t);
    } 

    public static EmuPoint Divide(EmuPoint point, double t)
    {
      return new EmuPoint(point.m_x / t, point.m_y / t, point.m_z / t);
    }

    public static EmuPoint operator +(EmuPoint point1, EmuPoint point2)
    {
      return new EmuPoint(point1.m_x + point2.m_x, point1.m_y + point2.m_y, point1.m_z + point2.m_z);
    }

    public static EmuPoint Add(EmuPoint point1, EmuPoint point2)
    {
      return new EmuPoint(point1.m_x + point2.m_x, point1.m_y + point2.m_y, point1.m_z + point2.m_z);
    }

    public static EmuPoint operator +(EmuPoint point, EmuVector vector)
    {
      return new EmuPoint(point.m_x + vector.X, point.m_y + vector.Y, point.m_z + vector.Z);
    }

    public static EmuPoint Add(EmuPoint point, EmuVector vector)
    {
      return new EmuPoint(point.m_x + vector.X, point.m_y + vector.Y, point.m_z + vector.Z);
    }

    public static EmuPoint operator +(EmuVector vector, EmuPoint point)
    {
      return new EmuPoint(point.m_x + vector.X, point.m_y + vector.Y, point.m_z + vector.Z);
    }

    public static EmuPoint Add(EmuVector vector, EmuPoint point)
    {
      return new EmuPoint(point.m_x + vector.X, point.m_y + vector.Y, point.m_z + vector.Z);
    }

    public static EmuPoint operator -(EmuPoint point, EmuVector vector)
    {
      return new EmuPoint(point.m_x - vector.X, point.m_y - vector.Y, point.m_z - vector.Z);
    }

    public static EmuPoint Subtract(EmuPoint point, EmuVector vector)
    {
      return new EmuPoint(point.m_x - vector.X, point.m_y - vector.Y, point.m_z - vector.Z);
    }

    /// <summary>
    /// The difference of two points is a vector, the inverse of point plus vector.
    /// </summary>
    public static EmuVector operator -(EmuPoint point1, EmuPoint point2)
    {
      return new EmuVector(point1.m_x - point2.m_x, point1.m_y - point2.m_y, point1.m_z - point2.m_z);
    }

    public static EmuVector Subtract(EmuPoint point1, EmuPoint point2)
    {
      return new EmuVector(point1.m_x - point2.m_x, point1.m_y - point2.m_y, point1.m_z - point2.m_z);
    }

    public static EmuPoint operator -(EmuPoint point)
    {
      return new EmuPoint(-point.m_x, -point.m_y, -point.m_z);
    }

    /// <summary>
    /// Exact double comparison with no tolerance.
    /// </summary>
    public static bool operator ==(EmuPoint a, EmuPoint b)
    {
      return ((a.m_x == b.m_x) && (a.m_y == b.m_y) && (a.m_z == b.m_z));
    }

    public static bool operator !=(EmuPoint a, EmuPoint b)
    {
      return ((a.m_x != b.m_x) || (a.m_y != b.m_y) || (a.m_z != b.m_z));
    }

    public static explicit operator EmuVector(EmuPoint point)
    {
      return new EmuVector(point);
    }

    public static explicit operator EmuPoint(EmuVector vector)
    {
      return new EmuPoint(vector);
    }

    /// <summary>
    /// Same lexicographic order as CompareTo, written out directly; &lt;= and &gt;= go through
    /// CompareTo instead.
    /// </summary>
    public static bool operator <(EmuPoint a, EmuPoint b)
    {
      if (a.X < b.X)
        return true;
      if (a.X == b.X)
      {
        if (a.Y < b.Y)
          return true;
        if (a.Y == b.Y)
        {
          return (a.Z < b.Z);
        }
      }
      return false;
    }

    public static bool operator <=(EmuPoint a, EmuPoint b)
    {
      return a.CompareTo(b) <= 0;
    }

    public static bool operator >(EmuPoint a, EmuPoint b)
    {
      if (a.X > b.X)
        return true;
      if (a.X == b.X)
      {
        if (a.Y > b.Y)
          return true;
        if (a.Y == b.Y)
        {
          return (a.Z > b.Z);
        }
      }
      return false;
    }
    public static bool operator >=(EmuPoint a, EmuPoint b)
    {
      return a.CompareTo(b) >= 0;
    }
    #endregion
  }
}
