/*
 * Holds the geometry of one kerf face of a unit: its centre, positive and negative edges, the cut
 * Brep and its unrolled copy, fillet curves, mid lines and zip-tie hole positions in both 3D and
 * unrolled form. KerfApp reads these to build its output trees and matches CenterEdge against the
 * unit's EdgeWhereSeamIs to find the seam face.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public class KerfFace
    {
        #region Fields

        private List<Curve> _fillets;
        private List<Curve> _unrolledFillets;
        private Rhino.Geometry.Point3d[] _unrolledUpperZipTieHoles;
        private Rhino.Geometry.Point3d[] _unrolledLowerZipTieHoles;
        private Rhino.Geometry.Curve _perpendicularMidLine;
        private Rhino.Geometry.Curve _unrolledPerpendicularMidLine;
        #endregion

        #region Props
        public Rhino.Geometry.Curve PerpendicularMidLine { get => _perpendicularMidLine; set => _perpendicularMidLine = value; }
        public Rhino.Geometry.Curve UnrolledPerpendicularMidLine { get => _unrolledPerpendicularMidLine; set => _unrolledPerpendicularMidLine = value; }
        #endregion
        #region Constructors
        /// <summary>
        /// Only the fillet lists start filled, as empty lists; the arrays, curves and Breps stay
        /// null until set.
        /// </summary>
        public KerfFace()
        {
            this._fillets = new List<Curve>();
            this._unrolledFillets = new List<Curve>();
        }
        #endregion
        /// <summary>
        /// KerfApp reads entries [0] and [1], so a face used for zip-tie output needs at least two
        /// points here; the same holds for the other three hole arrays.
        /// </summary>
        public Rhino.Geometry.Point3d[] UnrolledUpperZiptieHoles
        {
            get => _unrolledUpperZipTieHoles;
            set
            {
                _unrolledUpperZipTieHoles = value;
            }
        }

        public Rhino.Geometry.Point3d[] UnrolledLowerZiptieHoles
        {
            get => _unrolledLowerZipTieHoles;
            set
            {
                _unrolledLowerZipTieHoles = value;
            }
        }

        private EmuPoint[] _upperZipTieHoles;
        public EmuPoint[] UpperZiptieHoles
        {
            get => _upperZipTieHoles;
            set
            {
                _upperZipTieHoles = value;
            }
        }

        private EmuPoint[] _lowerZipTieHoles;
        public EmuPoint[] LowerZiptieHoles
        {
            get => _lowerZipTieHoles;
            set
            {
                _lowerZipTieHoles = value;
            }
        }
        public List<Rhino.Geometry.Curve> Fillets { get => _fillets; set => _fillets = value; }
        public List<Rhino.Geometry.Curve> UnrolledFillets { get => _unrolledFillets; set => _unrolledFillets = value; }
        /// <summary>
        /// Edge of the middle mesh; KerfApp tests its neighbour-face count for nakedness and its
        /// midpoint Z for ground contact.
        /// </summary>
        public EmuEdge CenterEdge { get; set; }
        public EmuEdge PositiveEdge { get; set; }
        public EmuEdge NegativeEdge { get; set; }

        public int Index { get; set; }

        public Rhino.Geometry.Brep Unrolled { get; set; }
        public Rhino.Geometry.Brep BrepFace { get; set; }

        public double AreaDifferenceBetweenFaceAndUnrolled { get; set; }
    }
}
