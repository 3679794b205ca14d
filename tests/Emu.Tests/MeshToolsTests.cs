/*
 * Exercises mesh components and helpers through Grasshopper documents: vertex normals and areas on
 * flat, pyramid and roof meshes, appending meshes into one EmuMesh, Danzer packing levels, a
 * spring-surface relaxation, surface joining and the timber material reader. Each test sets
 * inputs, calls NewSolution, then reads outputs by index. For GH_GetVextexNormals, output 0 holds
 * normals, output 1 points and output 2 vertex areas, whose sums are checked against face areas
 * worked out by hand.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Emu.Geometry.Base;
using Emu.Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class MeshToolsTests
    {
        [Fact]
        public void VertexNormalsOfFlatQuadMeshPointAlongItsNormalAndAreasSumToMeshArea()
        {
            // 2 x 1 quads in the plane z = 1, counter-clockwise seen from +z.
            var mesh = new Mesh();
            for (int j = 0; j <= 1; j++)
                for (int i = 0; i <= 2; i++) mesh.Vertices.Add(new Point3d(i, j, 1));
            // Vertex index is 3j + i, so faces 0-1-4-3 and 1-2-5-4 run counter-clockwise as seen
            // from +z.
            mesh.Faces.AddFace(0, 1, 4, 3);
            mesh.Faces.AddFace(1, 2, 5, 4);
            var doc = new GH_Document();
            var normals = doc.Add<GH_GetVextexNormals>();
            normals.Set(0, mesh);
            doc.NewSolution(false);
            Assert.Empty(normals.Errors());
            var vectors = normals.Out<Vector3d>(0);
            Assert.Equal(6, vectors.Count);
            // Every normal, once unitized, must be +z. Unitize returns false for a zero vector, so
            // a missing normal also fails.
            Assert.All(vectors, v => { Assert.True(v.Unitize()); Assert.Equal(new Vector3d(0, 0, 1), v); });
            // Vertex 5 is i = 2, j = 1, at (2, 1, 1).
            Assert.Equal(new Point3d(2, 1, 1), normals.Out<Point3d>(1)[5]);
            // The vertex areas must split the mesh area of 2 × 1 = 2 with nothing lost or counted
            // twice.
            Assert.Equal(2, normals.Out<double>(2).Sum(), 9);
        }

        [Fact]
        public void MeshesAppendedToOneStructureGetTheirOwnFaceIndices()
        {
            // Two triangles, at x = 0 and x = 5, appended one after the other: faces 0 and 1.
            var structure = new EmuMesh();
            foreach (var x in new[] { 0.0, 5.0 })
            {
                var mesh = new Mesh();
                foreach (var p in new[] { new Point3d(x, 0, 0), new Point3d(x + 1, 0, 0), new Point3d(x, 1, 0) }) mesh.Vertices.Add(p);
                mesh.Faces.AddFace(0, 1, 2);
                // The same structure is passed by ref each time, so the second mesh is appended
                // after the first.
                Assert.True(MeshConverters.CreateNodesBarsPanelsFromMeshNew(ref structure, mesh, "panels"));
            }
            Assert.Equal(new[] { 0, 1 }, structure.GetFaces().Select(f => f.Index));
            // Face 1 comes from the second mesh, whose first corner is at x = 5.
            Assert.Equal(5, structure.GetFace(1).GetCorners()[0].Point.X);
        }

        [Fact]
        public void VertexAreasOfTriangleMeshSumToMeshArea()
        {
            // A pyramid over the square (±1, ±1, 0) with its apex at (0, 0, 1): four triangles of area √2.
            var mesh = new Mesh();
            foreach (var p in new[] { new Point3d(1, 1, 0), new Point3d(-1, 1, 0), new Point3d(-1, -1, 0), new Point3d(1, -1, 0), new Point3d(0, 0, 1) })
                mesh.Vertices.Add(p);
            // Each side is ½ × 2 × √2, where √2 is the slant from an edge midpoint such as (1, 0,
            // 0) to the apex; the base is left open.
            for (int i = 0; i < 4; i++) mesh.Faces.AddFace(i, (i + 1) % 4, 4);
            var doc = new GH_Document();
            var normals = doc.Add<GH_GetVextexNormals>();
            normals.Set(0, mesh);
            doc.NewSolution(false);
            Assert.Equal(4 * Math.Sqrt(2), normals.Out<double>(2).Sum(), 9);
        }

        [Fact]
        public void ReversedFaceIsUnifiedAndTrapezoidAreasComeFromTheDiagonals()
        {
            // A roof of two trapezoids: eaves 4 long at y = ±1, ridge 2 long at z = 0.5; each 3 √5 / 2 in area.
            var points = new[] { new Point3d(-2, -1, 0), new Point3d(2, -1, 0), new Point3d(1, 0, 0.5), new Point3d(-1, 0, 0.5), new Point3d(2, 1, 0), new Point3d(-2, 1, 0) };
            var doc = new GH_Document();
            // Both variants share face 0-1-2-3. Their second face is listed once as 3, 2, 4, 5 and
            // once reversed as 5, 4, 2, 3. Both components sit in one document, so one NewSolution
            // computes both.
            var roofs = new[] { new[] { 3, 2, 4, 5 }, new[] { 5, 4, 2, 3 } }.Select(second =>
            {
                var mesh = new Mesh();
                foreach (var p in points) mesh.Vertices.Add(p);
                mesh.Faces.AddFace(0, 1, 2, 3);
                mesh.Faces.AddFace(second[0], second[1], second[2], second[3]);
                var normals = doc.Add<GH_GetVextexNormals>();
                normals.Set(0, mesh);
                return normals;
            }).ToList();
            doc.NewSolution(false);
            // Equal normals mean the reversed face is turned to match its neighbour before the
            // normals are taken.
            Assert.Equal(roofs[0].Out<Vector3d>(0), roofs[1].Out<Vector3d>(0));
            // Each trapezoid has parallel sides 4 and 2 and slant height √(1 + 0.25) = √5/2, so (4
            // + 2)/2 × √5/2 = 3√5/2 each.
            Assert.Equal(3 * Math.Sqrt(5), roofs[1].Out<double>(2).Sum(), 9);
        }

        [Fact]
        public void DanzerLevelZeroGivesTheTileAndLevelOneItsChildren()
        {
            var doc = new GH_Document();
            var danzer = doc.Add<GH_DanzerPacking>();
            // Input 2 is the level, here 0, and input 1 is 2.0.
            danzer.Set(0, 0);
            danzer.Set(1, 2.0);
            danzer.Set(2, 0);
            doc.NewSolution(false);
            var tile = Assert.Single(danzer.Out<Mesh>(0));
            // Level zero must give one tile, of type 0.
            Assert.Equal(new[] { 0 }, danzer.Out<int>(1));
            Assert.Equal(4, tile.Vertices.Count);
            Assert.Equal(4, tile.Faces.Count);
            Assert.Contains(Enumerable.Range(0, 4), i => new Point3d(tile.Vertices[i].X, tile.Vertices[i].Y, tile.Vertices[i].Z).DistanceTo(new Point3d(2.7527638, 1.3763819, 0)) < 1e-5);

            // A splits into 11 tiles, K into 2; the types are the tile types 0..3.
            danzer.Set(2, 1);
            doc.NewSolution(false);
            Assert.Equal(11, danzer.Out<Mesh>(0).Count);
            // In output order, the types are six of type 3, three of type 1 and two of type 2.
            Assert.Equal(new[] { 3, 3, 3, 3, 3, 3, 1, 1, 1, 2, 2 }, danzer.Out<int>(1));
            // With input 0 set to 3 the starting tile changes, and at level one it splits into
            // two.
            danzer.Set(0, 3);
            doc.NewSolution(false);
            Assert.Equal(2, danzer.Out<Mesh>(0).Count);
        }

        [Fact]
        public void PointRelaxedWithSpringSurfLandsOnPlaneSurface()
        {
            var doc = new GH_Document();
            var design = doc.Add<GH_TimberDesignParams>();
            design.Set(0, true);
            design.Set(1, 0.9);
            var springs = doc.Add<GH_SpringSurf>();
            springs.Set(0, NurbsSurface.CreateFromCorners(new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 4, 2), new Point3d(0, 4, 2)));
            springs.Set(1, new Point3d(1, 2, 3));
            springs.Set(2, 100.0);
            springs.Set(3, 0.0);
            springs.Set(4, 1); // closest point
            springs.Set(5, 1);
            springs.Wire(6, design);
            var model = doc.Add<GH_Model>();
            model.Wire(0, springs);
            var properties = doc.Add<GH_DynamicRelaxationProperties>();
            var solver = doc.Add<GH_DrStatSolver>();
            solver.Wire(0, model);
            solver.Wire(1, properties);
            // Input 2 of the solver is set to 500.
            solver.Set(2, 500);
            doc.NewSolution(false);
            Assert.Empty(springs.Errors().Concat(model.Errors()).Concat(solver.Errors()));
            var results = solver.First<GHT_AnalysisResults>(0);
            var point = results.Result.DisplacedNode(0, 1.0);
            // The plane z = y / 2; the closest point of (1, 2, 3) is (1, 2.8, 1.4), the vertical one (1, 2, 1).
            Assert.Equal(0, point.Z - point.Y / 2, 3);
            // These checks use three and two decimal places instead of nine. A z of 1.4 tells the
            // closest-point mode apart from the vertical one, which would give 1.
            Assert.Equal(1.4, point.Z, 2);
        }

        [Fact]
        public void SpringSurfSurfaceJoinsOnlyWhatTouches()
        {
            // Each patch is 4 wide starting at x, so Patch(0) and Patch(4) share the edge x = 4,
            // and Patch(10) touches neither.
            RhinoEmuSurface Patch(double x) => new RhinoEmuSurface(NurbsSurface.CreateFromCorners(new Point3d(x, 0, 0), new Point3d(x + 4, 0, 0), new Point3d(x + 4, 4, 2), new Point3d(x, 4, 2)));
            RhinoEmuSurface surface = Patch(0), neighbour = Patch(4), apart = Patch(10);
            // Within 0.001 the touching pair must join. For the apart pair both calls must fail,
            // with the polysurface call returning null.
            Assert.True(surface.JoinSurfaces(new[] { surface, neighbour }, 0.001, out var joined) && joined != null);
            Assert.NotNull(surface.CreatePolySurfaceFromTwoSurfaces(neighbour, 0.001));
            Assert.False(surface.JoinSurfaces(new[] { surface, apart }, 0.001, out joined));
            Assert.Null(surface.CreatePolySurfaceFromTwoSurfaces(apart, 0.001));
        }

        [Fact]
        public void TimberDatabaseReadsClassesWithDensitiesInKgPerCubicMetre()
        {
            // The CSV is read from a Data folder next to the test assembly.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "SolidTimberStrengthClasses.csv");
            var doc = new GH_Document();
            var reader = doc.Add<GH_ReadTimberMaterialDatabase>();
            reader.Set(0, path);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a decimal comma machine reads the file's decimal points
            // The finally restores the culture even if the solution throws, so later tests do not
            // run under the decimal-comma culture.
            try { doc.NewSolution(false); }
            finally { CultureInfo.CurrentCulture = culture; }
            var materials = reader.Out<GHT_TimberMaterial>(0);
            var c24 = materials.Single(m => m.Name == "C24");
            Assert.Equal(10, materials.Count);
            // Strengths and stiffness come out in pascals (24 MPa = 24e6), while densities stay in
            // kg/m³.
            Assert.Equal(24e6, c24.Fmk);
            Assert.Equal(0.5e6, c24.Ft90k);
            Assert.Equal(11000e6, c24.E0mean);
            Assert.Equal(350, c24.Rho_k);
            Assert.Equal(420, c24.Rho_mean);

            // A missing file must give an error naming the file and leave the output empty.
            reader.Set(0, Path.Combine(Path.GetTempPath(), "no-such-timber-file.csv"));
            doc.NewSolution(false);
            Assert.Contains(reader.Errors(), e => e.Contains("no-such-timber-file.csv"));
            Assert.Empty(reader.Out<GHT_TimberMaterial>(0));

            // With nothing on its inputs, the selector must give exactly one warning and no
            // output.
            var database = doc.Add<GH_SelectFromDatabase>();
            doc.NewSolution(false);
            Assert.Single(database.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Empty(database.Out<object>(0));
        }
    }
}
