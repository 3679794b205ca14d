// Stand-in for the CAD host (Grasshopper), not the real one: goo, the wrappers a parameter stores its data in.
using System;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    /// <summary>Data that parameters can hold and cast.</summary>
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string IsValidWhyNot { get; }
        string TypeDescription { get; }
        string TypeName { get; }
        bool CastFrom(object source);
        bool CastTo<T>(out T target);
        IGH_Goo Duplicate();
        IGH_GooProxy EmitProxy();
        object ScriptVariable();
    }

    /// <summary>Editing proxy of goo; the stand-in has none.</summary>
    public interface IGH_GooProxy { }

    /// <summary>
    /// Goo holding one value. Casts take the value as it is when the type fits, else convert between numbers,
    /// booleans and text. ToString gives the plain value.
    /// </summary>
    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo() { }
        protected GH_Goo(T value) { Value = value; }

        public T Value { get; set; }
        public virtual bool IsValid => Value != null;
        public virtual string IsValidWhyNot => IsValid ? "" : "No value";
        public virtual string TypeName => GetType().Name.Replace("GH_", "");
        public virtual string TypeDescription => TypeName;

        public virtual bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (!GH_Convert.TryConvert(source, out T value)) return false;
            Value = value;
            return true;
        }

        public virtual bool CastTo<Q>(out Q target) => GH_Convert.TryConvert(Value, out target);
        public virtual IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();
        public IGH_GooProxy EmitProxy() => null;
        public virtual object ScriptVariable() => Value;
        public override string ToString() => Value == null ? "Null" : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class GH_Integer : GH_Goo<int> { public GH_Integer() { } public GH_Integer(int value) : base(value) { } }
    public class GH_Number : GH_Goo<double> { public GH_Number() { } public GH_Number(double value) : base(value) { } }
    public class GH_Boolean : GH_Goo<bool> { public GH_Boolean() { } public GH_Boolean(bool value) : base(value) { } }
    public class GH_String : GH_Goo<string> { public GH_String() { } public GH_String(string value) : base(value) { } }
    public class GH_Point : GH_Goo<Point3d> { public GH_Point() { } public GH_Point(Point3d value) : base(value) { } }
    public class GH_Vector : GH_Goo<Vector3d> { public GH_Vector() { } public GH_Vector(Vector3d value) : base(value) { } }
    public class GH_Line : GH_Goo<Line> { public GH_Line() { } public GH_Line(Line value) : base(value) { } }
    public class GH_Plane : GH_Goo<Plane> { public GH_Plane() { } public GH_Plane(Plane value) : base(value) { } }
    public class GH_Interval : GH_Goo<Interval> { public GH_Interval() { } public GH_Interval(Interval value) : base(value) { } }
    public class GH_Mesh : GH_Goo<Mesh> { public GH_Mesh() { } public GH_Mesh(Mesh value) : base(value) { } }
    public class GH_Curve : GH_Goo<Curve> { public GH_Curve() { } public GH_Curve(Curve curve) : base(curve) { } }
    public class GH_Surface : GH_Goo<Surface> { public GH_Surface() { } public GH_Surface(Surface value) : base(value) { } }
    public class GH_Brep : GH_Goo<Brep> { public GH_Brep() { } public GH_Brep(Brep value) : base(value) { } }

    /// <summary>Goo around an object of a type that has no goo of its own; casts hand out that object.</summary>
    public class GH_ObjectWrapper : GH_Goo<object> { public GH_ObjectWrapper() { } public GH_ObjectWrapper(object value) : base(value) { } }

    /// <summary>Conversions between raw values and goo.</summary>
    internal static class GH_Convert
    {
        /// <summary>Takes the value when it is a T, else converts numbers, booleans and text into one another.</summary>
        public static bool TryConvert<T>(object value, out T result)
        {
            result = default(T);
            if (value is T same) { result = same; return true; }
            if (!(value is IConvertible) || !typeof(IConvertible).IsAssignableFrom(typeof(T))) return false;
            try { result = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); return true; }
            catch (Exception) { return false; }
        }

        /// <summary>Wraps a raw value in the goo of its type; goo stays as it is and null stays null.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            switch (data)
            {
                case null: return null;
                case IGH_Goo goo: return goo;
                case int value: return new GH_Integer(value);
                case double value: return new GH_Number(value);
                case bool value: return new GH_Boolean(value);
                case string value: return new GH_String(value);
                case Point3d value: return new GH_Point(value);
                case Vector3d value: return new GH_Vector(value);
                case Line value: return new GH_Line(value);
                case Plane value: return new GH_Plane(value);
                case Interval value: return new GH_Interval(value);
                case Mesh value: return new GH_Mesh(value);
                case Curve value: return new GH_Curve(value);
                case Surface value: return new GH_Surface(value);
                case Brep value: return new GH_Brep(value);
                default: return new GH_ObjectWrapper(data);
            }
        }
    }
}
