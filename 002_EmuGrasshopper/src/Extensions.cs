/*
 * Extension methods that convert geometry between Rhino's types and the Emu types, in both
 * directions, component by component. Converting an Interval, a Vector3d or a Plane into Emu
 * checks validity first and returns the matching Unset value for invalid input. Points, lines and
 * boxes are copied without a check. Mesh conversion is handed off: Rhino to Emu goes through
 * RhinoUtils and then fills normals, and Emu to Rhino goes through
 * MeshConverters.BuildRhinoMeshFromEmuMesh.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Emu.Grasshopper
{
    public static class Extensions
    {
        /// <summary>
        /// An invalid interval, for example one with an unset end, becomes EmuDomain.Unset instead
        /// of a domain built from its values.
        /// </summary>
        public static EmuDomain ToEmuDomain( this Interval interval )
        {
            if ( !interval.IsValid )
                return EmuDomain.Unset;
            
            return new EmuDomain( interval.T0, interval.T1 );
        }
        public static Point3d ToPoint3d( this EmuPoint emuPt )
        {
            return new Point3d( emuPt.X, emuPt.Y, emuPt.Z );
        }
        public static EmuPoint ToEmuPoint( this Point3d pt )
        {
            return new EmuPoint( pt.X, pt.Y, pt.Z );
        }

        public static Vector3d ToVector3d( this EmuVector emuVec )
        {
            return new Vector3d( emuVec.X, emuVec.Y, emuVec.Z );
        }
        public static EmuVector ToEmuVector( this Vector3d vec )
        {
            if ( !vec.IsValid )
                return EmuVector.Unset;

            return new EmuVector( vec.X, vec.Y, vec.Z );
        }

        public static Line ToRhinoLine(this EmuLine line )
        {
            return new Line( line.From.ToPoint3d(), line.To.ToPoint3d() );
        }
        public static EmuLine ToEmuLine( this Line line )
        {
            return new EmuLine( line.From.ToEmuPoint(), line.To.ToEmuPoint() );
        }

        /// <summary>
        /// Only the origin and normal are passed on, so the Plane(origin, normal) constructor
        /// chooses the in-plane axes of the result; a round trip can keep the normal but turn the X
        /// and Y axes.
        /// </summary>
        public static Plane ToRhinoPlane(this EmuPlane plane )
        {
            return new Plane( plane.Origin.ToPoint3d(), plane.Normal.ToVector3d() );
        }
        public static EmuPlane ToEmuPlane(this Plane plane)
        {
            if ( !plane.IsValid )
                return EmuPlane.Unset;

            return new EmuPlane( plane.Origin.ToEmuPoint(), plane.Normal.ToEmuVector() );
        }
        
        public static BoundingBox ToRhinoBoundingBox(this EmuBoundingBox box )
        {
            return new BoundingBox( box.Min.ToPoint3d(), box.Max.ToPoint3d() );
        }
        public static EmuBoundingBox ToEmuBoundingBox(this BoundingBox box)
        {
            return new EmuBoundingBox( box.Min.ToEmuPoint(), box.Max.ToEmuPoint() );
        }

        /// <summary>
        /// Keeps order and count: item i of the result converts item i of the input.
        /// </summary>
        public static List<EmuPoint> ToEmuPoints(this List<Point3d> points )
        {
            var ptsOut = new List<EmuPoint>();
            for(int i = 0; i < points.Count; i++)
                ptsOut.Add( points[i].ToEmuPoint() );

            return ptsOut;
        }
        public static List<Point3d> ToPoints3d(this List<EmuPoint> points)
        {
            var ptsOut = new List<Point3d>();
            for ( int i = 0; i < points.Count; i++ )
                ptsOut.Add(points[i].ToPoint3d());

            return ptsOut;
        }

        /// <summary>
        /// Face and vertex normals are calculated only after UnifyNormals has run, so they follow
        /// the unified face orientation.
        /// </summary>
        public static EmuMesh ToEmuMesh( this Mesh mesh )
        {
            var emuMesh = RhinoUtils.CreateEmuMeshFromRhinoMesh( mesh );
            emuMesh.UnifyNormals();
            emuMesh.CalculateFacesAndVerticesNormals();
            return emuMesh;
        }
        public static Mesh ToRhinoMesh(this EmuMesh mesh)
        {
            return MeshConverters.BuildRhinoMeshFromEmuMesh(mesh);
        }

        public static Polyline ToRhinoPolyline( this EmuPolyline polyline )
        {
            var corners = polyline.Corners;
            List<Point3d> points = new List<Point3d>();
            foreach (var corner in corners)
                points.Add(corner.ToPoint3d());

            return new Polyline(points);
        }
    }
}
