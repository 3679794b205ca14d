/*
 * Builds small Grasshopper documents in code, wires element, section, material, load and restraint
 * components into a model component, solves them and checks the inner Model that the component
 * outputs. The helpers below create a model component, wire element components into its input 0
 * and read back the Model held by its first output. Several tests depend on that inner Model being
 * reused across solves: edits flow into the same object until input 5 is set true, which builds a
 * fresh one. Weights, section properties and load totals are pinned down with worked numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emu.Grasshopper;
using Emu.Structural.Elements;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Shorthand for a Rhino line given as six coordinates, start point first.
        /// </summary>
        static Line L(double x0, double y0, double z0, double x1, double y1, double z1) => new Line(x0, y0, z0, x1, y1, z1);

        /// <summary>
        /// Adds a model component and wires every given component into its input 0, so several
        /// element components feed one list input.
        /// </summary>
        static GH_Model ModelOf(GH_Document doc, params GH_Component[] elements)
        {
            var model = doc.Add<GH_Model>();
            foreach (var element in elements) model.Wire(0, element);
            return model;
        }

        /// <summary>
        /// Unwraps the Model carried by the GHT_Model goo on output 0; tests compare these
        /// references with Assert.Same to tell an in-place update from a rebuild.
        /// </summary>
        static Model Inner(GH_Model model) => model.First<GHT_Model>(0).Model;

        /// <summary>
        /// Five element kinds share one material and the circular section named tube; the bar picks
        /// the section by its text id, the cable by a wire, and the model also receives both on its
        /// inputs 1 and 2.
        /// </summary>
        [Fact]
        public void ElementsRestraintAndMaterialAssembleIntoModelWithWeight()
        {
            var doc = new GH_Document();
            var material = doc.Add<GH_CustomMaterial>();
            material.Set(0, "steel");
            material.Set(3, 8.1E10);
            var section = doc.Add<CircularSection>();
            section.Set(0, "tube");
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 1, 1, 0));
            bar.Wire(1, material);
            bar.Set(2, "tube");
            var beam = doc.Add<GH_Beam>();
            // The second line has zero length, and the element list below holds only one Beam, so
            // this line adds no element; the lath's second line behaves the same way.
            beam.Set(0, L(0, 0, 0, 0, 0, 2), L(5, 5, 5, 5, 5, 5));
            var cable = doc.Add<GH_Cable>();
            cable.Set(0, L(0, 0, 0, 0, 1, 0));
            cable.Wire(1, material);
            cable.Wire(2, section);
            var lath = doc.Add<GH_Lath>();
            lath.Set(0, L(1, 1, 0, 2, 1, 0), L(3, 3, 3, 3, 3, 3));
            var spring = doc.Add<GH_Spring>();
            spring.Set(0, L(2, 1, 0, 3, 1, 0));
            spring.Set(1, 100.0);
            var restraint = doc.Add<GH_Restraint>();
            restraint.Set(0, new Point3d(0, 0, 0), new Point3d(2, 1, 0));
            // Input 6 is RZ, since the ToString below shows RZ:True while RX and RY stay false;
            // the three translations are restrained without being set.
            restraint.Set(6, true);
            var model = ModelOf(doc, bar, beam, cable, lath, spring);
            model.Wire(1, section);
            model.Wire(2, material);
            model.Wire(4, restraint);
            doc.NewSolution(false);

            Assert.Empty(model.Errors());
            var inner = Inner(model);
            // The type names are sorted, so the check ignores element order: two bars come from
            // two lines, and there is one of each other kind.
            Assert.Equal(new[] { "Bar", "Bar", "Beam", "Cable", "Lath", "Spring" },
                inner.Elements.InternalList.Select(e => e.GetType().Name).OrderBy(n => n));
            // The Cable check keeps any cable out of the Bar filter, leaving the two bar elements
            // that got tube by text id.
            var bars = inner.Elements.InternalList.OfType<Bar>().Where(b => !(b is Cable)).ToList();
            Assert.All(bars, b => Assert.Equal("tube", b.CrossSection.TextIndex));
            // A spring's target length is its line's length: (2,1,0) to (3,1,0) is 1 m.
            Assert.Equal(0.0, ((Spring)inner.Elements.InternalList.Last()).TargetLength - 1.0, 9);
            // There is one support per restraint point, so two points give two supports, which the
            // #2 in the ToString also counts.
            Assert.Equal(2, inner.Supports.Count);
            Assert.Equal("2 Restraints: UX:True, UY:True, UZ:True, RX:False, RY:False, RZ:True #2", restraint.First<GHT_NodeSupport>(0).ToString());

            // Weight = Σ L·A·ρ: 3 m of the tube section, 3 m of the solid Ø100 mm default, both 7850 kg/m³; springs weigh nothing.
            double tube = Math.PI * (0.1 * 0.1 - 0.09 * 0.09), solid = Math.PI * 0.05 * 0.05;
            // Tube metres: bar 1 + 1 and cable 1; solid metres: beam 2 and lath 1; the zero-length
            // lines add nothing.
            Assert.Equal(7850 * (3 * tube + 3 * solid), model.First<double>(1), 6);
        }
            /// <summary>
            /// Every section kind is wired into the model's input 1, and two bars choose a section
            /// by text id: the hollow box, which has no name set and is found as HollowBox, and
            /// generic.
            /// </summary>
            [Fact]
        public void SectionsGiveTheirPropertiesAndReachTheModel()
        {
            var doc = new GH_Document();
            var circular = doc.Add<CircularSection>();
            circular.Set(0, "round");
            circular.Set(2, 0.2); // thicker than the radius: a solid circle
            var solid = doc.Add<GH_SolidBoxSection>();
            solid.Set(0, "solid");
            solid.Set(1, 0.2);
            solid.Set(2, 0.1);
            var hollow = doc.Add<GH_HollowBoxSection>();
            hollow.Set(3, 0.2); // H 0.3, W 0.1: clamped to 0.05, a solid 0.1 x 0.3 box
            var ishape = doc.Add<GH_IShapeSection>();
            var generic = doc.Add<GH_GenericSection>();
            generic.Set(0, "generic");
            generic.Set(1, 1.0);
            generic.Set(2, 2.0);
            generic.Set(3, 3.0);
            generic.Set(4, 4.0);
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, L(0, 0, 0, 1, 0, 0));
            bar.Set(2, "HollowBox");
            var other = doc.Add<GH_Bar>();
            other.Set(0, L(1, 0, 0, 2, 0, 0));
            other.Set(2, "generic");
            var model = ModelOf(doc, bar, other);
            foreach (var section in new GH_Component[] { circular, solid, hollow, ishape, generic }) model.Wire(1, section);
            doc.NewSolution(false);

            Assert.Empty(model.Errors());
            // An area of π·0.1² means radius 0.1; the second output is π r⁴/4 = π·1E-4/4, the
            // solid circle's second moment of area.
            Assert.Equal(Math.PI * 0.01, circular.First<double>(1), 9);
            Assert.Equal(Math.PI * 1E-4 / 4, circular.First<double>(2), 9);
            // A 0.2 by 0.1 box gives area 0.02 and two values of b·h³/12: 0.1·0.2³/12 and
            // 0.2·0.1³/12. Rounding to 9 places lets the sequences compare exactly.
            Assert.Equal(new[] { 0.02, 0.1 * 0.008 / 12, 0.2 * 0.001 / 12 }.Select(v => Math.Round(v, 9)), new[] { 1, 2, 3 }.Select(i => Math.Round(solid.First<double>(i), 9)));
            Assert.Equal(0.03, hollow.First<double>(1), 9);
            Assert.Equal("Hollow Box:(w=0.1, h=0.3, t=0.05)", hollow.First<GHT_HollowBoxSection>(0).ToString());
            // The default I-shape's area is two flanges of 0.25 × 0.038 plus a web of 0.3 × 0.025.
            Assert.Equal(2 * 0.25 * 0.038 + 0.3 * 0.025, ishape.First<double>(1), 9);
            // All five wired sections land in the model, whether or not an element uses them.
            Assert.Equal(5, Inner(model).XSectons.Count);
            // The bar that named generic gets J = 4.0, the value set on the generic section's
            // input 4.
            Assert.Equal(4.0, ((Bar)Inner(model).Elements[1]).CrossSection.J);
            // The bar holds the model's own section object rather than a copy, and the in-place
            // edit below relies on this.
            Assert.Same(Inner(model).XSectons.GetSectionWithTextIndex("HollowBox"), ((Bar)Inner(model).Elements[0]).CrossSection);

            // An edit reaches both the component's outputs and the section already in the model.
            hollow.Set(3, 0.02);
            solid.Set(1, 0.4);
            doc.NewSolution(false);
            // The outer 0.1 × 0.3 minus the inner (0.1 − 2·0.02) × (0.3 − 2·0.02) = 0.06 × 0.26.
            Assert.Equal(0.03 - 0.06 * 0.26, hollow.First<double>(1), 9);
            Assert.Equal(0.04, solid.First<double>(1), 9);
            // The bar sees the new area through the same section object, without a rebuild.
            Assert.Equal(0.03 - 0.06 * 0.26, ((Bar)Inner(model).Elements[0]).CrossSection.A, 9);
        }

        /// <summary>
        /// Point, linear, area and gravity loads all go to the model's input 3, over a square of
        /// four 1 m beams.
        /// </summary>
        [Fact]
        public void LoadsReachTheModel()
        {
            var doc = new GH_Document();
            var beam = doc.Add<GH_Beam>();
            beam.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 1, 1, 0), L(1, 1, 0, 0, 1, 0), L(0, 1, 0, 0, 0, 0));
            var point = doc.Add<GH_PointLoad>();
            point.Set(0, new Point3d(1, 0, 0));
            point.Set(1, new Vector3d(0, 0, -10));
            var linear = doc.Add<GH_LinearLoad>();
            linear.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 1, 1, 0));
            linear.Set(1, new Vector3d(0, 0, -100));
            var mesh = new Mesh();
            mesh.Vertices.Add(new Point3d(0, 0, 0));
            mesh.Vertices.Add(new Point3d(1, 0, 0));
            mesh.Vertices.Add(new Point3d(1, 1, 0));
            mesh.Vertices.Add(new Point3d(0, 1, 0));
            mesh.Faces.AddFace(0, 1, 2);
            mesh.Faces.AddFace(0, 2, 3);
            var area = doc.Add<GH_AreaLoad>();
            area.Set(0, mesh);
            var gravity = doc.Add<GH_GravityLoad>();
            var model = ModelOf(doc, beam);
            foreach (var load in new GH_Component[] { point, linear, area, gravity }) model.Wire(3, load);
            doc.NewSolution(false);

            Assert.Empty(model.Errors());
            // Two lines with one load vector still make a single linear-load goo.
            Assert.Single(linear.Out<GHT_LinearLoad>(0));
            var forces = Inner(model).Forces.InternalList;
            // Σ Fz: point 10 N, 2 m at 100 N/m, 1 m² at 2000 N/m², and the self-weight at 1 N per kg.
            Assert.Equal(-10 - 200 - 2000 - model.First<double>(1), forces.Sum(f => f.Force.Z), 6);
            // Every force has been given a place in the model's force list.
            Assert.All(forces, f => Assert.True(f.IndexInModel >= 0));
        }

        /// <summary>
        /// Goo objects are passed straight into the model's inputs, with no element components in
        /// between.
        /// </summary>
        [Fact]
        public void GooMadeFromPointsAssembles()
        {
            Point3d a = new Point3d(0, 0, 0), b = new Point3d(1, 0, 0), c = new Point3d(1, 1, 0);
            var beam = new GHT_Beam { YAxis = new List<Vector3d>() };
            beam.AddLines(new List<Line> { new Line(a, b) });
            var doc = new GH_Document();
            var model = doc.Add<GH_Model>();
            model.Set(0, beam, new GHT_Bar(a, b, null, null), new GHT_Cable(b, c, null, null), new GHT_Spring(c, a, 100.0));
            model.Set(3, new GHT_PointLoad(b, new Vector3d(0, 0, -10), new Vector3d()), new GHT_LinearLoad(new List<Line> { new Line(a, b) }, new Vector3d(0, 0, -100)));
            model.Set(4, new GHT_NodeSupport(a, true, true, true, false, false, false), new GHT_NodeSupport(new List<Point3d> { b, c }, true, true, true, false, false, false));
            doc.NewSolution(false);

            Assert.Empty(model.Errors());
            var inner = Inner(model);
            // Elements keep the order in which their goo were given.
            Assert.Equal(new[] { "Beam", "Bar", "Cable", "Spring" }, inner.Elements.InternalList.Select(e => e.GetType().Name));
            // The spring runs from c to a, √2 apart, and that distance becomes its target length.
            Assert.Equal(Math.Sqrt(2), ((Spring)inner.Elements.InternalList.Last()).TargetLength, 9);
            // There is one support for a and two for the b, c support, so supports are counted per
            // point, not per goo.
            Assert.Equal(3, inner.Supports.Count);
            // The total is −10 from the point load plus −100 from 100 N/m on the 1 m line a-b.
            Assert.Equal(-110, inner.Forces.InternalList.Sum(f => f.Force.Z), 9);
        }

        /// <summary>
        /// Elements with no material or section input get remarks, not errors. A material id that
        /// matches no material fails the model, but only once that element is wired in.
        /// </summary>
        [Fact]
        public void DefaultsCarryRemarksAndAnUnknownMaterialIdIsAnError()
        {
            var doc = new GH_Document();
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, L(0, 0, 0, 1, 0, 0));
            var other = doc.Add<GH_Bar>();
            other.Set(0, L(1, 0, 0, 2, 0, 0));
            other.Set(1, "nosuch");
            var model = ModelOf(doc, bar);
            doc.NewSolution(false);
            var remarks = bar.RuntimeMessages(GH_RuntimeMessageLevel.Remark);
            Assert.Contains(remarks, m => m.StartsWith("No data in material input"));
            Assert.Contains(remarks, m => m.StartsWith("No data in xsection input"));
            Assert.Empty(model.Errors());

            model.Wire(0, other);
            doc.NewSolution(false);
            // The error text is matched exactly, and it is the only error.
            Assert.Equal(new[] { "The material with the index nosuch was not found" }, model.Errors());
        }

        [Fact]
        public void ModelUpdatesInPlaceUntilRebuilt()
        {
            var doc = new GH_Document();
            var steel = doc.Add<GH_CustomMaterial>();
            steel.Set(0, "steel");
            steel.Set(1, 1000.0);
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 2, 0, 0));
            var cable = doc.Add<GH_Cable>();
            cable.Set(0, L(0, 0, 0, 0, 1, 0));
            cable.Set(1, new GHT_IsotropicMaterial(7850, 2.1E11, 0.30, 7.8E10));
            var lath = doc.Add<GH_Lath>();
            lath.Set(0, L(0, 0, 0, 0, 0, 1), L(0, 0, 1, 0, 0, 2));
            var spring = doc.Add<GH_Spring>();
            spring.Set(0, L(2, 0, 0, 3, 0, 0), L(3, 0, 0, 4, 0, 0));
            var restraint = doc.Add<GH_Restraint>();
            restraint.Set(0, new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(4, 0, 0));
            var model = ModelOf(doc, bar, cable, lath, spring);
            model.Wire(2, steel);
            model.Wire(4, restraint);
            doc.NewSolution(false);
            var inner = Inner(model);
            // This is the single cable object, kept to check that in-place updates preserve it.
            var kept = inner.Elements.InternalList.OfType<Cable>().Single();

            // Without Rebuild: laths move, a spring goes with its restraint, a bar comes, the cable takes the material by id.
            lath.Set(0, L(0, 0, 0, 0, 0, 1), L(0, 0, 1, 0, 0, 3));
            spring.Set(0, L(2, 0, 0, 3, 0, 0));
            restraint.Set(0, new Point3d(0, 0, 0), new Point3d(2, 0, 0));
            bar.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 2, 0, 0), L(2, 0, 0, 2, 1, 0));
            cable.Set(1, "steel");
            doc.NewSolution(false);
            Assert.Same(inner, Inner(model));
            var elements = inner.Elements.InternalList;
            // Counts per type are 3 bars, 1 cable, 2 laths and 1 spring, 7 in all, after the
            // spring lost a line and the bar gained one.
            Assert.Equal(new[] { 3, 1, 2, 1 }, new[] { typeof(Bar), typeof(Cable), typeof(Lath), typeof(Spring) }.Select(t => elements.Count(e => e.GetType() == t)));
            // No two elements share an Index, even after elements were added and removed.
            Assert.Equal(elements.Count, elements.Select(e => e.Index).Distinct().Count());
            // The second lath's end moved from z 2 to z 3.
            Assert.Equal(3.0, elements.OfType<Lath>().Last().EndPoint.Z);
            Assert.Same(kept, elements.OfType<Cable>().Single());
            Assert.Equal("steel", kept.Material.TextIndex);
            // The restraint dropped (4,0,0), leaving two supports.
            Assert.Equal(2, inner.Supports.Count);

            // Rebuild: a new inner model with the same elements, keeping the model's tolerance.
            model.Set(5, true);
            doc.NewSolution(false);
            Assert.NotSame(inner, Inner(model));
            Assert.Equal(7, Inner(model).Elements.Count);
            // The rebuild makes new element objects, so the old cable is not among them.
            Assert.DoesNotContain(kept, Inner(model).Elements.InternalList);
            // Model.Tolerance is read as a static member and is shared by every model; after the
            // goo built with 0.01 is reset, it still reads 0.01.
            var goo = new GHT_Model(0.01);
            goo.Reset();
            Assert.Equal(0.01, Model.Tolerance);
        }

        [Fact]
        public void EachIterationOfASolutionOutputsItsOwnObjectKeptAcrossSolves()
        {
            // Two items on an item input make two iterations in one solution.
            var doc = new GH_Document();
            var elements = new GH_Component[] { doc.Add<GH_Bar>(), doc.Add<GH_Cable>(), doc.Add<GH_Beam>(), doc.Add<GH_Lath>(), doc.Add<GH_Spring>() };
            // Two values on input 3 give two iterations, and the elements carry these as groups 1
            // and 2.
            foreach (var element in elements) { element.Set(0, L(0, 0, 0, 1, 0, 0)); element.Set(3, 1, 2); }
            elements[4].Set(1, 100.0);
            var model = ModelOf(doc, elements);
            var others = new GH_Component[] { doc.Add<GH_Restraint>(), doc.Add<GH_CustomMaterial>(), doc.Add<GH_SolidBoxSection>(), doc.Add<GH_HollowBoxSection>(),
                doc.Add<GH_IShapeSection>(), doc.Add<GH_GenericSection>(), doc.Add<GH_TimberDesignParams>(), doc.Add<GH_DynamicRelaxationProperties>(), doc.Add<GH_SpringSurf>() };
            // Each other component also gets two values on one item input, so it too runs twice.
            others[0].Set(0, new Point3d(0, 0, 0));
            others[0].Set(1, true, false);
            others[1].Set(1, 1000.0, 2000.0);
            others[2].Set(0, "box");
            others[2].Set(1, 0.2, 0.4);
            others[2].Set(2, 0.1);
            others[3].Set(1, 0.3, 0.4);
            others[4].Set(5, 0.3, 0.4);
            others[5].Set(0, "generic");
            for (int i = 1; i < 5; i++) others[5].Set(i, 1.0, 2.0);
            others[6].Set(0, true);
            others[6].Set(1, 0.5, 0.9);
            others[7].Set(0, 1.0, 2.0);
            others[8].Set(0, NurbsSurface.CreateFromCorners(new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0)));
            others[8].Set(1, new Point3d(0, 0, 1));
            others[8].Set(2, 10.0, 20.0);
            others[8].Set(3, 0.0);
            others[8].Set(4, 0);
            others[8].Set(5, 1);
            doc.NewSolution(false);
            var inner = Inner(model);
            // Ten elements result: five components, each run twice, with groups 1 then 2 per
            // component.
            Assert.Equal(new[] { 1, 2, 1, 2, 1, 2, 1, 2, 1, 2 }, inner.Elements.InternalList.Select(e => e.Group));
            // Reads output 0's goo as their script values, so the reference checks see the objects
            // themselves.
            List<object> Objects(GH_Component c) => c.Params.Output[0].VolatileData.AllData(false).Select(goo => goo.ScriptVariable()).ToList();
            var outputs = elements.Concat(others).Select(Objects).ToList();
            // The two iterations never hand out the same object.
            Assert.All(outputs, output => Assert.NotSame(output[0], output[1]));

            // Expiring everything reuses the inner model and returns the same object for each
            // iteration.
            doc.NewSolution(true);
            Assert.Same(inner, Inner(model));
            var again = elements.Concat(others).Select(Objects);
            // Pairs each output's first-solve objects with the second-solve ones and compares them
            // by reference.
            Assert.All(outputs.Zip(again, (first, second) => first.Zip(second, ReferenceEquals)), same => Assert.Equal(new[] { true, true }, same));
        }

        [Fact]
        public void LinesMovedInPlaceGiveWhatARebuildGives()
        {
            // A bar, cable, beam, lath and spring, unloaded, clamped at the start (the beam at both ends), lengthened from 1 m and turned.
            var doc = new GH_Document();
            var elements = new GH_Component[] { doc.Add<GH_Bar>(), doc.Add<GH_Cable>(), doc.Add<GH_Beam>(), doc.Add<GH_Lath>(), doc.Add<GH_Spring>() };
            elements[4].Set(1, 100.0);
            var restraint = doc.Add<GH_Restraint>();
            // Inputs 4 to 6 restrain the three rotations, so each restrained point is fully
            // clamped.
            for (int i = 4; i <= 6; i++) restraint.Set(i, true);
            var model = ModelOf(doc, elements);
            model.Wire(4, restraint);
            var solver = doc.Add<GH_DrStatSolver>();
            solver.Wire(0, model);
            solver.Wire(1, doc.Add<GH_DynamicRelaxationProperties>());
            solver.Set(2, 100);
            var reactions = doc.Add<GH_ReactionForces>();
            reactions.Wire(0, solver);
            // Sets each element's line from (0, y, 0) to (x, y, z), then restrains every start
            // point plus the end of elements[2], the beam, at y = 2.
            void Lines(double x, double z)
            {
                for (int y = 0; y < 5; y++) elements[y].Set(0, L(0, y, 0, x, y, z));
                restraint.Set(0, Enumerable.Range(0, 5).Select(y => (object)new Point3d(0, y, 0)).Append(new Point3d(x, 2, z)).ToArray());
                doc.NewSolution(false);
            }
            // Captures element end points, the model's weight to three decimals and reaction
            // outputs 1 and 2 in one string, so two states compare in a single assertion.
            string State() => string.Join(" | ", Inner(model).Elements.InternalList.Cast<Element1D>().Select(e => $"{e.StartPoint} - {e.EndPoint}"))
                + $" | {model.First<double>(1):F3} kg | " + string.Join(" ", reactions.Out<Vector3d>(1).Concat(reactions.Out<Vector3d>(2)));
            Lines(1, 0);
            var inner = Inner(model);
            // Moves from 1 m along x to (2, 0, 1), which is √5 long, without a rebuild.
            Lines(2, 1);
            Assert.Same(inner, Inner(model));
            var inPlace = State();

            model.Set(5, true);
            doc.NewSolution(false);
            Assert.NotSame(inner, Inner(model));
            // The rebuilt model gives the same geometry, weight and reactions, to the printed
            // digits.
            Assert.Equal(State(), inPlace);
        }

        [Fact]
        public void RebuildKeepsTheSectionAndMaterialWiredIntoAnElement()
        {
            var doc = new GH_Document();
            var section = doc.Add<GH_SolidBoxSection>();
            section.Set(0, "box");
            section.Set(1, 0.2);
            section.Set(2, 0.1);
            var material = doc.Add<GH_CustomMaterial>();
            material.Set(0, "wood");
            var bar = doc.Add<GH_Bar>();
            bar.Set(0, L(0, 0, 0, 1, 0, 0), L(1, 0, 0, 2, 0, 0));
            bar.Wire(1, material);
            bar.Wire(2, section);
            var other = doc.Add<GH_Bar>();
            other.Set(0, L(2, 0, 0, 3, 0, 0));
            other.Set(1, "wood");
            other.Set(2, "box");
            var model = ModelOf(doc, bar, other);
            doc.NewSolution(false);
            // The wired material and section and the ones named by text resolve to one of each.
            Assert.Contains("materials=1, sections=1", model.First<GHT_Model>(0).ToString());

            model.Set(5, true);
            doc.NewSolution(false);
            Assert.Empty(model.Errors());
            Assert.Contains("materials=1, sections=1", model.First<GHT_Model>(0).ToString());
            var bars = Inner(model).Elements.InternalList.Cast<Bar>().ToList();
            // bars[0] comes from the wired bar's first line and bars[2] from the other bar, which
            // used text ids. After the rebuild they still share one section object and one
            // material object.
            Assert.Same(bars[0].CrossSection, bars[2].CrossSection);
            Assert.Same(bars[0].Material, bars[2].Material);
        }
    }
}
