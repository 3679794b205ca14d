/*
 * Flattens breps with Rhino's Unroller and carries points and curves along, so kerf units can get
 * flat copies of their faces, fillets, zip-tie holes and mid lines. The four-argument Unfold runs
 * one exploded unroll and records the raw pieces in _unrolledPieces. It then joins those pieces
 * and moves breps, curves and points from world XY onto the target plane, and at the end publishes
 * them in UnfoldedBrep, UnfoldedCurves and UnfoldedPoints. Unfold(KerfUnit) depends on that shared
 * state in a fixed order: it spreads the fillets from UnfoldedCurves over the faces and matches
 * faces against _unrolledPieces. It then unrolls the holes and mid lines again in separate,
 * unexploded runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emu.Geometry;
using Emu.Geometry.Base;
using Rhino.Collections;
using Rhino.Geometry;

namespace Emu.Grasshopper
{
    /// <summary>
    /// This class wrap the Rhino unroller.
    /// </summary>
    public class UnFolder
    {
        /// <summary>
        /// The brep pieces produced by the latest full unroll, so the area match sees only the
        /// pieces of the unit being unfolded.
        /// </summary>
        private List<Brep> _unrolledPieces;

        public UnFolder()
        {
            _unrolledPieces = new List<Brep>();
        }

        /// <summary>
        /// Appends per face the first two upper hole points and then the first two lower ones,
        /// skipping a pair whose array is null; three faces with both arrays give 12 points in the
        /// order face 0 upper, face 0 lower, face 1 upper and so on.
        /// </summary>
        void FillPointListToUnfold(KerfUnit unit, List<Point3d> ptList)
        {
            foreach (var kerfFace in unit.KerfFaces)
            {
                if (kerfFace.UpperZiptieHoles != null)
                {
                    ptList.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.UpperZiptieHoles[0]));
                    ptList.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.UpperZiptieHoles[1]));
                }

                if (kerfFace.LowerZiptieHoles != null)
                {
                    ptList.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.LowerZiptieHoles[0]));
                    ptList.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.LowerZiptieHoles[1]));
                }
            }
        }

        /// <summary>
        /// Uses fixed indexes rather than the face position: face 0 gets points 0,1 as upper and
        /// 10,11 as lower, face 1 gets 2,3 and 4,5, face 2 gets 6,7 and 8,9. Later faces are left
        /// as they are, and the list needs at least 12 points.
        /// </summary>
        void AddUnrolledPointsToKerfUnit(KerfUnit unit, List<Point3d> ptList)
        {
            int i = 0;
            Point3d[] upperZip = null;
            Point3d[] lowerZip = null;

            foreach (var kerfFace in unit.KerfFaces)
            {
                if (i == 0)
                {
                    upperZip = new[] { ptList[0], ptList[1] };
                    kerfFace.UnrolledUpperZiptieHoles = upperZip;
                    lowerZip = new[] { ptList[10], ptList[11] };
                    kerfFace.UnrolledLowerZiptieHoles = lowerZip;
                }
                else if (i == 1)
                {
                    upperZip = new[] { ptList[2], ptList[3] };
                    kerfFace.UnrolledUpperZiptieHoles = upperZip;
                    lowerZip = new[] { ptList[4], ptList[5] };
                    kerfFace.UnrolledLowerZiptieHoles = lowerZip;
                }
                else if (i == 2)
                {
                    upperZip = new[] { ptList[6], ptList[7] };
                    kerfFace.UnrolledUpperZiptieHoles = upperZip;
                    lowerZip = new[] { ptList[8], ptList[9] };
                    kerfFace.UnrolledLowerZiptieHoles = lowerZip;
                }

                i++;
            }
        }

        /// <summary>
        /// Appends every fillet of each face in face order; AddUnrolledCurvesToKerfUnit reads the
        /// result back with a stride of two.
        /// </summary>
        void FillCurveListToUnfold(KerfUnit unit, List<Curve> crvList)
        {
            foreach (var kerfFace in unit.KerfFaces)
            {
                crvList.AddRange(kerfFace.Fillets);
            }
        }

        /// <summary>
        /// Gives three curves per face, the fillets followed by the mid line, which matches the
        /// stride of three in AddUnrolledCurvesToKerfUnitIncludingPerpLineForLasercutting only when
        /// each face has exactly two fillets.
        /// </summary>
        void FillCurveListToUnfoldIncludingPerpLineForLasercutting(KerfUnit unit, List<Curve> crvList)
        {
            foreach (var kerfFace in unit.KerfFaces)
            {
                crvList.AddRange(kerfFace.Fillets);
                crvList.Add(kerfFace.PerpendicularMidLine);
            }
        }

        /// <summary>
        /// Face i takes curves 3i and 3i+1 as fillets and 3i+2 as its mid line, so face 1 takes 3,
        /// 4 and 5. Fillets are appended to any already in UnrolledFillets.
        /// </summary>
        void AddUnrolledCurvesToKerfUnitIncludingPerpLineForLasercutting(KerfUnit unit,
            List<Curve> crvList)
        {
            int i = 0;

            foreach (var kerfFace in unit.KerfFaces)
            {
                kerfFace.UnrolledFillets.Add(crvList[i * 3]);
                kerfFace.UnrolledFillets.Add(crvList[i * 3 + 1]);
                kerfFace.UnrolledPerpendicularMidLine = crvList[i * 3 + 2];
                i++;
            }
        }

        /// <summary>
        /// Face i takes curves 2i and 2i+1, so face 2 takes 4 and 5. This relies on the curve list
        /// holding two curves per face in face order; a shorter list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        void AddUnrolledCurvesToKerfUnit(KerfUnit unit, List<Curve> crvList)
        {
            int i = 0;

            foreach (var kerfFace in unit.KerfFaces)
            {
                kerfFace.UnrolledFillets.Add(crvList[i * 2]);
                kerfFace.UnrolledFillets.Add(crvList[i * 2 + 1]);
                i++;
            }
        }

        /// <summary>
        /// Each hole point is unrolled alone by its own Unroller run on the loft, four runs per
        /// face. Unlike FillPointListToUnfold, this needs both hole arrays to be non-null on every
        /// face.
        /// </summary>
        void UnfoldPointWithSurface(KerfUnit kerfUnit)
        {
            foreach (var kerfFace in kerfUnit.KerfFaces)
            {
                var unrolledLower = new Point3d[2];
                unrolledLower[0] = Unfold(kerfUnit.Loft, RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.LowerZiptieHoles[0]));
                unrolledLower[1] = Unfold(kerfUnit.Loft, RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.LowerZiptieHoles[1]));
                kerfFace.UnrolledLowerZiptieHoles = unrolledLower;

                var unrolledUpper = new Point3d[2];
                unrolledUpper[0] = Unfold(kerfUnit.Loft, RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.UpperZiptieHoles[0]));
                unrolledUpper[1] = Unfold(kerfUnit.Loft, RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.UpperZiptieHoles[1]));
                kerfFace.UnrolledUpperZiptieHoles = unrolledUpper;
            }
        }

        /// <summary>
        /// Mid lines are unrolled together in face order. The loop writes only the first three
        /// faces, setting null where fewer curves came back, and it needs the unit to have at least
        /// three faces.
        /// </summary>
        void UnfoldCrvsWithSurface(KerfUnit kerfUnit)
        {
            List<Curve> lines = new List<Curve>();

            foreach (var kerfFace in kerfUnit.KerfFaces)
            {
                lines.Add(kerfFace.PerpendicularMidLine);
            }

            var unfoldLines = Unfold(kerfUnit.Loft, lines);

            for (int i = 0; i < 3; i++)
            {
                if (i < unfoldLines.Count)
                {
                    kerfUnit.KerfFaces[i].UnrolledPerpendicularMidLine = unfoldLines[i];
                }
                else
                {
                    kerfUnit.KerfFaces[i].UnrolledPerpendicularMidLine = null;
                }
            }
        }

        /// <summary>
        /// The full unroll must come first: AddUnrolledCurvesToKerfUnit reads UnfoldedCurves, and
        /// the face matching reads _unrolledPieces, both set by that call. The point list stays
        /// empty because holes are unrolled afterwards one by one.
        /// </summary>
        public void Unfold(KerfUnit kerfUnit)
        {
            var ptList = new List<Point3d>();
            var crvList = new List<Curve>();
            FillCurveListToUnfold(kerfUnit, crvList);

            // Plane.WorldXY as target makes the plane-to-plane transform an identity, so the
            // results stay where the unroller put them.
            Unfold(kerfUnit.Loft, ptList, crvList, Plane.WorldXY);

            AddUnrolledCurvesToKerfUnit(kerfUnit, UnfoldedCurves);

            MapUnrolledSurfacesWithKerfFaces(kerfUnit);

            UnfoldPointWithSurface(kerfUnit);

            UnfoldCrvsWithSurface(kerfUnit);
        }

        /// <summary>
        /// Each face is matched with target ratio 1.0, which picks the piece whose area is closest
        /// to the face's own area. The same piece can be chosen for more than one face.
        /// </summary>
        void MapUnrolledSurfacesWithKerfFaces(KerfUnit kerfUnit)
        {
            var indexEdgeWhereSeamIs = kerfUnit.EdgeWhereSeamIs.Index;

            for (int i = 0; i < kerfUnit.KerfFaces.Count; i++)
            {
                var kerfFace = kerfUnit.KerfFaces[i];
                var loftFaceArea = AreaMassProperties.Compute(kerfFace.BrepFace).Area;

                double areaRatio;
                var matching = GetBestMatchingFaceWithRatio(kerfFace, 1.0, out areaRatio);

                kerfFace.Unrolled = matching;
                kerfFace.AreaDifferenceBetweenFaceAndUnrolled = areaRatio;
            }
        }

        /// <summary>
        /// For each piece the ratio is face area divided by piece area, and the piece with the
        /// smallest distance from the target wins; strict less-than keeps the earliest piece on
        /// ties. Example: face area 2.0 and pieces of 1.9 and 2.1 give ratios 1.0526 and 0.9524 and
        /// distances 0.0526 and 0.0476, so the second piece is chosen. With no pieces the result is
        /// null.
        /// </summary>
        Brep GetBestMatchingFaceWithRatio(KerfFace face, double ratio, out double areaRatio)
        {
            var loftFaceArea = AreaMassProperties.Compute(face.BrepFace).Area;
            Brep hit = null;
            double closestMatch = 10000000;

            for (int i = 0; i < _unrolledPieces.Count; i++)
            {
                var piece = _unrolledPieces[i];
                var unrolledArea = AreaMassProperties.Compute(piece).Area;
                var areaRatio1 = loftFaceArea / unrolledArea;
                double diff = Math.Abs(ratio - areaRatio1);

                if (diff < closestMatch)
                {
                    closestMatch = diff;
                    hit = piece;
                }
            }

            // The reported value is the winning distance added to the target, so in the example
            // above it is 1.0476 rather than 0.9524. With no pieces it is 10000001.
            areaRatio = closestMatch + ratio;
            return hit;
        }


        /// <summary>
        /// Unfold a brep.
        /// </summary>
        /// <param name="brep">Brep to be unfolded.</param>
        public void Unfold(Brep brep)
        {
            // Empty lists unroll only the brep: UnfoldedCurves and UnfoldedPoints end up empty,
            // and _unrolledPieces is replaced as with any full unroll.
            var ptList = new List<Point3d>();
            var crvList = new List<Curve>();

            Unfold(brep, ptList, crvList, Plane.WorldXY);
        }

        /// <summary>
        /// Unfold a brep.
        /// </summary>
        /// <param name="brep">Brep to be unfolded.</param>
        /// <param name="unfoldPlane">Plane where brep is to be unfolded.</param>
        public void Unfold(Brep brep, Plane unfoldPlane)
        {
            var ptList = new List<Point3d>();
            var crvList = new List<Curve>();

            Unfold(brep, ptList, crvList, unfoldPlane);
        }

        /// <summary>
        /// Unfold a point.
        /// </summary>
        /// <param name="brep">Brep to be unfolded. The point must be defined on the brep.</param>
        /// <param name="ptToUnroll">Point to unfold.</param>
        public Point3d Unfold(Brep brep, Point3d ptToUnroll)
        {
            // This run keeps the output unexploded and discards the unrolled breps, so
            // _unrolledPieces and the Unfolded properties stay as they were.
            var unroller = new Unroller(brep);
            unroller.AbsoluteTolerance = 0.001;
            unroller.RelativeTolerance = 0.001;
            unroller.ExplodeOutput = false;
            unroller.AddFollowingGeometry(ptToUnroll);

            Curve[] c;
            Point3d[] p;
            TextDot[] t;
            unroller.PerformUnroll(out c, out p, out t);

            // Get points
            var ptList = p.ToList<Point3d>();
            // If the unroller returns no point, indexing the empty list throws
            // ArgumentOutOfRangeException.
            return ptList[0];
        }

        public List<Curve> Unfold(Brep brep, List<Curve> crvsToUnroll)
        {
            // The returned list can be shorter than the input; UnfoldCrvsWithSurface handles that
            // by writing null for the missing mid lines.
            var unroller = new Unroller(brep);
            unroller.AbsoluteTolerance = 0.001;
            unroller.RelativeTolerance = 0.001;
            unroller.ExplodeOutput = false;
            unroller.AddFollowingGeometry(crvsToUnroll);

            Curve[] unrolledCurves;
            Point3d[] unrolledPoints;
            TextDot[] unrolledTexts;

            unroller.PerformUnroll(out unrolledCurves, out unrolledPoints, out unrolledTexts);

            return unrolledCurves.ToList();
        }

        /// <summary>
        /// These are null until the four-argument Unfold has run once, and each such run replaces
        /// all three lists.
        /// </summary>
        public List<Brep> UnfoldedBrep { get; set; }
        public List<Point3d> UnfoldedPoints { get; set; }
        public List<Curve> UnfoldedCurves { get; set; }

        /// <summary>
        /// Unfold a brep.
        /// </summary>
        /// <param name="brep">Brep to be unfolded.</param>
        /// <param name="ptsToUnroll">Points to unfold. Only points which are defined on the brep will be unfolded.</param>
        /// <param name="crvsToUnroll">Curves to unfold. Only curves which are defined on the brep will be unfolded.</param>
        /// <param name="unfoldPlane">Plane where brep is to be unfolded.</param>
        public void Unfold(Brep brep, List<Point3d> ptsToUnroll, List<Curve> crvsToUnroll,
            Plane unfoldPlane)
        {
            // Unroll
            var unroller = new Unroller(brep);
            // Both tolerances are in model units.
            unroller.AbsoluteTolerance = 0.001;
            unroller.RelativeTolerance = 0.001;
            // Exploded output returns one brep per face, which the per-face area match in
            // GetBestMatchingFaceWithRatio depends on.
            unroller.ExplodeOutput = true;
            foreach (var pt in ptsToUnroll)
            {
                unroller.AddFollowingGeometry(pt);
            }

            unroller.AddFollowingGeometry(crvsToUnroll);

            Curve[] unrolledCurves;
            Point3d[] unrolledPoints;
            TextDot[] unrolledTexts;

            // The pieces are stored before joining, so the area match compares faces with single
            // pieces rather than with joined breps.
            var unrolledBreps = unroller.PerformUnroll(out unrolledCurves, out unrolledPoints, out unrolledTexts).ToList();
            _unrolledPieces.Clear();
            _unrolledPieces.AddRange(unrolledBreps);
            // A failed join keeps the pieces as they are.
            var joinedBreps = Brep.JoinBreps(unrolledBreps, 0.001) ?? unrolledBreps.ToArray();
            unrolledBreps.Clear();
            // Every joined brep is kept, so pieces that do not join into one stay in UnfoldedBrep
            // side by side, and no pieces give none.
            unrolledBreps.AddRange(joinedBreps);
            

            // Get points
            var ptList1 = unrolledPoints.ToList<Point3d>();
            var curveList = unrolledCurves.ToList();
            var unrolledPointsList = new List<Point3d>();

            // Unfold to plane
            foreach (var brp in unrolledBreps)
            {
                // PlaneToPlane maps world XY onto unfoldPlane; with a plane whose origin is
                // (0,0,5) and whose axes match world XY, a point at (1,2,0) moves to (1,2,5).
                brp.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, unfoldPlane));
            }

            foreach (var crv in curveList)
            {
                crv.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, unfoldPlane));
            }

            foreach (var pt in ptList1)
            {
                // The foreach variable cannot be changed and Point3d is a struct, so the transform
                // is applied to a local copy.
                var transformedPt = pt;
                transformedPt.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, unfoldPlane));
                unrolledPointsList.Add(new Point3d(transformedPt.X, transformedPt.Y, transformedPt.Z));
            }

            // The results are published only at the end, after every transform, and UnfoldedBrep
            // gets a new list.
            UnfoldedBrep = unrolledBreps.ToList();
            UnfoldedCurves = curveList;
            UnfoldedPoints = unrolledPointsList;
        }
    }
}
