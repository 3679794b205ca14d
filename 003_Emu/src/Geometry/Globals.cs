namespace Emu.Geometry
{
    /// <summary>
    /// Names shared by the geometry classes.
    /// </summary>
    internal static class Globals
    {
        /// <summary>
        /// Layer name given to faces built from panels.
        /// </summary>
        public static string EmuLayerPanels { get { return "Panels"; } }
    }

    /// <summary>
    /// Default tolerances of the geometry classes.
    /// </summary>
    internal static class Configuration
    {
        /// <summary>
        /// Values with a magnitude below this count as zero.
        /// </summary>
        public static double DoubleZeroTolerance { get { return 1e-9; } }
    }
}

namespace EmuWires.Structures.Base
{
    /// <summary>
    /// Face types by corner count, compared with EmuFace.Type.
    /// </summary>
    public static class TypeMesh
    {
        public const int Triangle = 3;
        public const int Quadrilateral = 4;
    }
}
