/*
 * Runs the dynamic relaxation solvers on small models and checks what viewer components read from
 * the results: reactions, node and element forces, diagrams, section meshes and element selection.
 * Truss, Cantilever and BeamsAndBar build the models as Grasshopper documents, and View wires a
 * viewer's input 0 to a solver or a model. The last two tests skip Grasshopper and drive
 * RelaxModel, IntegrationProperties and RelaxSolver directly. They check rotational time steps,
 * rotation caps and kinetic damping when some nodes do not rotate.
 */
using System;
using System.Linq;
using Emu.Geometry.Structs;
using Emu.Grasshopper;
using Emu.Structural;
using Emu.Structural.Elements;
using Emu.Structural.Relax;
using Emu.Structural.Relax.Integration;
using Emu.Structural.Solvers;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class RelaxTests
    {
        /// <summary>
        /// A, B and C lie 1 m apart on the x axis.
        /// </summary>
        static readonly Point3d A = new Point3d(0, 0, 0), B = new Point3d(1, 0, 0), C = new Point3d(2, 0, 0);

        /// <summary>Cable A-B and bar B-C, A and C restrained, a point load at B; relaxed by the static solver.</summary>
        static (GH_Model model, GH_DrStatSolver solver) Truss(GH_Document doc, Vector3d load, int iterations = 500)
        {
            var cable = doc.Add<GH_Cable>();
            cable.Set(0, new Line(A, B));
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, new Line(B, C));
            var restraint = doc.Add<GH_Restraint>();
            restraint.Set(0, A, C);
            var pointLoad = doc.Add<GH_PointLoad>();
            pointLoad.Set(0, B);
            pointLoad.Set(1, load);
            var model = doc.Add<GH_Model>();
            model.Wire(0, cable);
            model.Wire(0, bar);
            model.Wire(3, pointLoad);
            model.Wire(4, restraint);
            var prop = doc.Add<GH_DynamicRelaxationProperties>();
            var solver = doc.Add<GH_DrStatSolver>();
            solver.Wire(0, model);
            solver.Wire(1, prop);
            // Input 2 takes the iteration count.
            solver.Set(2, iterations);
            return (model, solver);
        }

        /// <summary>Cantilever beam of 2 m, clamped at the origin, 1000 N down at its tip, and a spring hanging on the tip.</summary>
        static GH_DrStatSolver Cantilever(GH_Document doc, bool tipToRoot = false)
        {
            var beam = doc.Add<GH_Beam>();
            beam.Set(0, tipToRoot ? new Line(C, A) : new Line(A, C));
            // The beam goes in group 5, which the selector test looks for.
            beam.Set(3, 5);
            var spring = doc.Add<GH_Spring>();
            spring.Set(0, new Line(C, new Point3d(3, 0, 0)));
            var restraint = doc.Add<GH_Restraint>();
            restraint.Set(0, A, new Point3d(3, 0, 0));
            // Inputs 4 to 6 also restrain rotations, clamping both the root and the spring's far
            // end.
            for (int i = 4; i <= 6; i++) restraint.Set(i, true);
            var pointLoad = doc.Add<GH_PointLoad>();
            pointLoad.Set(0, C);
            pointLoad.Set(1, new Vector3d(0, 0, -1000));
            var model = doc.Add<GH_Model>();
            model.Wire(0, beam);
            model.Wire(0, spring);
            model.Wire(3, pointLoad);
            model.Wire(4, restraint);
            var solver = doc.Add<GH_DrStatSolver>();
            solver.Wire(0, model);
            solver.Wire(1, doc.Add<GH_DynamicRelaxationProperties>());
            solver.Set(2, 5000);
            return solver;
        }

        /// <summary>Beams A-B and B-C of a flat section (Iy nine times Ix), a short bar from C that is stiffer in tension than they are;
        /// A clamped, the bar's end pinned, 1000 N down at C.</summary>
        static Model BeamsAndBar()
        {
            var doc = new GH_Document();
            var section = doc.Add<GH_SolidBoxSection>();
            section.Set(0, "flat");
            // The two values go to solid box inputs 1 and 2; with b·h³/12 the second moments
            // differ by 0.3²/0.1² = 9.
            section.Set(1, 0.1);
            section.Set(2, 0.3);
            var beams = doc.Add<GH_Beam>();
            beams.Set(0, new Line(A, B), new Line(B, C));
            beams.Wire(2, section);
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, new Line(C, new Point3d(2.2, 0, 0)));
            var clamp = doc.Add<GH_Restraint>();
            clamp.Set(0, A);
            for (int i = 4; i <= 6; i++) clamp.Set(i, true);
            var pin = doc.Add<GH_Restraint>();
            pin.Set(0, new Point3d(2.2, 0, 0));
            var pointLoad = doc.Add<GH_PointLoad>();
            pointLoad.Set(0, C);
            pointLoad.Set(1, new Vector3d(0, 0, -1000));
            var model = doc.Add<GH_Model>();
            model.Wire(0, beams);
            model.Wire(0, bar);
            model.Wire(1, section);
            model.Wire(3, pointLoad);
            model.Wire(4, clamp);
            model.Wire(4, pin);
            doc.NewSolution(false);
            // Returns the inner model after one solve, for use without Grasshopper.
            return model.First<GHT_Model>(0).Model;
        }

        static T View<T>(GH_Document doc, GH_Component results) where T : GH_Component, new()
        {
            var viewer = doc.Add<T>();
            viewer.Wire(0, results);
            return viewer;
        }

        [Fact]
        public void PropertiesChooseTheIntegratorByNumber()
        {
            var doc = new GH_Document();
            var prop = doc.Add<GH_DynamicRelaxationProperties>();
            // Input 3 picks the integrator, with 1 giving Runge-Kutta, and input 4 sets the
            // iterations per update.
            prop.Set(3, 1);
            prop.Set(4, 7);
            doc.NewSolution(false);
            var output = prop.First<GHT_IntegrationProperties>(0);
            Assert.Equal(7, output.IterationsPerUpdate);
            Assert.IsType<RungeKuttaIntegration>(output.ToEmuIntegration());
            // The time step, not set here, stays at 0.922.
            Assert.Equal(0.922, output.TimeStep);
        }

        [Fact]
        public void StaticSolverRestrainsSupportsAndReactionsBalanceTheLoad()
        {
            var doc = new GH_Document();
            // A load of +1000 in x pulls B toward C: the cable A-B stretches and the bar B-C is
            // pushed.
            var (_, solver) = Truss(doc, new Vector3d(1000, 0, 0));
            var reactions = View<GH_ReactionForces>(doc, solver);
            var centerline = View<GH_CenterlineViewer>(doc, solver);
            doc.NewSolution(false);
            Assert.Empty(solver.Errors());
            Assert.Equal(new[] { A, C }, reactions.Out<Point3d>(0));
            var forces = reactions.Out<Vector3d>(1);
            // The reactions sum to −1000 and split equally, giving −500 at A.
            Assert.Equal(-1000, forces.Sum(f => f.X), 0.01);
            Assert.Equal(-500, forces[0].X, 0.01);
            var nodes = centerline.Out<Point3d>(0);
            Assert.Equal(new[] { A, C }, new[] { nodes[0], nodes[2] });
            // B moves toward C under the load, while A and C stay in place.
            Assert.True(nodes[1].X > B.X);
        }

        [Fact]
        public void ReactionsBalanceAGravityLoadOnTheTripod()
        {
            // Three pinned feet around a free apex; each bar's weight sits half on its foot.
            var doc = new GH_Document();
            var apex = new Point3d(0, 0, 3);
            var feet = new[] { new Point3d(2, 0, 0), new Point3d(-1, Math.Sqrt(3), 0), new Point3d(-1, -Math.Sqrt(3), 0) };
            var bars = doc.Add<GH_Bar>();
            bars.Set(0, feet.Select(f => (object)new Line(f, apex)).ToArray());
            var restraint = doc.Add<GH_Restraint>();
            restraint.Set(0, feet.Cast<object>().ToArray());
            var gravity = doc.Add<GH_GravityLoad>();
            gravity.Set(0, new Vector3d(0, 0, -9.81));
            var model = doc.Add<GH_Model>();
            model.Wire(0, bars);
            model.Wire(3, gravity);
            model.Wire(4, restraint);
            var solver = doc.Add<GH_DrStatSolver>();
            solver.Wire(0, model);
            solver.Wire(1, doc.Add<GH_DynamicRelaxationProperties>());
            solver.Set(2, 2000);
            var reactions = View<GH_ReactionForces>(doc, solver);
            doc.NewSolution(false);
            // With g = 9.81, reaction output 3 equals the model's weight output times 9.81.
            Assert.Equal(9.81 * model.First<double>(1), reactions.First<double>(3), 3);
        }

        [Fact]
        public void CableCarriesNoCompression()
        {
            var doc = new GH_Document();
            // A load of −1000 in x pushes B toward A, which would compress the cable.
            var (_, solver) = Truss(doc, new Vector3d(-1000, 0, 0));
            var elementForces = View<GH_ElementForceViewer>(doc, solver);
            doc.NewSolution(false);
            var normal = elementForces.Out<double>(2);
            // The cable carries nothing, and the bar takes the whole 1000 N as a positive,
            // tension, force.
            Assert.Equal(0, normal[0]);
            Assert.Equal(1000, normal[1], 0.01);
        }

        [Fact]
        public void LiveSolverStepsOnEachSolveAndResetStartsFromTheModel()
        {
            var doc = new GH_Document();
            var (model, _) = Truss(doc, new Vector3d(1000, 0, 0));
            var prop = doc.Add<GH_DynamicRelaxationProperties>();
            // With one iteration per update, each expiry takes one step.
            prop.Set(4, 1);
            var live = doc.Add<GH_DrSolveLive>();
            live.Wire(0, model);
            live.Wire(1, prop);
            doc.NewSolution(false);
            // Output 3 grows with every step taken.
            double first = live.First<double>(3);
            live.ExpireSolution(true);
            live.ExpireSolution(true);
            Assert.Empty(live.Errors());
            Assert.True(live.First<double>(3) > first);
            // Setting input 2 true resets to the model's start, so the first step repeats exactly.
            live.Set(2, true);
            live.ExpireSolution(true);
            Assert.Equal(first, live.First<double>(3), 12);
        }

        [Fact]
        public void NodeForcesBalanceTheLoadAtTheFreeNode()
        {
            var doc = new GH_Document();
            var (_, solver) = Truss(doc, new Vector3d(1000, 0, 0));
            var nodeForces = View<GH_ForceViewer>(doc, solver);
            doc.NewSolution(false);
            var forces = nodeForces.Out<Vector3d>(0);
            Assert.Equal(3, forces.Count);
            // Nodes come in the order A, B, C; at B the node force opposes the +1000 x load.
            Assert.Equal(-1000, forces[1].X, 0.01);
        }

        [Fact]
        public void ElementForceViewerGivesBeamStationsAndSpringsDoNotStopIt()
        {
            var doc = new GH_Document();
            var solver = Cantilever(doc);
            var viewer = View<GH_ElementForceViewer>(doc, solver);
            // Asks for three stations per element.
            viewer.Set(2, 3);
            doc.NewSolution(false);
            Assert.Empty(viewer.Errors());
            var moments = viewer.Out<Vector3d>(1);
            Assert.Equal(6, moments.Count);
            // The root moment is 1000 N × 2 m = 2000 and the midspan moment is 1000; the tolerance
            // of 20 allows for a relaxed rather than exact state.
            Assert.Equal(2000, moments[0].X, 20.0);
            Assert.Equal(1000, moments[1].X, 20.0);
            Assert.Equal(4, viewer.Out<Plane>(3).Count);
            // The beam's shear is (M_start + M_end) / L, the tip load.
            var shear = (EmuVector)solver.First<GHT_AnalysisResults>(0).Result.ShearForceInElementNodes(0)[0];
            Assert.Equal(1000, shear.Length, 20.0);

            // an element index keeps that element only, in its own branch
            viewer.Set(1, 1);
            doc.NewSolution(false);
            Assert.Equal(3, viewer.Out<Vector3d>(1).Count);
            // Only the branch named after the chosen index remains.
            Assert.Equal(new[] { new GH_Path(1) }, viewer.Params.Output[1].VolatileData.Paths);
        }

        [Fact]
        public void DiagramViewerDrawsEveryResultType()
        {
            var doc = new GH_Document();
            var viewer = View<GH_DiagramViewer>(doc, Cantilever(doc));
            // Picks element 0, the beam, with 3 stations.
            viewer.Set(1, 0);
            viewer.Set(4, 3);
            // Each of the result types 0 to 5 draws two curves and one brep without error.
            for (int type = 0; type < 6; type++)
            {
                viewer.Set(2, type);
                doc.NewSolution(false);
                Assert.Empty(viewer.Errors());
                Assert.Equal(2, viewer.Out<Curve>(0).Count);
                Assert.Single(viewer.Out<Brep>(2));
            }
            viewer.Set(2, 3);
            doc.NewSolution(false);
            var total = viewer.Out<double>(1);
            // Type 3 gives the moments: 2000 at the root and 1000 at midspan.
            Assert.Equal(2000, total[0], 20.0);
            Assert.Equal(1000, total[1], 20.0);
            viewer.Set(2, 4);
            doc.NewSolution(false);
            // Type 4 gives −1000 at every station, the constant shear under a tip load.
            Assert.All(viewer.Out<double>(1), v => Assert.Equal(-1000, v, 20.0));
        }

        [Fact]
        public void DiagramScalesToTheLargestValueOfAllStations()
        {
            var doc = new GH_Document();
            // With the beam running from tip to root, the largest moment falls on the last
            // station.
            var viewer = View<GH_DiagramViewer>(doc, Cantilever(doc, tipToRoot: true));
            viewer.Set(2, 3);
            viewer.Set(4, 3);
            doc.NewSolution(false);
            var curves = viewer.Out<Curve>(0);
            Assert.Equal(2000, viewer.Out<double>(1)[2], 20.0);
            // At the root the two curves' ends lie 1.0 apart, the offset given to the largest
            // value of all stations.
            Assert.Equal(1.0, curves[1].PointAtEnd.DistanceTo(curves[0].PointAtEnd), 3);
        }

        [Fact]
        public void SectionViewerMeshesResultsAndBareModels()
        {
            var doc = new GH_Document();
            var (model, solver) = Truss(doc, new Vector3d(1000, 0, 0));
            var fromResults = View<GH_SectionViewer>(doc, solver);
            var fromModel = View<GH_SectionViewer>(doc, model);
            doc.NewSolution(false);
            Assert.Equal(2, fromResults.Out<Mesh>(0).Count);
            Assert.Empty(fromModel.Errors());
            // A bare model without results still gives one mesh per element.
            Assert.Equal(2, fromModel.Out<Mesh>(0).Count);
        }

        [Fact]
        public void ElementIndexSelectorFindsBeamsByGroupAndViewersRefuseOtherInput()
        {
            var doc = new GH_Document();
            var selector = View<GH_ElementIndexSelector>(doc, Cantilever(doc));
            // Input 3 asks for group 5, the cantilever beam's group, which is found at index 0.
            selector.Set(3, 5);
            var section = doc.Add<GH_SectionViewer>();
            // A string in place of a model gives exactly one error and no output.
            section.Set(0, "not a model");
            doc.NewSolution(false);
            Assert.Equal(new[] { 0 }, selector.Out<int>(0));
            Assert.Single(section.Errors());
            Assert.Equal(0, section.Params.Output[0].VolatileDataCount);
        }

        [Fact]
        public void RotationalStepLimitsComeFromTheRotatingNodesAndTheirBeams()
        {
            var relax = new RelaxModel(BeamsAndBar(), new SymplecticEulerIntegration(new IntegrationProperties()));
            var prop = new IntegrationProperties();
            prop.CalcSafeDynamicTimeStep(relax.NodeDict, relax.ElemDict);
            // A node on one beam has rotational mass 3 k, k being the beam's largest rotational stiffness (4 E Iy / L here),
            // so the step is sqrt(2 * 3 k / k); the bar's end is the lightest node and the bar the stiffest element, but neither rotates.
            Assert.Equal(Math.Sqrt(6), prop.TimeStepRot, 9);
            // A rotation step is capped at 0.02 pi whatever its sign.
            var tip = (RelaxNode6Dof)relax.NodeDict.Values.First(n => n is RelaxNode6Dof);
            // The whole vector is scaled by 0.02π over its largest magnitude, 1: −1 becomes −0.02π
            // and 0.5 becomes 0.01π, so its direction is kept.
            var capped = tip.StabilityControlRotation(new EmuVector(-1, 0.5, 0));
            Assert.Equal(-0.02 * Math.PI, capped.X, 12);
            Assert.Equal(0.01 * Math.PI, capped.Y, 12);
        }

        [Fact]
        public void KineticDampingAndANewIntegratorWorkWithNodesThatDoNotRotate()
        {
            var model = BeamsAndBar();
            var solver = new RelaxSolver(model);
            var integrator = new SymplecticEulerIntegration(new IntegrationProperties(0.922, 0.922, .950));
            // Setting the integration method binds the integrator to the solver's model and its
            // nodes.
            solver.SetIntegationMethod(integrator);
            Assert.Same(model, integrator.Model);
            // There are four nodes: A, B, C and the bar's end at (2.2, 0, 0).
            Assert.Equal(4, integrator.NodeDictionary.Count);
            // The loop passes if 200 solves with kinetic damping raise nothing, even though the
            // bar's end does not rotate.
            for (int i = 0; i < 200; i++)
            {
                solver.Solve();
                solver.CalculateRotationalKineticEnergy(Damping.kinetic);
            }
        }
    }
}
