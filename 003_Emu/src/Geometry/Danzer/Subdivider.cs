/*
 * Recursively splits a tetrahedral tile into smaller tiles and builds a tree of Tetrahedron
 * objects. Four methods each handle one tile kind and call one another. Each child is made from
 * the parent's mesh vertices and from new points placed along its edges at golden-ratio fractions.
 * It is tagged with a type number, attached to the parent and then subdivided one level shallower.
 * The tag always matches the method the child is handed to: 0 for SubdivideA, 1 for SubdivideB, 2
 * for SubdivideC and 3 for SubdivideK. The recursion is depth-first, so a child's whole subtree is
 * finished before its next sibling is built.
 */
using System;

using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;

using MathNet.Numerics.LinearAlgebra.Single;

namespace Emu.Geometry.Danzer
{
    /// <summary>
    /// Holds no state of its own; all results are written into the Tetrahedron objects passed in,
    /// through AddChildren and TEMPPOINT.
    /// </summary>
    public class Subdivider
    {
        /// <summary>
        /// Splits a type-0 tile into eleven children: six for SubdivideK, three for SubdivideB and
        /// two for SubdivideC. With levels 2 this gives 11 children and 6×2 + 3×7 + 2×5 = 43
        /// grandchildren, using the child counts of the other three methods.
        /// </summary>
        public void SubdivideA(Tetrahedron tetra, int levels)
        {
            // Recursion stops only when the count reaches exactly zero, so callers pass zero or
            // more; zero leaves the tile without children, and 1 adds children that stay
            // undivided.
            if (levels == 0)
            {
                return;
            }

            // With GOLDEN_RATIO written g, the fraction passed here is g^-1, which is about 0.618
            // when g is about 1.618.
            EmuPoint midRHeight = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));
            EmuPoint midBHeight = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[3].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));
            // This lies on the same edge 0–3 as midBHeight but at fraction 1 - g^-2/2, about 1 -
            // 0.382/2 ≈ 0.809, so the two points differ.
            EmuPoint midLHeight = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[3].Point, 1 - Math.Pow(DanzerUtils.GOLDEN_RATIO, -2) / 2);

            EmuPoint midBottomOut = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[3].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));
            
            // midBase must exist before the next two points, which both lie on the segment from
            // vertex 0 to it.
            EmuPoint midBase = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -2));

            EmuPoint midBaseDown = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, midBase, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));
            EmuPoint midBaseDownOut = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, midBase, 1 - Math.Pow(DanzerUtils.GOLDEN_RATIO, -2) / 2);

            // Stores one of the new points on the parent tile; the other methods do the same,
            // except SubdivideC.
            tetra.TEMPPOINT = midBottomOut;

            // Each child is attached before it is subdivided, so its own children go into its
            // list, not into the parent's.
            Tetrahedron T0 = new Tetrahedron(midBottomOut, tetra.TetraMesh.GetVertices()[1].Point, midBase, midBaseDownOut, 3);
            tetra.AddChildren(T0);
            SubdivideK(T0, levels - 1);

            Tetrahedron T1 = new Tetrahedron(midBottomOut, tetra.TetraMesh.GetVertices()[1].Point, midBaseDown, midBaseDownOut, 3);
            tetra.AddChildren(T1);
            SubdivideK(T1, levels - 1);

            Tetrahedron T2 = new Tetrahedron(midBottomOut, midRHeight, midBaseDown, midBaseDownOut, 3);
            tetra.AddChildren(T2);
            SubdivideK(T2, levels - 1);

            Tetrahedron T3 = new Tetrahedron(midBottomOut, midRHeight, midBase, midBaseDownOut, 3);
            tetra.AddChildren(T3);
            SubdivideK(T3, levels - 1);

            Tetrahedron T4 = new Tetrahedron(midBottomOut, midRHeight, tetra.TetraMesh.GetVertices()[3].Point, midLHeight, 3);
            tetra.AddChildren(T4);
            SubdivideK(T4, levels - 1);

            Tetrahedron T5 = new Tetrahedron(midBottomOut, midRHeight, midBHeight, midLHeight, 3);
            tetra.AddChildren(T5);
            SubdivideK(T5, levels - 1);

            // These three children share parent vertex 0 and midBottomOut, and they are tagged 1
            // for SubdivideB.
            Tetrahedron T6 = new Tetrahedron(midBottomOut, tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[0].Point, midBaseDown, 1);
            tetra.AddChildren(T6);
            SubdivideB(T6, levels - 1);

            Tetrahedron T7 = new Tetrahedron(midBottomOut, midRHeight, tetra.TetraMesh.GetVertices()[0].Point, midBaseDown, 1);
            tetra.AddChildren(T7);
            SubdivideB(T7, levels - 1);

            Tetrahedron T8 = new Tetrahedron(midBottomOut, midRHeight, tetra.TetraMesh.GetVertices()[0].Point, midBHeight, 1);
            tetra.AddChildren(T8);
            SubdivideB(T8, levels - 1);

            // Both type-2 children keep parent vertex 2 and midRHeight and are handed to
            // SubdivideC.
            Tetrahedron T9 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, midBottomOut, tetra.TetraMesh.GetVertices()[2].Point, midRHeight, 2);
            tetra.AddChildren(T9);
            SubdivideC(T9, levels - 1);

            Tetrahedron T10 = new Tetrahedron(midBase, midBottomOut, tetra.TetraMesh.GetVertices()[2].Point, midRHeight, 2);
            tetra.AddChildren(T10);
            SubdivideC(T10, levels - 1);
        }

        /// <summary>
        /// Splits a type-1 tile into seven children: four for SubdivideK, one for SubdivideC and
        /// two that recurse back into SubdivideB.
        /// </summary>
        public void SubdivideB(Tetrahedron tetra, int levels)
        {
            if (levels == 0)
            {
                return;
            }

            EmuPoint midTopRight = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));

            // This point is kept in TEMPPOINT and also anchors the two points placed on the
            // segment from vertex 1 to it.
            EmuPoint midBottomSideIn = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -2));
            tetra.TEMPPOINT = midBottomSideIn;
            EmuPoint midBottomSideInUp = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, midBottomSideIn, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));
            // Fraction 1 - g^-2/2 (about 0.809) against g^-1 (about 0.618) for midBottomSideInUp
            // keeps the two points on that segment apart.
            EmuPoint midBottomSideInDown = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, midBottomSideIn, 1 - Math.Pow(DanzerUtils.GOLDEN_RATIO, -2) / 2);

            // All four type-3 children share parent vertex 3 and midBottomSideInDown.
            Tetrahedron T0 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, tetra.TetraMesh.GetVertices()[0].Point, midBottomSideIn, midBottomSideInDown, 3);
            tetra.AddChildren(T0);
            SubdivideK(T0, levels - 1);

            Tetrahedron T1 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, midTopRight, midBottomSideIn, midBottomSideInDown, 3);
            tetra.AddChildren(T1);
            SubdivideK(T1, levels - 1);

            Tetrahedron T2 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, midTopRight, midBottomSideInUp, midBottomSideInDown, 3);
            tetra.AddChildren(T2);
            SubdivideK(T2, levels - 1);

            Tetrahedron T3 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, tetra.TetraMesh.GetVertices()[0].Point, midBottomSideInUp, midBottomSideInDown, 3);
            tetra.AddChildren(T3);
            SubdivideK(T3, levels - 1);

            Tetrahedron T4 = new Tetrahedron(midBottomSideIn, tetra.TetraMesh.GetVertices()[3].Point, tetra.TetraMesh.GetVertices()[2].Point, midTopRight, 2);
            tetra.AddChildren(T4);
            SubdivideC(T4, levels - 1);

            Tetrahedron T5 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, midTopRight, tetra.TetraMesh.GetVertices()[1].Point, midBottomSideInUp, 1);
            tetra.AddChildren(T5);
            SubdivideB(T5, levels - 1);

            Tetrahedron T6 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[1].Point, midBottomSideInUp, 1);
            tetra.AddChildren(T6);
            SubdivideB(T6, levels - 1);
        }

        /// <summary>
        /// Splits a type-2 tile into five children: two for SubdivideK, one for SubdivideA and two
        /// for SubdivideC. It is the only method that makes type-0 tiles and the only one that
        /// leaves TEMPPOINT as it was.
        /// </summary>
        public void SubdivideC(Tetrahedron tetra, int levels)
        {
            if (levels == 0)
            {
                return;
            }

            EmuPoint midBottomBase = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -2));

            // Fraction 0.5 puts this halfway between vertex 2 and midBottomBase, so midBottomBase
            // has to be computed first.
            EmuPoint midMidBaseTD = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[2].Point, midBottomBase, 0.5);

            EmuPoint midTopRightBaseH = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[2].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));

            EmuPoint midTopRightD = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[2].Point, tetra.TetraMesh.GetVertices()[3].Point, Math.Pow(DanzerUtils.GOLDEN_RATIO, -1));

            Tetrahedron T0 = new Tetrahedron(midTopRightD, tetra.TetraMesh.GetVertices()[2].Point, midTopRightBaseH, midMidBaseTD, 3);
            tetra.AddChildren(T0);
            SubdivideK(T0, levels - 1);

            Tetrahedron T1 = new Tetrahedron(midTopRightD, midBottomBase, midTopRightBaseH, midMidBaseTD, 3);
            tetra.AddChildren(T1);
            SubdivideK(T1, levels - 1);

            // This child keeps parent vertices 1, 0 and 3 and only swaps vertex 2 for
            // midBottomBase.
            Tetrahedron T2 = new Tetrahedron(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[3].Point, midBottomBase, 0);
            tetra.AddChildren(T2);
            SubdivideA(T2, levels - 1);

            Tetrahedron T3 = new Tetrahedron(midTopRightBaseH, midTopRightD, tetra.TetraMesh.GetVertices()[0].Point, midBottomBase, 2);
            tetra.AddChildren(T3);
            SubdivideC(T3, levels - 1);

            Tetrahedron T4 = new Tetrahedron(tetra.TetraMesh.GetVertices()[3].Point, midTopRightD, tetra.TetraMesh.GetVertices()[0].Point, midBottomBase, 2);
            tetra.AddChildren(T4);
            SubdivideC(T4, levels - 1);
        }

        /// <summary>
        /// Splits a type-3 tile in two at one new point on edge 1–3: one child goes to SubdivideB
        /// and the other recurses into SubdivideK.
        /// </summary>
        public void SubdivideK(Tetrahedron tetra, int levels)
        {
            if (levels == 0)
            {
                return;
            }

            // Fraction 1 - g^-3; for g ≈ 1.618, g^-3 ≈ 0.236, which gives about 0.764.
            EmuPoint midBottomLeft = DanzerUtils.GetPointBetween(tetra.TetraMesh.GetVertices()[1].Point, tetra.TetraMesh.GetVertices()[3].Point, 1 - Math.Pow(DanzerUtils.GOLDEN_RATIO, -3));
            tetra.TEMPPOINT = midBottomLeft;
            // Both children keep parent vertices 2 and 0 and the new point; this one also keeps
            // vertex 1, and the next one keeps vertex 3.
            Tetrahedron T0 = new Tetrahedron(tetra.TetraMesh.GetVertices()[2].Point, tetra.TetraMesh.GetVertices()[0].Point, tetra.TetraMesh.GetVertices()[1].Point, midBottomLeft, 1);
            tetra.AddChildren(T0);
            SubdivideB(T0, levels - 1);

            Tetrahedron T1 = new Tetrahedron(tetra.TetraMesh.GetVertices()[2].Point, tetra.TetraMesh.GetVertices()[0].Point, midBottomLeft, tetra.TetraMesh.GetVertices()[3].Point, 3);
            tetra.AddChildren(T1);
            SubdivideK(T1, levels - 1);
        }
    }
}
