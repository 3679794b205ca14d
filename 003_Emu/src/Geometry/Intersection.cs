using Emu.Geometry.Structs;
using System;
using System.Collections.Generic;
using Emu.Data;
using Emu.Geometry.Base;

namespace Emu.Geometry {
  public static class Intersection {
    /// <summary>
    /// Intersects a finite segment with an infinite plane. pt stays Unset unless the result is
    /// singular.
    /// </summary>
    public static LinePlaneXStatus
    LinePlane( EmuLine line, EmuPlane plane, out EmuPoint pt ) {
      pt = EmuPoint.Unset;

      EmuVector v = line.To - line.From;
      EmuVector w = line.From - plane.Origin;  // (planeOrigin)

      double d = EmuVector.DotProduct( plane.Normal, v );
      // s = -(N·w)/(N·v) is the fraction along From→To where the plane is hit. E.g. From at z=2,
      // To at z=-2 and plane z=0 give s = 2/4 = 0.5.
      double n = -EmuVector.DotProduct( plane.Normal, w );

      double eps = 1e-06;
      // A near-zero d means the segment runs parallel to the plane, and dividing by it would blow
      // up.
      if (System.Math.Abs( d ) < eps) {
        // Are Line and Plane parallel?
        if (System.Math.Abs( n ) < eps)
          return LinePlaneXStatus.infinte; // overlapping
        else
          return LinePlaneXStatus.none; // parallel, but not overlapping.
      }

      double s = n / d;
      // Hits beyond either end of the segment are rejected.
      if (s < 0.0 || s > 1.0) return LinePlaneXStatus.none;

      pt = line.From + s * v;

      return LinePlaneXStatus.singular;
    } // LinePlane

    public static int
    PolyLineLineIntersection(
        EmuPolyline pLine,
        EmuLine line,
        out List<double> paramPolyline,
        out List<double> paramLine) {
      return PolyLineLineIntersection( pLine, line, out paramPolyline, out paramLine, 1e-05 ); // default tol.
    }
    /// <summary>
    /// Returns the hit count. Each polyline parameter is the segment index plus the local
    /// parameter, e.g. 0.25 along segment 2 gives 2.25.
    /// </summary>
    public static int
    PolyLineLineIntersection(
        EmuPolyline pLine,
        EmuLine line,
        out List<double> paramPolyline,
        out List<double> paramLine,
        double planarTolerance ) {

      paramPolyline = new List<double>();
      paramLine = new List<double>();

      int count = 0;

      if(!pLine.IsValid || !line.IsValid || !planarTolerance.IsValidDouble()) {
        return 0;
      }

      for (int i = 0; i < pLine.Segments.Count; i++) {

        // Plane spanned by the line and this segment. If either segment end lies off it by the
        // tolerance or more, the two are not coplanar and the segment is skipped.
        EmuPlane plane = new EmuPlane(
                     line.From,
                     line.To - line.From,
                     pLine.Segments[i].To - pLine.Segments[i].From
         );


        if ((plane.DistanceTo( pLine.Segments[i].From ) >= planarTolerance)
              || (plane.DistanceTo( pLine.Segments[i].To ) >= planarTolerance)) {
          continue;
        }

        if (LineLine( pLine.Segments[i], line, true, out double param0, out double param1 )) {
          // A hit on a corner is found on both segments that meet there; it is counted once.
          if (paramLine.Exists( t => line.PointAt( t ).DistanceTo( line.PointAt( param1 ) ) < planarTolerance ))
            continue;
          count++;

          // PolyLine param is segment index + segment param:

          param0 = param0 + i;
          paramPolyline.Add( param0 );

          paramLine.Add( param1 );
        }


      }//End for loop

      return count;
    } // PolyLineLineIntersection

    /// <summary>
    /// Reports closest-approach parameters on the two lines. The distance between the closest
    /// points is not checked here.
    /// </summary>
    public static bool
    LineLine(
        EmuLine line0,
        EmuLine line1,
        bool onlyFiniteSegments,
        out double param0, out double param1 ) {

      //http://geomalgorithms.com/a07-_distance.html

      // see link for article on calculating a the shortest distance between two lines in 3D.

      if (line0.To == line1.To) { param0 = 1d; param1 = 1d; return true; }
      // Shared endpoints return parameters of 0 or 1 directly, before the general solve.
      if (line0.From == line1.From) { param0 = 0d; param1 = 0d; return true; }

      if (line0.To == line1.From) { param0 = 1d; param1 = 0d; return true; }
      if (line0.From == line1.To) { param0 = 0d; param1 = 1d; return true; }

      EmuVector _Ay = line0.To - line0.From;  //line0.Direction;
      EmuVector _By = line1.To - line1.From; //line1.Direction;
      EmuVector _E = line0.From - line1.From;

      // Parameters come from a 2x2 system whose determinant AA*BB-AB² = AA*BB*sin² of the angle
      // between the directions, so directions within about 0.1 degree of parallel (or a zero-length
      // segment) give NaN parameters and false, whatever the segments' lengths.
      double _AA = EmuVector.DotProduct( _Ay, _Ay );
      double _AB = EmuVector.DotProduct( _Ay, _By );
      double _BB = EmuVector.DotProduct( _By, _By );

      // Solving 2x2 linear system of dot products; parallel lines have no single solution
      if (_AA * _BB - _AB * _AB <= 0.0017239487234092835 * 0.0017239487234092835 * _AA * _BB) {
        param0 = double.NaN;
        param1 = double.NaN;
        return false;
      }


      double _DE = EmuVector.DotProduct( _Ay, _E );
      double _EE = EmuVector.DotProduct( _By, _E );

      double param0_T = (_AB * _EE - _BB * _DE) / (_AA * _BB - _AB * _AB);
      double param1_T = (_AA * _EE - _AB * _DE) / (_AA * _BB - _AB * _AB);

      param0 = param0_T;
      param1 = param1_T;

      // When a closest point falls beyond either segment end, false is returned but the parameters
      // are still set.
      if ( onlyFiniteSegments) {
        if (param0_T < 0.0 || param0_T > 1.0 || param1_T < 0.0 || param1_T > 1.0) {
          return false;
        }
      }

      return true;
    }//End method

    public static List<EmuPolyline> MeshPlane( EmuMesh mesh, EmuPlane plane ) {
      return null;
    } //End method

  }
}
