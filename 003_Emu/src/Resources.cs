namespace Emu
{
    /// <summary>
    /// Texts of the library. Format strings take the arguments named in their comment.
    /// </summary>
    internal static class Resources
    {
        /// <summary>Nodes, elements, materials, sections, forces, supports.</summary>
        internal const string ModelPropertiesAsString = "Model:(nodes={0}, elements={1}, materials={2}, sections={3}, forces={4}, supports={5})";
        /// <summary>Result type label of the relax results.</summary>
        internal const string Summary = "Relax";
        /// <summary>Id, top width, top thickness, bottom width, bottom thickness, web height, web thickness.</summary>
        internal const string IShapeID = "{0}:(top={1}x{2}, bottom={3}x{4}, web={5}x{6})";
        internal const string DefaultXSection = "I-Shape";
        /// <summary>Outer radius, thickness.</summary>
        internal const string CircularHollowSection = "Circular Hollow:(r={0}, t={1})";

        /// <summary>
        /// Holder of hidden texts: returns the id it is given.
        /// </summary>
        internal static class cs
        {
            internal static string Get(string id) { return id; }
        }
    }
}

namespace Emu.Structural.Data
{
    internal static class ResultStrings
    {
        /// <summary>Result type, number of elements, number of nodes.</summary>
        internal static string ResultSummaryFormat() { return "{0}: {1} elements, {2} nodes"; }
    }
}

namespace Emu.Structural.MatrixStiffness
{
    internal static class Res
    {
        internal const string index = "No node with index ";
        internal const string indexsmall = "index ";
        internal const string dofsmall = ", dof ";
        internal const string forupdatemsg = "Not implemented, left for a future update.";
        internal const string irnotimplmsg = "Integration rule not implemented.";
        internal const string planestrainnotimplmsg = "Plane strain not implemented.";
        internal const string optnnotimpl = "Option not implemented.";
        internal const string mtsamesizeexcp = "Matrices must be of the same size.";
    }
}

namespace Emu.Mathematics
{
    internal static class Strings
    {
        internal const string EXCEPTION_LinearSolverNotImplemented = "Linear solver not implemented.";
        internal const string EXCEPTION_OnlyMathNet = "Only MathNet matrices can be used here.";
    }

    internal static class ErrorMessages
    {
        internal const string SizesOfMatricesAreNotEqual = "Sizes of matrices are not equal.";
    }
}

namespace Text
{
    /// <summary>
    /// Holder of hidden texts: each member returns its own key.
    /// </summary>
    internal static class C53020403f12ea960
    {
        internal static string C263a5daad2e12e68(int id0, int id1) { return nameof(C263a5daad2e12e68) + "(" + id0 + ", " + id1 + ")"; }
        internal static string Ce3b52e395e82f123(int id) { return nameof(Ce3b52e395e82f123) + "(" + id + ")"; }
    }
}

namespace g
{
    /// <summary>
    /// Holder of hidden texts: each member returns its own name.
    /// </summary>
    internal static class ax
    {
        internal static string yq() { return nameof(yq); }
        internal static string yb() { return nameof(yb); }
        internal static string zg() { return nameof(zg); }
        internal static string zh() { return nameof(zh); }
    }
}
