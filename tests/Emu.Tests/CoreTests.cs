/*
 * Checks Emu's geometry, section properties, linear solvers, line loads, serialization, timber
 * joints, faces, meshes and repositories against values worked out by hand in each test. Every
 * floating comparison goes through Near, which rounds both sides to nine decimal places, so the
 * expected values are written as the closed-form expressions they come from. Each test builds its
 * own objects, so the tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Emu.Data;
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.CrossSection;
using Emu.Structural.Design.Timer;
using Emu.Structural.Elements;
using Emu.Structural.Material;
using Emu.Structural.Repositories;
using Xunit;

namespace Emu.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Assert.Equal with a precision of 9 rounds both values to nine decimal places before
        /// comparing them, so only differences of about 5e-10 or less pass.
        /// </summary>
        static void Near(double expected, double actual) => Assert.Equal(expected, actual, 9);

        /// <summary>
        /// Compares points one coordinate at a time with the same nine-place rounding, so a failure
        /// names the first coordinate that differs.
        /// </summary>
        static void Near(EmuPoint expected, EmuPoint actual)
        {
            Near(expected.X, actual.X);
            Near(expected.Y, actual.Y);
            Near(expected.Z, actual.Z);
        }

        [Fact]
        public void LineClosestPointAndSegmentDistance()
        {
            // The segment runs from the origin to (2, 0, 0). The boolean chooses the bounded
            // segment (true) or its infinite line (false): for (5, 1, 0) the line gives (5, 0, 0)
            // and the segment gives its end (2, 0, 0).
            var line = new EmuLine(0, 0, 0, 2, 0, 0);
            Near(new EmuPoint(1, 0, 0), line.ClosestPoint(new EmuPoint(1, 3, 4), true));
            Near(new EmuPoint(5, 0, 0), line.ClosestPoint(new EmuPoint(5, 1, 0), false));
            Near(new EmuPoint(2, 0, 0), line.ClosestPoint(new EmuPoint(5, 1, 0), true));
            // Distance from (5, 1, 0) to the clamped end (2, 0, 0) is sqrt(3² + 1²) = sqrt(10).
            Near(Math.Sqrt(10), line.DistanceTo(new EmuPoint(5, 1, 0), true));

            // Skew segments that pass over each other, segments whose lines cross beyond an end, parallel segments.
            Near(1, line.MinimumDistanceTo(new EmuLine(1, -1, 1, 1, 1, 1)));
            // The second segment lies on x = 5, so the gap runs from the end (2, 0, 0) to (5, 0,
            // 0) and not from a point inside either segment.
            Near(3, line.MinimumDistanceTo(new EmuLine(5, -1, 0, 5, 1, 0)));
            // The segments are parallel, one unit apart in y and offset in x, so the nearest pair
            // is the end (2, 0, 0) and (3, 1, 0), sqrt(1 + 1) apart.
            Near(Math.Sqrt(2), line.MinimumDistanceTo(new EmuLine(3, 1, 0, 4, 1, 0)));
        }

        [Fact]
        public void SectionProperties()
        {
            double r = 0.1, ri = 0.08;
            // The third argument is the wall thickness r - ri = 0.02, so A = π(0.01 - 0.0064) =
            // 0.0036π.
            var circle = new CircularHollowSection(0, r, r - ri);
            Near(Math.PI * (r * r - ri * ri), circle.A);
            Near(Math.PI * (Math.Pow(r, 4) - Math.Pow(ri, 4)) / 4, circle.Ix);
            // For a circular tube the torsion constant equals the polar moment Ix + Iy, and Ix =
            // Iy.
            Near(2 * circle.Iy, circle.J);

            var solid = new SolidBox(0, 0.1, 0.3);
            // Ix = b h³/12 with h = 0.3, so 0.3 is the vertical extent and 0.1 the width.
            Near(0.03, solid.A);
            Near(0.1 * Math.Pow(0.3, 3) / 12, solid.Ix);
            Near(0.3 * Math.Pow(0.1, 3) / 12, solid.Iy);

            double b = 0.2, h = 0.3, t = 0.01;
            var hollow = new HollowBox(0, b, h, t);
            // The outer rectangle minus the inner void, with a wall t on every side: 0.06 - 0.18 ×
            // 0.28 = 0.0096.
            Near(b * h - (b - 2 * t) * (h - 2 * t), hollow.A);
            Near((b * Math.Pow(h, 3) - (b - 2 * t) * Math.Pow(h - 2 * t, 3)) / 12, hollow.Ix);
            Near((h * Math.Pow(b, 3) - (h - 2 * t) * Math.Pow(b - 2 * t, 3)) / 12, hollow.Iy);
            // Bredt: 4 Am^2 / (mid-line perimeter / t).
            Near(4 * Math.Pow((b - t) * (h - t), 2) * t / (2 * (b - t) + 2 * (h - t)), hollow.J);

            // Unequal flanges: Ix about the section's own centroid, from the three rectangles' centroids.
            var ishape = new IShape("I", 0.2, 0.02, 0.3, 0.03, 0.25, 0.01);
            // The rectangles are a 0.2 × 0.02 top flange, a 0.3 × 0.03 bottom flange and a 0.01 ×
            // 0.25 web, stacked to a total height of 0.3. y holds each centroid's height above the
            // bottom (the web sits at 0.03 + 0.25/2 = 0.155) and own holds each rectangle's b
            // h³/12.
            double[] area = { 0.2 * 0.02, 0.3 * 0.03, 0.01 * 0.25 }, y = { 0.29, 0.015, 0.155 }, own = { 0.2 * Math.Pow(0.02, 3) / 12, 0.3 * Math.Pow(0.03, 3) / 12, 0.01 * Math.Pow(0.25, 3) / 12 };
            // A = 0.004 + 0.009 + 0.0025 = 0.0155, and the centroid is 0.0016825 / 0.0155 ≈ 0.1085
            // above the bottom.
            double A = area[0] + area[1] + area[2], centroid = (area[0] * y[0] + area[1] * y[1] + area[2] * y[2]) / A, Ix = 0;
            // Parallel-axis theorem: each rectangle's own inertia plus its area times its squared
            // offset from the centroid.
            for (int i = 0; i < 3; i++) Ix += own[i] + area[i] * Math.Pow(y[i] - centroid, 2);
            Near(A, ishape.A);
            Near(Ix, ishape.Ix);
            // All three rectangles are centred on the vertical axis, so Iy needs no offset terms
            // and each term is thickness times width cubed over 12.
            Near((0.02 * Math.Pow(0.2, 3) + 0.03 * Math.Pow(0.3, 3) + 0.25 * Math.Pow(0.01, 3)) / 12, ishape.Iy);
        }

        [Fact]
        public void PlanarProjectionDropsPointsOntoThePlane()
        {
            var plane = new EmuPlane(new EmuPoint(1, 0, 0), new EmuVector(1, 1, 0));
            // The unit normal is (1, 1, 0)/√2, and (3, 1, 7) lies 3/√2 in front of the plane
            // through (1, 0, 0). Subtracting 1.5 × (1, 1, 0) gives (1.5, -0.5, 7), and z is
            // untouched because the normal has no z part.
            Near(new EmuPoint(1.5, -0.5, 7), Transform.PlanarProjection(plane) * new EmuPoint(3, 1, 7));
        }

        [Fact]
        public void GaussSolversPivotWhereEliminationZeroesTheDiagonal()
        {
            // x + y = 3, x + y + z = 6, y + z = 5 gives (1, 2, 3); eliminating x leaves a zero at (1, 1) with y below it.
            double[,] K = { { 1, 1, 0 }, { 1, 1, 1 }, { 0, 1, 1 } }, M = { { 1, 1, 0, 3 }, { 1, 1, 1, 6 }, { 0, 1, 1, 5 } };
            // The assertions read each solution from the last column of the matrix handed to the
            // solver, so the clone gives the second solver its own copy of the augmented system.
            var core = new NumericalMatrix((double[,])M.Clone());
            Assert.True(LinearEquationSolver.Solve(M));
            Assert.True(GaussianElimination.Solve(core));
            // The factory solver takes K and the right-hand side as two matrices and returns the
            // solution as a column, read as x[i, 0].
            var solver = LinearSolverFactory.CreateLinearSolver(LinearSolverType.GaussianElimination);
            var x = solver.Solve(MatrixFactory.CreateDefaultMatrix(K), MatrixFactory.CreateDefaultMatrix(new double[,] { { 3 }, { 6 }, { 5 } }));
            for (int i = 0; i < 3; i++)
            {
                Near(i + 1, M[i, 3]);
                Near(i + 1, core[i, 3]);
                Near(i + 1, x[i, 0]);
            }
            // The two rows of this system are equal, so no pivot exists and the factory solver
            // must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => solver.Solve(MatrixFactory.CreateDefaultMatrix(new double[,] { { 1, 1 }, { 1, 1 } }),
                MatrixFactory.CreateDefaultMatrix(new double[,] { { 1 }, { 2 } })));
        }

        [Fact]
        public void LineLoadWithAnIndexGivesFixedEndMoments()
        {
            // q = 2 down on a 3 m line along Y: qL/2 at each end and qL²/12 about X, opposite at the two ends.
            var ends = new Model().ForceFactory.ApplyLinearLoad(0, new EmuLine(0, 0, 0, 0, 3, 0), new EmuVector(0, 0, -2));
            // Each end takes half of the total load 2 × 3 = 6, acting downward.
            Near(-3, ends[1].Force.Z);
            Near(-1.5, ends[0].Moment.X);
            Near(1.5, ends[1].Moment.X);
            // A length of 1.5, equal to the X component, means the end moment has no Y or Z part.
            Near(1.5, ends[0].Moment.Length);
        }

        [Fact]
        public void BinaryDataLoadsTheTypesItIsWrittenWithAndRefusesOthers()
        {
            var vectors = new List<EmuVector> { new EmuVector(1, 2, 3) };
            // Round-tripping a List<EmuVector> must give an element-wise equal list. The next line
            // serializes a System.Version, and deserializing it as object must throw
            // SerializationException.
            Assert.Equal(vectors, Serialization.BinaryArrayDeSerialize<List<EmuVector>>(Serialization.BinaryArraySerialize(vectors)));
            Assert.Throws<SerializationException>(() => Serialization.BinaryArrayDeSerialize<object>(Serialization.BinaryArraySerialize(new Version(1, 0))));
        }

        [Fact]
        public void TransformMovesPointsButNotDirections()
        {
            var direction = new EmuVector(1, 2, 3);
            // A translation moves only points, so the vector's components must stay (1, 2, 3).
            direction.Transform(Transform.Translation(5, 6, 7));
            Assert.Equal(new EmuVector(1, 2, 3), direction);
        }

        [Fact]
        public void TimberJointModesFollowEurocode5()
        {
            // EN 1995-1-1 (8.6 d-f) with beta = 1: beta is taken off after the root, and double yielding carries 1.15.
            double fh = 20, t1 = 40, t2 = 60, d = 8, my = 26800;
            var joint = new TimberJoints();
            // fh is passed for both members, followed by beta = 1. Mode 04 uses t1, and mode 05 is
            // the same expression with t2.
            Near(1.05 * fh * t1 * d / 3 * (Math.Sqrt(4 + 12 * my / (fh * d * t1 * t1)) - 1), joint.FailureMode04(fh, fh, t1, t2, d, 1, my));
            Near(1.05 * fh * t2 * d / 3 * (Math.Sqrt(4 + 12 * my / (fh * d * t2 * t2)) - 1), joint.FailureMode05(fh, fh, t1, t2, d, 1, my));
            // Mode 06 has no thickness term: 1.15 √(2 · 26800 · 20 · 8) ≈ 3367.8.
            Near(1.15 * Math.Sqrt(2 * my * fh * d), joint.FailureMode06(fh, fh, t1, t2, d, 1, my));
        }

        [Fact]
        public void PlaneFromEquationFitAndRemap()
        {
            // a*x + b*y + c*z + d = 0 with one coefficient as with several: 2z + 4 = 0 is z = -2.
            Near(new EmuPoint(0, 0, -2), new EmuPlane(0, 0, 2, 4).Origin);
            // 0x + 1y + 0z - 5 = 0 is y = 5, so the origin lands on the y axis at 5.
            Near(new EmuPoint(0, 5, 0), new EmuPlane(0, 1, 0, -5).Origin);
            // The three points satisfy z = 1 + 2x. The point (2, 5, 5) also does (1 + 4 = 5), so
            // the fitted plane must pass through it.
            Assert.True(EmuPlane.FitEmuPlaneToPoints(new[] { new EmuPoint(0, 0, 1), new EmuPoint(1, 0, 3), new EmuPoint(0, 1, 1) }, out var fit));
            Assert.Equal(0, fit.DistanceTo(new EmuPoint(2, 5, 5)), 9);
            // These points all lie in the vertical plane x = y, so their XY projections are
            // collinear, and both overloads must report failure for them.
            Assert.False(EmuPlane.FitEmuPlaneToPoints(new[] { new EmuPoint(0, 0, 0), new EmuPoint(1, 1, 1), new EmuPoint(2, 2, 5) }, out _));
            Assert.False(EmuPlane.FitEmuPlaneToPoints(new[] { new EmuPoint(0, 0, 0), new EmuPoint(1, 1, 1), new EmuPoint(2, 2, 5) }, out _, out _));
            // A point below WorldXY must keep its negative z after remapping, so the sign of the
            // out-of-plane coordinate is preserved.
            EmuPlane.WorldXY.RemapToEmuPlaneSpace(new EmuPoint(1, 2, -3), out EmuPoint below);
            Near(new EmuPoint(1, 2, -3), below);
        }

        [Fact]
        public void IntersectionsOfSegmentsPlanesAndPolylines()
        {
            // Short perpendicular segments still cross at their middles.
            Assert.True(Intersection.LineLine(new EmuLine(0, -0.1, 0, 0, 0.1, 0), new EmuLine(-0.1, 0, 0, 0.1, 0, 0), true, out double p0, out double p1));
            // Both segments are 0.2 long and cross at the origin, halfway along each.
            Near(0.5, p0);
            Near(0.5, p1);
            var plane = new EmuPlane(new EmuPoint(0.3, 0.7, 1.1), new EmuVector(0.2, 0.5, 0.9));
            // Both ends of this line are points of the plane, so the line lies in it and the
            // status is the infinite case rather than a single crossing.
            Assert.Equal(LinePlaneXStatus.infinte, Intersection.LinePlane(new EmuLine(plane.PointAt(0.1, 0.4), plane.PointAt(1.2, -0.7)), plane, out _));

            // A line through the square's corners (1,0) and (0,1) meets it twice, not once per segment.
            var square = new EmuPolyline(new List<EmuPoint> { new EmuPoint(0, 0, 0), new EmuPoint(1, 0, 0), new EmuPoint(1, 1, 0), new EmuPoint(0, 1, 0) }, true);
            // The line x + y = 1 runs from (2, -1) to (-1, 2) with direction (-3, 3), so (1, 0) is
            // at parameter 1/3 and (0, 1) at 2/3. Each corner belongs to two edges, so counting
            // once per edge would give four.
            Assert.Equal(2, Intersection.PolyLineLineIntersection(square, new EmuLine(2, -1, 0, -1, 2, 0), out _, out var onLine));
            Near(1.0 / 3, onLine[0]);
            Near(2.0 / 3, onLine[1]);
        }

        [Fact]
        public void AreasAnglesBoxesAndDomainsKeepTheirSense()
        {
            var clockwise = new EmuPolyline(new List<EmuPoint> { new EmuPoint(0, 0, 0), new EmuPoint(0, 1, 0), new EmuPoint(1, 1, 0), new EmuPoint(1, 0, 0) }, true);
            // The corners run clockwise seen from +z, yet the area must still come out as a
            // positive 1.
            Near(1, clockwise.TryGetArea());
            // With false, the angle from +x to +y is 1.5π and from +x to -y is 0.5π, so it is
            // measured clockwise as seen from +z of WorldXY.
            Near(1.5 * Math.PI, EmuVector.VectorAngle(new EmuVector(1, 0, 0), new EmuVector(0, 1, 0), EmuPlane.WorldXY, false));
            Near(0.5 * Math.PI, EmuVector.VectorAngle(new EmuVector(1, 0, 0), new EmuVector(0, -1, 0), EmuPlane.WorldXY, false));

            // A box inside another, around it, or across it.
            EmuBoundingBox big = new EmuBoundingBox(0, 0, 0, 10, 10, 10), small = new EmuBoundingBox(2, 3, 4, 5, 6, 7);
            // Intersection must not depend on argument order: with one box inside the other, both
            // orders return the inner box.
            foreach (var box in new[] { EmuBoundingBox.Intersection(small, big), EmuBoundingBox.Intersection(big, small) })
            {
                Near(small.Min, box.Min);
                Near(small.Max, box.Max);
            }
            // This box spans x from -5 to 15, so it is clipped to big's 0..10 in x and kept whole
            // in y and z.
            var across = EmuBoundingBox.Intersection(new EmuBoundingBox(-5, 2, 2, 15, 4, 4), big);
            Near(new EmuPoint(0, 2, 2), across.Min);
            Near(new EmuPoint(10, 4, 4), across.Max);
            // Boxes that do not meet must give a result whose Max is the origin.
            Near(EmuPoint.Origin, EmuBoundingBox.Intersection(new EmuBoundingBox(11, 0, 0, 12, 1, 1), big).Max);

            EmuDomain down = new EmuDomain(3, 1), up = new EmuDomain(3, 2);
            // Both domains start at 3, so the ordering is decided by the second value, where 1 <
            // 2.
            Assert.True(down < up && down <= up && !(down >= up) && !(down > up));
            // An unset domain, or one with NaN bounds, adds nothing to the union, which returns
            // the other domain unchanged.
            Assert.Equal(new EmuDomain(1, 2), EmuDomain.FromUnion(new EmuDomain(1, 2), EmuDomain.Unset));
            Assert.Equal(new EmuDomain(1, 2), EmuDomain.FromUnion(new EmuDomain(1, 2), new EmuDomain(double.NaN, double.NaN)));
        }

        [Fact]
        public void FacesAndMeshesTrackTheirGeometry()
        {
            // Five vertices on the unit circle at 72° steps, indexed 0..4, form a regular pentagon
            // in z = 0.
            var pentagon = new EmuFace(Enumerable.Range(0, 5).Select(i => new EmuVertex(Math.Cos(i * 0.4 * Math.PI), Math.Sin(i * 0.4 * Math.PI), 0, i)).ToList(), 0);
            // SetCornerArea is called before the corner areas are read, and their sum must equal
            // the whole face area.
            pentagon.SetCornerArea();
            Near(pentagon.Area, pentagon.GetCorners().Sum(v => v.Area));

            // A 30-75-75 triangle is no match for an equilateral one, though no angle is 20 degrees larger.
            var equilateral = new EmuFace(new List<EmuVertex> { new EmuVertex(0, 0, 0, 0), new EmuVertex(1, 0, 0, 1), new EmuVertex(0.5, Math.Sqrt(0.75), 0, 2) }, 0);
            double h = Math.PI / 12;
            // h = π/12 = 15°, so the two corners off the x axis sit 15° above and below it, giving
            // a 30° apex at the origin and two 75° corners.
            var sharp = new EmuFace(new List<EmuVertex> { new EmuVertex(0, 0, 0, 0), new EmuVertex(Math.Cos(h), -Math.Sin(h), 0, 1), new EmuVertex(Math.Cos(h), Math.Sin(h), 0, 2) }, 1);
            Assert.False(sharp.CheckAngles(equilateral, 20));
            // A match with a mirrored quad turns the corners to line up with it.
            double[][] quad = { new[] { 0.0, 0 }, new[] { 4.0, 0 }, new[] { 3.0, 2 }, new[] { 0.0, 1 } };
            var face = new EmuFace(quad.Select((p, i) => new EmuVertex(p[0], p[1], 0, i)).ToList(), 0);
            // The mirrored face lists the images of corners 2, 1, 0, 3 with x negated. Reversing
            // the order offsets the mirror's reversal of winding, but the face starts at a
            // different corner.
            var mirrored = new EmuFace(new[] { 2, 1, 0, 3 }.Select(i => new EmuVertex(-quad[i][0], quad[i][1], 0, i)).ToList(), 1);
            Assert.True(face.CheckAngles(mirrored, 1));
            // After the match, face's angle list must equal mirrored's element by element, so
            // CheckAngles reorders face's corners.
            for (int i = 0; i < 4; i++) Near(mirrored.GetAngles()[i], face.GetAngles()[i]);

            var mesh = new EmuMesh();
            mesh.AddVertexBy3dPt(new EmuPoint(0, 0, 0));
            mesh.AddVertexBy3dPt(new EmuPoint(1, 1, 1));
            // The box is read before the transform and the added vertex, so the later assertions
            // fail if this first box were returned again.
            mesh.GetBoundingBox();
            mesh.Transform(Transform.Translation(1, 0, 0));
            mesh.AddVertexBy3dPt(new EmuPoint(5, 0, 0));
            // The translated vertices are (1, 0, 0) and (2, 1, 1), and the new one is (5, 0, 0),
            // so the box runs from (1, 0, 0) to (5, 1, 1).
            Near(new EmuPoint(5, 1, 1), mesh.GetBoundingBox().Max);
            Near(new EmuPoint(1, 0, 0), mesh.GetBoundingBox().Min);
        }

        [Fact]
        public void MatrixColoursAndRepositoriesTakeWhatTheyAreGiven()
        {
            var m = new DenseMatrix<double>(2, 2);
            // Column 2 is out of range for a 2 × 2 matrix. The call must throw with all four
            // stored values still zero.
            Assert.Throws<IndexOutOfRangeException>(() => m.SetColumn(2, new[] { 7.0, 8.0 }));
            Assert.Equal(new double[4], m.OneDData);

            // The inputs 2 and -1 lie outside the range 0..1, and each must map to a fixed colour,
            // with 2 giving pure red.
            Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0), ColorUtilities.ConvertToColorRedBlue(2, 0, 1));
            Assert.Equal(System.Drawing.Color.FromArgb(0, 70, 255), ColorUtilities.ConvertToColorRedBlue(-1, 0, 1));

            var repository = new MaterialRepository();
            var list = new List<IMaterial> { new GenericElasticMaterial() };
            // The setter must keep the very list passed in, which Assert.Same checks by reference.
            repository.InternalList = list;
            Assert.Same(list, repository.InternalList);
            // Count must follow the new two-item array, not the one-item list set before it.
            repository.InternalStore = new IMaterial[] { new GenericElasticMaterial(), new GenericElasticMaterial() };
            Assert.Equal(2, repository.Count);
        }
    }
}
