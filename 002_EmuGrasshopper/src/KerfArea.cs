/*
 * Plain data holder pairing a brep region with its unrolled brep and a radius; the properties just
 * read and write their fields, and the empty constructor leaves both breps null and the radius
 * zero.
 */
using Emu.Geometry.Base;
using Grasshopper;
using Rhino;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
   public class KerfArea
    {
        double _radius;
        Brep _brepArea;
        Brep _unrolled;

        #region Properties
        public Brep Unrolled
        {
            get { return _unrolled; }
            set { _unrolled = value; }
        }
        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
        public Brep Brep
        {
            get { return _brepArea; }
            set { _brepArea = value; }
        }
        #endregion
        #region Constructors
        public KerfArea()
        {
        }
        #endregion
   
    }
}
