/*
 * Abstract base for cross sections; it holds an index, an optional text index, the derived area,
 * Ix, Iy and J, and a centroid. The derived values and the centroid have protected setters, so
 * only subclasses fill them, normally from their CalcSectionProperties. Geometry comes from the
 * abstract ComputeGeometricRepresentation, and the parameterless overload uses EmuPlane.WorldXY.
 */
using Emu.Geometry.Structs;

namespace Emu.Structural.CrossSection
{
    public abstract class XSection : Emu.Geometry.Base.IIndexable
    {
        #region Fields

        private int index;

        private string textIndex;

        private double area;

        private double iy;

        private double ix;

        private double j;

        private EmuPoint centroid;

        #endregion Fields

        public XSection()
        {
        }

        #region Properties

        public int Index
        {
            get => index; set => index = value;
        }

        public string TextIndex
        {
            get => textIndex; set => textIndex = value;
        }

        public double A
        {
            get => area; protected set => area = value;
        }

        public double Iy
        {
            get => iy; protected set => iy = value;
        }

        public double Ix
        {
            get => ix; protected set => ix = value;
        }

        public double J
        {
            get => j; protected set => j = value;
        }

        public abstract double ExternalPerimeterLength { get; }

        public abstract double MaximumDepth { get; }

        public abstract double MaximumWidth { get; }

        /// <summary>
        /// Geometric Centroid
        /// </summary>
        public EmuPoint GeometricCentroid
        {
            // HollowBox, SolidBox and GenericSection do not assign this, so for them it keeps the
            // field's default value.
            get => centroid; protected set => centroid = value;
        }
        #endregion Properties

        #region Methods
        public abstract void CalcSectionProperties();

        public abstract EmuPoint[] ComputeGeometricRepresentation(EmuPlane plane);

        public EmuPoint[] ComputeGeometricRepresentation()
        {
            return ComputeGeometricRepresentation(EmuPlane.WorldXY);
        }

        #endregion Methods
    }
}
