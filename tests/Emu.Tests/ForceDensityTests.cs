/*
 * Builds small Grasshopper documents in which members run from the four corners of a 2 × 2 square
 * at z = 0 to one free node, then solves them with the force density solver. The tests check the
 * node's position, member forces and reactions against the equilibrium x = (Σ q xj + f) / Σ q. Net
 * and Solver wire the components in the order the solver needs: elements, restraints and loads
 * into the model, then model and properties into the solver. Viewer components wired to the solver
 * are read after NewSolution.
 */
using System.Linq;
using Emu.Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class ForceDensityTests
    {
        static readonly Point3d[] Corners = { new Point3d(-1, -1, 0), new Point3d(1, -1, 0), new Point3d(1, 1, 0), new Point3d(-1, 1, 0) };

        /// <summary>Bars (or other elements) from each corner to one free node at (0.3, -0.2, 0.5); the corners are restrained. Returns the model component.</summary>
        static GH_Model Net<TElement>(GH_Document doc, int[] groups, params Vector3d[] loads) where TElement : GH_Component, new()
        {
            // The free node starts off the centroid, so finding it at the centroid shows the
            // solver moved it.
            var centre = new Point3d(0.3, -0.2, 0.5);
            var model = doc.Add<GH_Model>();
            // Creates one element component per distinct group. Each holds the lines of that
            // group's corners on input 0 and its group number on input 3, and all are wired into
            // model input 0.
            foreach (int group in groups.Distinct())
            {
                var bar = doc.Add<TElement>();
                bar.Set(0, Enumerable.Range(0, 4).Where(i => groups[i] == group).Select(i => (object)new Line(Corners[i], centre)).ToArray());
                bar.Set(3, group);
                model.Wire(0, bar);
            }
            var restraint = doc.Add<GH_Restraint>();
            // All four corners are restrained through model input 4, so only the centre node is
            // free.
            restraint.Set(0, Corners.Cast<object>().ToArray());
            model.Wire(4, restraint);
            foreach (var load in loads)
            {
                // Each load becomes its own point-load component at the centre on model input 3,
                // so several loads on one node must add up.
                var pointLoad = doc.Add<GH_PointLoad>();
                pointLoad.Set(0, centre);
                pointLoad.Set(1, load);
                model.Wire(3, pointLoad);
            }
            return model;
        }

        static GH_ForceDensitySolver Solver(GH_Document doc, GH_Model model, int[] groups, double[] densities)
        {
            // Input 0 lists the group numbers and input 1 the density for each, matched by
            // position.
            var prop = doc.Add<GH_ForceDensityProperties>();
            prop.Set(0, groups.Cast<object>().ToArray());
            prop.Set(1, densities.Cast<object>().ToArray());
            var solver = doc.Add<GH_ForceDensitySolver>();
            solver.Wire(0, model);
            solver.Wire(1, prop);
            return solver;
        }

        [Fact]
        public void FreeNodeLandsOnCentroidAndLoadMovesItByForceOverDensitySum()
        {
            var doc = new GH_Document();
            var model = Net<GH_Bar>(doc, new[] { 0, 0, 0, 0 }, new Vector3d(0, 0, -4));
            var solver = Solver(doc, model, new[] { 0 }, new[] { 2.0 });
            var lines = doc.Add<GH_CenterlineViewer>();
            lines.Wire(0, solver);
            var reactions = doc.Add<GH_ReactionForces>();
            reactions.Wire(0, solver);
            var forces = doc.Add<GH_ElementForceViewer>();
            forces.Wire(0, solver);
            doc.NewSolution(false);

            Assert.Empty(solver.Errors());
            // Centroid (0, 0, 0), moved down by f / sum q = 4 / 8.
            var free = lines.Out<Point3d>(0).Single(p => p.DistanceTo(new Point3d(0, 0, -0.5)) < 1e-9);
            // Output 1 of the solver is checked against the squared distance the node moved, from
            // (0.3, -0.2, 0.5) to (0, 0, -0.5): 0.3² + 0.2² + 1².
            Assert.Equal(0.3 * 0.3 + 0.2 * 0.2 + 1.0 * 1.0, solver.First<double>(1) * solver.First<double>(1), 9);
            Assert.Equal(4, lines.Out<Line>(1).Count(l => l.To.DistanceTo(free) < 1e-9 || l.From.DistanceTo(free) < 1e-9));
            // Normal force = q x new length; the four supports take the load back.
            double length = new Point3d(1, 1, 0).DistanceTo(free);
            // Each member is √(1 + 1 + 0.25) = 1.5 long, so every force is 2 × 1.5 = 3.
            Assert.All(forces.Out<double>(2), n => Assert.Equal(2 * length, n, 9));
            // The total reaction equals the load of 4, and by symmetry each support takes 1
            // upward.
            Assert.Equal(4, reactions.First<double>(3), 9);
            Assert.All(reactions.Out<Vector3d>(1), r => Assert.Equal(1, r.Z, 9));
        }

        [Fact]
        public void LoadsOnOneNodeAddUp()
        {
            var doc = new GH_Document();
            var model = Net<GH_Bar>(doc, new[] { 0, 0, 0, 0 }, new Vector3d(0, 0, -4), new Vector3d(8, 0, 0));
            var solver = Solver(doc, model, new[] { 0 }, new[] { 2.0 });
            var lines = doc.Add<GH_CenterlineViewer>();
            lines.Wire(0, solver);
            doc.NewSolution(false);

            // Centroid (0, 0, 0), moved by (8, 0, -4) / 8.
            Assert.Single(lines.Out<Point3d>(0), p => p.DistanceTo(new Point3d(1, 0, -0.5)) < 1e-9);
        }

        [Fact]
        public void ReactionsBalanceALoadOnASupport()
        {
            var doc = new GH_Document();
            var model = Net<GH_Bar>(doc, new[] { 0, 0, 0, 0 }, new Vector3d(0, 0, -4));
            var load = doc.Add<GH_PointLoad>();
            // A second load of -6 acts on a restrained corner, so it passes straight to the
            // supports.
            load.Set(0, Corners[0]);
            load.Set(1, new Vector3d(0, 0, -6));
            model.Wire(3, load);
            var reactions = doc.Add<GH_ReactionForces>();
            reactions.Wire(0, Solver(doc, model, new[] { 0 }, new[] { 2.0 }));
            doc.NewSolution(false);

            // The reaction total is 4 + 6 = 10.
            Assert.Equal(10, reactions.First<double>(3), 9);
        }

        [Fact]
        public void GroupDensitiesReachTheirBars() => GroupDensitiesReach<GH_Bar>();

        [Fact]
        public void GroupDensitiesReachTheirCables() => GroupDensitiesReach<GH_Cable>();

        /// <summary>
        /// Shared by the bar and cable tests, so both element types are checked on the same
        /// geometry.
        /// </summary>
        static void GroupDensitiesReach<TElement>() where TElement : GH_Component, new()
        {
            var doc = new GH_Document();
            // Groups 1, 1, 2, 2 put the corners at y = -1 in group 1 (q = 1) and those at y = 1 in
            // group 2 (q = 3). With no load, x = (-1 + 1 + 3 - 3)/8 = 0, and the node moves toward
            // the denser pair.
            var model = Net<TElement>(doc, new[] { 1, 1, 2, 2 });
            var solver = Solver(doc, model, new[] { 1, 2 }, new[] { 1.0, 3.0 });
            var lines = doc.Add<GH_CenterlineViewer>();
            lines.Wire(0, solver);
            doc.NewSolution(false);

            // y = sum q y / sum q = (-1 - 1 + 3 + 3) / 8.
            Assert.Single(lines.Out<Point3d>(0), p => p.DistanceTo(new Point3d(0, 0.5, 0)) < 1e-9);
        }

        [Fact]
        public void SolverRejectsPropertiesOfAnotherKind()
        {
            var doc = new GH_Document();
            var model = Net<GH_Bar>(doc, new[] { 0, 0, 0, 0 });
            var solver = doc.Add<GH_ForceDensitySolver>();
            solver.Wire(0, model);
            // A string on input 1 is not a properties object, so the solver must report exactly
            // one error and give no output.
            solver.Set(1, "not properties");
            doc.NewSolution(false);

            Assert.EndsWith("» GHT_ForceDensityProperties", Assert.Single(solver.Errors()));
            Assert.Empty(solver.Out<object>(0));
        }
    }
}
