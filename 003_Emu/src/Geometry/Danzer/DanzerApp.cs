/*
 * Builds a set of tetrahedral tiles from one of four seed tetrahedra: the seed is scaled, handed
 * to the Subdivider to a given depth, and the tetrahedra found that many levels down its Children
 * tree are collected. The constructor only stores the settings. Tiles and Types stay null until
 * ComputeDanzerPacking has run. The two lists run in parallel, so entry i of Types is the type of
 * mesh i in Tiles.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
namespace Emu.Geometry.Danzer
{
    public class DanzerApp
    {
        /// <summary>
        /// Settings are fixed at construction; ComputeDanzerPacking passes them on to RunDanzer.
        /// </summary>
        Subdivider subDivider;int initialTile;double scale;int levels;
        List<EmuMesh> tiles;
        List<double> types;

        public DanzerApp(int initialTile, double scale, int levels)
        {
            this.initialTile = initialTile;
            this.scale = scale;
            this.levels = levels;
            subDivider = new Subdivider();
        }

        public List<EmuMesh> Tiles
        {
            get
            {
                return tiles;
            }
        }

        public List<double> Types
        {
            get
            {
                return types;
            }
        }

        public void ComputeDanzerPacking()
        {
            RunDanzer(initialTile, scale, levels);
        }

        /// <summary>
        /// Order matters: the seed must be subdivided before GetLeaves walks its Children, or no
        /// leaves are found.
        /// </summary>
        protected void RunDanzer(int initialTile, double scale, int levels)
        {
            List<EmuMesh> tetraMesh = null;
            List<double> tetraType = null;


            List<EmuMesh> leavesMesh = new List<EmuMesh>();
            List<double> leavesType = new List<double>();
            Tetrahedron tetra = CreateInitialTile(initialTile, scale);

            StartSubdivision(initialTile, tetra, levels);
            GetLeaves(tetra, ref leavesMesh, ref leavesType, levels);
            // With zero levels the seed tetrahedron itself is returned as the only tile.
            if (levels != 0)
            {
                tetraMesh = leavesMesh;
                tetraType = leavesType;
            }
            else
            {
                tetraMesh = new List<EmuMesh>();
                tetraType = new List<double>();
                tetraMesh.Add(tetra.TetraMesh);
                tetraType.Add(tetra.Type);
            }
            tiles = tetraMesh;
            types = tetraType;
        }

        /// <summary>
        /// Descends exactly level steps and collects the tetrahedra at that depth, appending in
        /// depth-first order into the shared lists. For example, level 2 collects the children of
        /// each child of tetra.
        /// </summary>
        public void GetLeaves(Tetrahedron tetra, ref List<EmuMesh> leavesMesh, ref List<double> leavesType, int level)
        {
            if (level == 1)
            {
                foreach (var child in tetra.Children)
                {
                    leavesMesh.Add(child.TetraMesh);
                    leavesType.Add(child.Type);
                }
                return;
            }
            else
            {
                foreach (var child in tetra.Children)
                {
                    GetLeaves(child, ref leavesMesh, ref leavesType, level - 1);
                }
            }
        }

        public void StartSubdivision(int initial, Tetrahedron initialTetrahedron, int levels)
        {
            // Values outside 0 to 3 leave the tetrahedron unsubdivided.
            switch (initial)
            {
                case 0: subDivider.SubdivideA(initialTetrahedron, levels); break;
                case 1: subDivider.SubdivideB(initialTetrahedron, levels); break;
                case 2: subDivider.SubdivideC(initialTetrahedron, levels); break;
                case 3: subDivider.SubdivideK(initialTetrahedron, levels); break;
                default: break;
            }
        }

        public Tetrahedron CreateInitialTile(int initial, double scale)
        {
            double[] initTile = null;
            switch (initial)
            {
                // Each seed array holds 13 numbers, and the last one is a type tag equal to the
                // case number.
                case 0: initTile = new double[] { 0, 0, 0, 0,
                    0.9510565, 0, 1.3763819, 0.68819094, 0, 0.68819094, 0.52573115, 0.5, 0 }; break;
                case 1: initTile = new double[] { 0, 0, 0, 0,
                    0.9510565, 0, 1.3763819, 0.26286548, 0,0.42532536, 0.2628655, 0.3090171, 1 }; break;
                case 2: initTile = new double[] { 0,0.58778524, 0, 0, 0, 0,1.3763818, 0.85065114, 0,0.688191, 0.42532533, 0.4999999, 2 }; break;
                case 3: initTile = new double[] { 0, 0, 0, 0,
                    0.9510565, 0, 0.52573115, 0.2628655, 0, 0.34409553, 0.2628655, 0.24999997, 3 }; break;
                default:
                    break;
            }
            // The loop stops one short of the end, so the type tag is not scaled. For example,
            // with scale 2, 0.9510565 becomes 1.902113 while the tag 1 stays 1.
            for (int i = 0; i < initTile.Length - 1; i++)
            {
                initTile[i] *= scale;
            }
            return new Tetrahedron(initTile);
        }

        #region static
        /// <summary>
        /// Each of the four faces leaves out one vertex. For example, face (3,2,1) omits pt1 and
        /// face (0,1,2) omits pt4.
        /// </summary>
        public static EmuMesh CreateTetrahedronMesh(EmuPoint pt1, EmuPoint pt2, EmuPoint pt3, EmuPoint pt4)
        {
            EmuMesh tetraMesh = new EmuMesh();
            tetraMesh.AddVertexBy3dPt(pt1);
            tetraMesh.AddVertexBy3dPt(pt2);
            tetraMesh.AddVertexBy3dPt(pt3);
            tetraMesh.AddVertexBy3dPt(pt4);
            tetraMesh.AddFaceByIndices(0, 1, 2, 0);
            tetraMesh.AddFaceByIndices(3, 2, 1, 1);
            tetraMesh.AddFaceByIndices(2, 3, 0, 2);
            tetraMesh.AddFaceByIndices(1, 0, 3, 3);
            return tetraMesh;
        }

        /// <summary>
        /// Uses the first four points of pts; any further points are ignored.
        /// </summary>
        public static EmuMesh CreateTetrahedronMesh(EmuPoint[] pts)
        {
            return CreateTetrahedronMesh(pts[0], pts[1], pts[2], pts[3]);
        }
        #endregion
    }
}
