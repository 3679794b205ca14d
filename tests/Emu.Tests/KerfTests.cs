/*
 * Tests the kerf workflow on small meshes: ring meshes from looping over a 2 × 2 quad grid, and
 * the KerfStructure component and KerfApp on an octahedron, where each of the eight faces becomes
 * a loft that is unrolled flat. The helpers read Grasshopper output trees by branch path and
 * measure distances to Brep faces. This lets hole, fillet and mid-line outputs be checked against
 * the lofts and their flat copies. The first path index picks the strip, which ties each branch to
 * the loft and unrolled Brep of that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emu.Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class KerfTests
    {
        /// <summary>
        /// Reads every item of a branch as a Point3d through its script value.
        /// </summary>
        private static IEnumerable<Point3d> Points(IGH_Structure tree, GH_Path path) =>
            tree.get_Branch(path).Cast<IGH_Goo>().Select(goo => (Point3d)goo.ScriptVariable());

        /// <summary>
        /// Single requires the branch to hold exactly one curve.
        /// </summary>
        private static Curve CurveIn(IGH_Structure tree, GH_Path path) => (Curve)tree.get_Branch(path).Cast<IGH_Goo>().Single()?.ScriptVariable();

        /// <summary>
        /// Returns the smallest distance from the point to any face's surface, using each face's
        /// closest surface parameters.
        /// </summary>
        private static double Distance(Brep brep, Point3d point) => Enumerable.Range(0, brep.Faces.Count).Min(i =>
        {
            brep.Faces[i].ClosestPoint(point, out double u, out double v);
            return brep.Faces[i].PointAt(u, v).DistanceTo(point);
        });

        /// <summary>
        /// Samples each face at parameters (0,0), (1,0), (1,1) and (0,1), which are its corners
        /// when its domain is the unit square.
        /// </summary>
        private static IEnumerable<Point3d> Corners(Brep brep) => Enumerable.Range(0, brep.Faces.Count)
            .SelectMany(i => new[] { brep.Faces[i].PointAt(0, 0), brep.Faces[i].PointAt(1, 0), brep.Faces[i].PointAt(1, 1), brep.Faces[i].PointAt(0, 1) });

        [Fact]
        public void RingMeshOfALoopedVertexKeepsItsQuads()
        {
            // 2 x 2 unit quads; the middle vertex (1, 1, 0) is the only inner one, so it alone is looped.
            var mesh = new Mesh();
            // Vertex index is 3j + i, so each face lists its corners counter-clockwise as seen
            // from +z.
            for (int j = 0; j <= 2; j++)
                for (int i = 0; i <= 2; i++) mesh.Vertices.Add(new Point3d(i, j, 0));
            for (int j = 0; j < 2; j++)
                for (int i = 0; i < 2; i++) mesh.Faces.AddFace(3 * j + i, 3 * j + i + 1, 3 * j + i + 4, 3 * j + i + 3);
            var emuMesh = RhinoUtils.CreateEmuMeshFromRhinoMesh(mesh);
            var looper = new MeshLooper(emuMesh);
            looper.SetTraverser(new SequentialTraverser(emuMesh));
            // Looping starts at vertex 0 with a sequential traverser. The single ring must keep
            // all four quads and all nine vertices.
            looper.InitializeLooping(0);

            var ring = looper.CreateRingMeshes().Single();
            Assert.Equal(4, ring.Faces.Count);
            Assert.All(Enumerable.Range(0, 4), f => Assert.True(ring.Faces[f].IsQuad));
            Assert.Equal(9, ring.Vertices.Count);
        }

        private static Mesh Octahedron()
        {
            var mesh = new Mesh();
            foreach (var p in new[] { new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(-1, 0, 0), new Point3d(0, -1, 0), new Point3d(0, 0, 1), new Point3d(0, 0, -1) })
                mesh.Vertices.Add(p);
            for (int i = 0; i < 4; i++)
            {
                // Upper faces run i, i + 1, then the top apex. Lower faces swap the first two, so
                // both halves wind the same way as seen from outside.
                mesh.Faces.AddFace(i, (i + 1) % 4, 4);
                mesh.Faces.AddFace((i + 1) % 4, i, 5);
            }
            return mesh;
        }

        private static KerfApp Kerf(double holeDistance)
        {
            var app = new KerfApp(Octahedron());
            // The second value is always 0.03, so only the first changes between uses.
            app.SetHoleDistances(holeDistance, 0.03);
            app.TraverseSequence = new List<int> { 0, 1, 2, 3, 4, 5 };
            return app;
        }

        [Fact]
        public void KerfStructureUnrollsOneFlatStripPerFaceOfAnOctahedron()
        {
            var document = new GH_Document();
            var component = document.Add<GH_KerfStructure>();
            component.Set(0, Octahedron());
            // Input 1 gets the sequence 0 to 5, the same one Kerf gives KerfApp.TraverseSequence.
            component.Set(1, 0, 1, 2, 3, 4, 5);
            document.NewSolution(true);

            Assert.Empty(component.Errors());
            var lofts = component.Out<Brep>(1);
            var unrolled = component.Out<Brep>(2);
            Assert.Equal(8, lofts.Count);
            Assert.Equal(8, unrolled.Count);
            // Output 6 lists the indices 0..7 in order, one per strip.
            Assert.Equal(Enumerable.Range(0, 8), component.Out<int>(6));
            for (int m = 0; m < 8; m++)
            {
                // Every sampled corner of an unrolled strip must lie at z = 0, and unrolling must
                // keep the loft's area to nine places.
                Assert.All(Corners(unrolled[m]), p => Assert.Equal(0, p.Z, 9));
                Assert.Equal(AreaMassProperties.Compute(lofts[m]).Area, AreaMassProperties.Compute(unrolled[m]).Area, 9);
            }

            // a hole lies on the flat part of its face, between the face's two fillet lines
            var holes = component.Params.Output[12].VolatileData;
            var unrolledHoles = component.Params.Output[13].VolatileData;
            var fillets = component.Params.Output[15].VolatileData;
            // There are 8 × 3 × 2 = 48 hole branches. path[0] picks the strip, and (path[0],
            // path[1]) picks its fillet branch.
            Assert.Equal(8 * 3 * 2, holes.PathCount);
            foreach (var path in holes.Paths)
            {
                var lines = fillets.get_Branch(new GH_Path(path[0], path[1])).Cast<IGH_Goo>().Select(goo => (Curve)goo.ScriptVariable()).ToList();
                // A surface spanned by the ends of the two fillet lines is the flat part the holes
                // must lie on.
                var face = NurbsSurface.CreateFromCorners(lines[0].PointAtStart, lines[1].PointAtStart, lines[1].PointAtEnd, lines[0].PointAtEnd).ToBrep();
                Assert.All(Points(holes, path), p => Assert.True(Distance(face, p) < 1e-9));
                // The unrolled holes must lie at z = 0 and on the unrolled strip of the same
                // index.
                Assert.All(Points(unrolledHoles, path), p => Assert.True(Math.Abs(p.Z) < 1e-9 && Distance(unrolled[path[0]], p) < 1e-9));
            }

            // the mid line of each inner, seamless face lies on its loft; unrolled, it lies flat on the unrolled strip
            var midLines = component.Params.Output[19].VolatileData;
            var unrolledMidLines = component.Params.Output[20].VolatileData;
            // Each of the eight faces has two mid-line branches.
            Assert.Equal(8 * 2, midLines.PathCount);
            foreach (var path in midLines.Paths)
            {
                Curve line = CurveIn(midLines, path), flat = CurveIn(unrolledMidLines, path);
                // Samples the start, middle and end of each mid line. Unrolling must also keep the
                // curve's length.
                Assert.All(new[] { 0, 0.5, 1 }.Select(line.PointAtNormalizedLength), p => Assert.True(Distance(lofts[path[0]], p) < 1e-9));
                Assert.All(new[] { 0, 0.5, 1 }.Select(flat.PointAtNormalizedLength), p => Assert.True(Math.Abs(p.Z) < 1e-9 && Distance(unrolled[path[0]], p) < 1e-9));
                Assert.Equal(line.GetLength(), flat.GetLength(), 9);
            }
        }

        [Fact]
        public void UnitsUnfoldedByOneUnfolderGetTheirOwnPiecesAndAFailedUnrollIsReported()
        {
            var app = Kerf(0.04);
            app.Initialize();
            // Joins every unrolled corner of every kerf face into one string, so the comparison
            // catches any piece that moved.
            string Pieces() => string.Join(" | ", app.KerfUnits.SelectMany(unit => unit.KerfFaces).Select(face => string.Join(" ", Corners(face.Unrolled))));
            var own = Pieces();
            var unfolder = new UnFolder();
            // One UnFolder is reused for all units, and the pieces must match those from
            // Initialize, so no unit picks up another's geometry.
            foreach (var unit in app.KerfUnits) unfolder.Unfold(unit);
            Assert.Equal(own, Pieces());

            // Holes beyond the sheet lie on no face, so no unit unrolls.
            Assert.ThrowsAny<Exception>(() => Kerf(0.5).Initialize());
        }
    }
}
