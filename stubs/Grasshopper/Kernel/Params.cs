// Stand-in for the CAD host (Grasshopper), not the real one: the typed parameters the component managers create.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>Integer parameter; named values label its integers in a menu.</summary>
    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        private readonly List<KeyValuePair<string, int>> m_namedValues = new List<KeyValuePair<string, int>>();

        public Param_Integer() : base(new GH_InstanceDescription("Integer", "Int", "Contains a collection of integers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e01");

        /// <summary>
        /// Named values are only stored here and nothing reads them, whereas Grasshopper offers
        /// them as choices in the parameter's menu.
        /// </summary>
        public void AddNamedValue(string name, int value) => m_namedValues.Add(new KeyValuePair<string, int>(name, value));
    }

    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base(new GH_InstanceDescription("Number", "Num", "Contains a collection of numbers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e02");
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base(new GH_InstanceDescription("Boolean", "Bool", "Contains a collection of booleans", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e03");
    }

    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base(new GH_InstanceDescription("Text", "Txt", "Contains a collection of text", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e04");
    }

    public class Param_Interval : GH_PersistentParam<GH_Interval>
    {
        public Param_Interval() : base(new GH_InstanceDescription("Interval", "Intv", "Contains a collection of intervals", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e05");
    }

    public class Param_Point : GH_PersistentParam<GH_Point>, IGH_PreviewObject
    {
        public Param_Point() : base(new GH_InstanceDescription("Point", "Pt", "Contains a collection of points", "Params", "Geometry")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e06");
        /// <summary>
        /// Hidden is a plain flag in these stubs and nothing is previewed, unlike Grasshopper,
        /// where it switches the parameter's viewport preview off.
        /// </summary>
        public bool Hidden { get; set; }
    }

    public class Param_Vector : GH_PersistentParam<GH_Vector>, IGH_PreviewObject
    {
        public Param_Vector() : base(new GH_InstanceDescription("Vector", "Vec", "Contains a collection of vectors", "Params", "Geometry")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e07");
        public bool Hidden { get; set; }
    }

    public class Param_Line : GH_PersistentParam<GH_Line>, IGH_PreviewObject
    {
        public Param_Line() : base(new GH_InstanceDescription("Line", "Ln", "Contains a collection of lines", "Params", "Geometry")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e08");
        public bool Hidden { get; set; }
    }

    public class Param_Mesh : GH_PersistentParam<GH_Mesh>, IGH_PreviewObject
    {
        public Param_Mesh() : base(new GH_InstanceDescription("Mesh", "Mesh", "Contains a collection of meshes", "Params", "Geometry")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e09");
        public bool Hidden { get; set; }
    }

    public class Param_Surface : GH_PersistentParam<GH_Surface>, IGH_PreviewObject
    {
        public Param_Surface() : base(new GH_InstanceDescription("Surface", "Srf", "Contains a collection of surfaces", "Params", "Geometry")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e0a");
        public bool Hidden { get; set; }
    }

    /// <summary>Parameter of any data: goo is kept as it is, raw values are wrapped in the goo of their type.</summary>
    public class Param_GenericObject : GH_PersistentParam<IGH_Goo>, IGH_PreviewObject
    {
        public Param_GenericObject() : base(new GH_InstanceDescription("Generic Data", "Generic", "Contains a collection of generic data", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("0b7d4c5e-6a1f-4e2b-9c3d-1a2b3c4d5e0b");
        public bool Hidden { get; set; }

        internal override IGH_Goo Cast(object data) => GH_Convert.ToGoo(data);
    }
}
