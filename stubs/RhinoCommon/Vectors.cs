// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Point and vector value types.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    /// <summary>Helpers shared by the stand-in types.</summary>
    internal static class Support
    {
        /// <summary>Rhino's unset value; a coordinate holding it is not valid.</summary>
        internal const double UnsetValue = -1.23432101234321e+308;

        internal static bool IsValid(double value) => value != UnsetValue && !double.IsNaN(value) && !double.IsInfinity(value);

        internal static string Format(double x, double y, double z) => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z);

        /// <summary>For members that need a NURBS/Brep kernel, which this stand-in does not have.</summary>
        internal static NotSupportedException NotSupported() => new NotSupportedException("Not available in the RhinoCommon stand-in.");
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Unset => new Point3d(Support.UnsetValue, Support.UnsetValue, Support.UnsetValue);
        public bool IsValid => Support.IsValid(X) && Support.IsValid(Y) && Support.IsValid(Z);
        internal double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public double DistanceTo(Point3d other) => (this - other).Length;
        public void Transform(Transform xform) { this = xform.Apply(this); }

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d point, Vector3d vector) => new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        public override string ToString() => Support.Format(X, Y, Z);
    }

    /// <summary>Single precision point, the type of mesh vertices.</summary>
    public struct Point3f
    {
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public float X { get; }
        public float Y { get; }
        public float Z { get; }

        public static implicit operator Point3d(Point3f point) => new Point3d(point.X, point.Y, point.Z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d Unset => new Vector3d(Support.UnsetValue, Support.UnsetValue, Support.UnsetValue);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public bool IsValid => Support.IsValid(X) && Support.IsValid(Y) && Support.IsValid(Z);
        internal double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        internal double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        /// <summary>Scales to length 1; false, with the vector unchanged, for an invalid or zero vector.</summary>
        public bool Unitize()
        {
            double length = Length;
            if (!IsValid || length == 0) return false;
            this = this * (1 / length);
            return true;
        }

        internal static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        internal static Vector3d Cross(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3d operator -(Vector3d vector) => new Vector3d(-vector.X, -vector.Y, -vector.Z);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator *(Vector3d vector, double factor) => new Vector3d(vector.X * factor, vector.Y * factor, vector.Z * factor);
        public static Vector3d operator *(double factor, Vector3d vector) => vector * factor;
        public override string ToString() => Support.Format(X, Y, Z);
    }
}
