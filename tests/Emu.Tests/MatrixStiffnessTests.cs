using System;
using System.Linq;
using Emu.Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace Emu.Tests
{
    public class MatrixStiffnessTests
    {
        // The defaults GH_Bar and GH_Beam assign: steel E 2.1e11 on a solid circle of radius 0.05.
        const double E = 2.1E11, P = 10000, Radius = 0.05;

        /// <summary>Elements → restraints → point load → model → matrix stiffness solver, with the result viewers wired to it.</summary>
        static (GH_LinearStaticSolver solver, GH_Component[] viewers) Solve<TElement>(Line[] lines, Point3d[] supported, bool clamped,
            Point3d[] heldInY, Point3d loaded, Vector3d moment = default) where TElement : GH_Component, new()
        {
            var doc = new GH_Document();
            var elements = doc.Add<TElement>();
            elements.Set(0, lines.Cast<object>().ToArray());
            var model = doc.Add<GH_Model>();
            model.Wire(0, elements);
            var supports = doc.Add<GH_Restraint>();
            supports.Set(0, supported.Cast<object>().ToArray());
            if (clamped) { supports.Set(4, true); supports.Set(5, true); supports.Set(6, true); }
            model.Wire(4, supports);
            if (heldInY.Length > 0)
            {
                var guide = doc.Add<GH_Restraint>();
                guide.Set(0, heldInY.Cast<object>().ToArray());
                guide.Set(1, false);
                guide.Set(3, false);
                model.Wire(4, guide);
            }
            var load = doc.Add<GH_PointLoad>();
            load.Set(0, loaded);
            load.Set(1, new Vector3d(0, 0, -P));
            load.Set(2, moment);
            model.Wire(3, load);
            var solver = doc.Add<GH_LinearStaticSolver>();
            solver.Wire(0, model);
            var viewers = new GH_Component[] { doc.Add<GH_ReactionForces>(), doc.Add<GH_ForceViewer>(), doc.Add<GH_CenterlineViewer>(),
                doc.Add<GH_ElementForceViewer>(), doc.Add<GH_DiagramViewer>(), doc.Add<GH_SectionViewer>() };
            foreach (var viewer in viewers) viewer.Wire(0, solver);
            doc.NewSolution(false);
            Assert.All(viewers.Append<GH_Component>(solver), c => Assert.Empty(c.Errors()));
            Assert.All(viewers, c => Assert.NotEmpty(c.Params.Output[0].VolatileData.AllData(false)));
            return (solver, viewers);
        }

        static (GH_LinearStaticSolver solver, GH_Component[] viewers) Cantilever(double length, Vector3d moment = default) =>
            Solve<GH_Beam>(new[] { new Line(new Point3d(0, 0, 0), new Point3d(length, 0, 0)) }, new[] { new Point3d(0, 0, 0) }, true, new Point3d[0], new Point3d(length, 0, 0), moment);

        [Fact]
        public void TwoBarTrussGivesHandBarForcesAndDisplacement()
        {
            // Bars from (±3, 0, 0) to the loaded top (0, 0, 4): L = 5, sin α = 0.8; the top is held in Y only.
            var top = new Point3d(0, 0, 4);
            var (solver, viewers) = Solve<GH_Bar>(new[] { new Line(new Point3d(-3, 0, 0), top), new Line(new Point3d(3, 0, 0), top) },
                new[] { new Point3d(-3, 0, 0), new Point3d(3, 0, 0) }, false, new[] { top }, top);

            double N = P / (2 * 0.8), area = Math.PI * Radius * Radius;
            Assert.All(viewers[3].Out<double>(2), n => Assert.Equal(-N, n, 6));
            Assert.Equal(N * 5 / (E * area) / 0.8, solver.First<double>(1), 12);
            Assert.Equal(4 - N * 5 / (E * area) / 0.8, viewers[2].Out<Point3d>(0).Single(p => p.Z > 1).Z, 12);
        }

        [Fact]
        public void CantileverTipDeflectsByPL3Over3EI()
        {
            double L = 2, I = Math.PI * Math.Pow(Radius, 4) / 4;
            var (solver, viewers) = Cantilever(L);
            Assert.Equal(-P * L * L * L / (3 * E * I), viewers[2].Out<Point3d>(0).Single(p => p.X > 1).Z, 9);
        }

        [Fact]
        public void SupportReactionsBalanceTheLoad()
        {
            var (solver, viewers) = Cantilever(2);
            Assert.Equal(new Vector3d(0, 0, P), viewers[0].First<Vector3d>(1));
            Assert.Equal(P, viewers[0].First<double>(3), 6);

            // The root also takes the moment of the tip load about it, and a moment at the tip about the same axes.
            Assert.Equal(-P * 2, viewers[0].First<Vector3d>(2).Y, 6);
            var withMoment = Cantilever(2, new Vector3d(0, 300, 700)).viewers[0].First<Vector3d>(2);
            Assert.Equal(-P * 2 - 300, withMoment.Y, 6);
            Assert.Equal(-700, withMoment.Z, 6);
        }

        /// <summary>Beams clamped at the origin under one Linear Load q on all of them (or their own weight along q): the move of the last beam's end and the root reaction.</summary>
        static (Vector3d tip, Vector3d reaction) LineLoaded(Line[] lines, Vector3d q, bool local, bool gravity = false)
        {
            var doc = new GH_Document();
            var beams = doc.Add<GH_Beam>();
            beams.Set(0, lines.Cast<object>().ToArray());
            var supports = doc.Add<GH_Restraint>();
            supports.Set(0, new Point3d(0, 0, 0));
            for (int i = 4; i <= 6; i++) supports.Set(i, true);
            GH_Component load = gravity ? (GH_Component)doc.Add<GH_GravityLoad>() : doc.Add<GH_LinearLoad>();
            load.Set(gravity ? 0 : 1, q);
            if (!gravity) { load.Set(0, lines.Cast<object>().ToArray()); load.Set(3, local); }
            var model = doc.Add<GH_Model>();
            model.Wire(0, beams);
            model.Wire(3, load);
            model.Wire(4, supports);
            var solver = doc.Add<GH_LinearStaticSolver>();
            solver.Wire(0, model);
            var reactions = doc.Add<GH_ReactionForces>();
            reactions.Wire(0, solver);
            var nodes = doc.Add<GH_CenterlineViewer>();
            nodes.Wire(0, solver);
            doc.NewSolution(false);
            Point3d end = lines.Last().To;
            return (nodes.Out<Point3d>(0).OrderBy(p => p.DistanceTo(end)).First() - end, reactions.First<Vector3d>(1));
        }

        [Fact]
        public void GlobalLineLoadActsInGlobalAxesOnABeamAlongY()
        {
            double q = 2000, L = 3, I = Math.PI * Math.Pow(Radius, 4) / 4;
            var (tip, reaction) = LineLoaded(new[] { new Line(0, 0, 0, 0, L, 0) }, new Vector3d(-q, 0, 0), false);
            Assert.Equal(-q * Math.Pow(L, 4) / (8 * E * I), tip.X, 9);
            Assert.Equal(0, tip.Y, 12);
            Assert.Equal(q * L, reaction.X, 6);
            Assert.Equal(0, reaction.Y, 6);

            // Its own weight W = qL: the fixed-end moments qL²/12 join the end forces, so the tip moves qL⁴/8EI.
            (tip, reaction) = LineLoaded(new[] { new Line(0, 0, 0, 0, L, 0) }, new Vector3d(0, 0, -1), false, true);
            Assert.Equal(-reaction.Z * Math.Pow(L, 3) / (8 * E * I), tip.Z, 9);
        }

        [Fact]
        public void LocalLineLoadTurnsWithEachBeamOfAnLFrame()
        {
            // Local z is up on both legs of (0,0,0)-(3,0,0)-(3,3,0). Tip: each leg as a cantilever qa⁴/8EI, the corner
            // under the second leg's qa as a³/3EI and the first leg's twist under qa·a/2 (G = 7.8E10, J = 2I) times a.
            double q = 2000, a = 3, EI = E * Math.PI * Math.Pow(Radius, 4) / 4, GJ = 7.8E10 * Math.PI * Math.Pow(Radius, 4) / 2;
            var (tip, _) = LineLoaded(new[] { new Line(0, 0, 0, a, 0, 0), new Line(a, 0, 0, a, a, 0) }, new Vector3d(0, 0, -q), true);
            Assert.Equal(-(2 * q * Math.Pow(a, 4) / (8 * EI) + q * Math.Pow(a, 4) / (3 * EI) + q * Math.Pow(a, 4) / (2 * GJ)), tip.Z, 9);
        }
    }
}
