/*
 * Static helpers that convert between Rhino geometry and Emu geometry structs in both directions
 * by copying coordinates. Points and vectors are copied component by component, bounding boxes and
 * lines through their two end points, and planes through their origin and X and Y axes. The
 * overloads share names and are chosen by argument type, so one name serves each direction.
 */
using Geometry = Emu.Geometry;
using RhinoGeo = Rhino.Geometry;

namespace Emu.Grasshopper
{
	public static class StructConverters
	{
		public static Geometry.Structs.EmuPoint Point(RhinoGeo.Point3d pt)
		{
			return new Geometry.Structs.EmuPoint(pt.X, pt.Y, pt.Z);
		}

		public static RhinoGeo.Point3d Point(Geometry.Structs.EmuPoint pt)
		{
			return new RhinoGeo.Point3d(pt.X, pt.Y, pt.Z);
		}

		public static Geometry.Structs.EmuVector Vector(RhinoGeo.Vector3d vec)
		{
			return new Geometry.Structs.EmuVector(vec.X, vec.Y, vec.Z);
		}

		public static RhinoGeo.Vector3d Vector(Geometry.Structs.EmuVector vec)
		{
			return new RhinoGeo.Vector3d(vec.X, vec.Y, vec.Z);
		}

		public static Geometry.Structs.EmuBoundingBox BoundingBox(RhinoGeo.BoundingBox bb)
		{
			// Both corners go through the Point overloads, so bounding boxes reuse the
			// component-by-component point copy.
			return new Geometry.Structs.EmuBoundingBox(Point(bb.Min), Point(bb.Max));
		}

		public static RhinoGeo.BoundingBox BoundingBox(Geometry.Structs.EmuBoundingBox bb)
		{
			return new RhinoGeo.BoundingBox(Point(bb.Min), Point(bb.Max));
		}

		public static Geometry.Structs.EmuLine Line(RhinoGeo.Line line)
		{
			return new Geometry.Structs.EmuLine(Point(line.From), Point(line.To));
		}


		public static RhinoGeo.Line Line(Geometry.Structs.EmuLine line)
		{
			return new RhinoGeo.Line(Point(line.From), Point(line.To));
		}


		public static RhinoGeo.Plane Plane(Geometry.Structs.EmuPlane plane)
		{
			// Only the origin and the X and Y axes are passed; any normal is left for the Rhino
			// plane constructor to derive.
			return new RhinoGeo.Plane(Point(plane.Origin), Vector(plane.XAxis), Vector(plane.YAxis));
		}

		public static Geometry.Structs.EmuPlane Plane(RhinoGeo.Plane plane)
		{
			return new Geometry.Structs.EmuPlane(Point(plane.Origin), Vector(plane.XAxis), Vector(plane.YAxis));
		}
	}
}
