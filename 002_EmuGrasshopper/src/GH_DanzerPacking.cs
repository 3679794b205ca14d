/*
 * Grasshopper component that builds an aperiodic tetrahedral Danzer tiling. SolveInstance reads a
 * start type, a scale and a recursion level, hands them to DanzerApp, and outputs its tiles as
 * Rhino meshes with a parallel list of their types. The class also carries its own recursive
 * subdivision. CreateInitialTile scales a seed tetrahedron and StartSubdivision picks one of four
 * rules. SubdivideA, B, C and K split a tetrahedron into golden-ratio children, record them on the
 * parent node and call each other on every child with one level fewer, so GetLeaves can collect
 * tiles at a chosen depth.
 */
using System.Collections.Generic;
using System.Drawing;

using Emu.Geometry.Danzer;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

using Rhino.Geometry;

namespace Emu.Grasshopper {
    using System;

    using Emu.Geometry.Base;

    using Math = System.Math;

    public class GH_DanzerPacking : GH_EmuComponent {
        /// <summary>
        /// Golden ratio φ, about 1.618; the subdivision rules split edges at its powers, e.g. φ^-1
        /// ≈ 0.618, φ^-2 ≈ 0.382 and φ^-3 ≈ 0.236.
        /// </summary>
        public readonly double GOLDEN_RATIO = (1 + Math.Sqrt(5)) / 2;

        public GH_DanzerPacking()
            : base("Danzer Packing", "DanzerPacking", "Generate aperiodic Danzing tiles recursively.",
                   Properties.Resources.PluginName, Properties.Resources.CategoryMisc) {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            // Type defaults to 0, while Scale and Level have no default, so the component does
            // nothing until both are supplied.
            pManager.AddIntegerParameter("Type", "Type", "The start type", GH_ParamAccess.item,0);
            pManager.AddNumberParameter("Scale", "Scale", "Scale factor.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Level", "Level", "Recursion level.", GH_ParamAccess.item);

            // pManager[0] is the Type input registered first above, so reordering the inputs must
            // keep this index in step.
            GrasshopperUtilities.PopulateIntParamWithEnums<DanzeTileType>(pManager[0] as Param_Integer);
        }
        
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
            pManager.AddMeshParameter("Mesh", "Mesh", "Generated tiles as meshes.", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Type", "Type", "The type of the generated tiles. The output matches the data structure of the mesh output.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            int initial = -1;
            double scale = -1;
            int levels = -1;

            // GetData returns false when its input has no usable value; the method then exits
            // without setting any output.
            if (!DA.GetData(0, ref initial))
                return;

            if (!DA.GetData(1, ref scale))
                return;

            if (!DA.GetData(2, ref levels))
                return;

            List<Mesh> tetras = new List<Mesh>();
            List<double> types = new List<double>();

            // The tiling is computed by DanzerApp from the three inputs, and its Tiles and Types
            // are read only after ComputeDanzerPacking returns.
            var danzerApp = new DanzerApp(initial, scale, levels);
            danzerApp.ComputeDanzerPacking();        
            
            foreach (EmuMesh emuMesh in danzerApp.Tiles) {
                // Convert mesh to Rhino mesh;
                Mesh rhinoMesh = emuMesh.ToRhinoMesh();
                // UnifyNormals makes the face orientation consistent within each converted mesh
                // before output.
                rhinoMesh.UnifyNormals();
                tetras.Add(rhinoMesh);
            }

            // Types replaces the empty list created above and is output unchanged next to the
            // meshes.
            types = danzerApp.Types;

            DA.SetDataList(0, tetras);
            DA.SetDataList(1, types);
        }

        /// <summary>
        /// Collects the tiles exactly level generations below tetra. At level 1 it adds the direct
        /// children's meshes and types; otherwise it recurses into each child with level - 1, so
        /// level 2 adds every grandchild. With level 0 or below the count never reaches 1, so
        /// recursion runs down to nodes with no children and nothing is added.
        /// </summary>
        public void GetLeaves(Tetrahedron tetra, ref List<Mesh> leavesMesh, ref List<double> leavesType, int level) {
            if (level == 1) {
                foreach (Tetrahedron tet in tetra.Children) {
                    leavesMesh.Add(tet.TetraMesh);
                    leavesType.Add(tet.Type);
                }

                return;
            }

            foreach (Tetrahedron child in tetra.Children) {
                GetLeaves(child, ref leavesMesh, ref leavesType, level - 1);
            }
        }

        /// <summary>
        /// Returns the meshes of the given tetrahedra in list order; GetChildrenType below gives
        /// their types in the same order.
        /// </summary>
        public List<Mesh> GetChildrenMesh(List<Tetrahedron> children) {
            List<Mesh> childrenMesh = new List<Mesh>();
            foreach (Tetrahedron tet in children) {
                childrenMesh.Add(tet.TetraMesh);
            }
            return childrenMesh;
        }

        public List<double> GetChildrenType(List<Tetrahedron> children) {
            List<double> childrenTypes = new List<double>();
            foreach (Tetrahedron tet in children) {
                childrenTypes.Add(tet.Type);
            }
            return childrenTypes;
        }


        /// <summary>
        /// Linear interpolation pt1 + (pt2 - pt1) * ratio: ratio 0 gives pt1 and 1 gives pt2. For
        /// example, (0,0,0) to (2,0,0) at 0.5 gives (1,0,0). Ratios outside 0..1 extrapolate past
        /// the ends.
        /// </summary>
        public Point3d GetPointBetween(Point3d pt1, Point3d pt2, double ratio) {
            Vector3d dir = pt2 - pt1;
            return pt1 + dir * ratio;
        }

        /// <summary>
        /// Maps start codes 1 to 4 onto the A, B, C and K rules; any other value leaves the
        /// tetrahedron unsplit.
        /// </summary>
        public void StartSubdivision(int initial, Tetrahedron initialTetrahedron, int levels) {
            switch (initial) {
                case 1:
                    SubdivideA(initialTetrahedron, levels);
                    break;
                case 2:
                    SubdivideB(initialTetrahedron, levels);
                    break;
                case 3:
                    SubdivideC(initialTetrahedron, levels);
                    break;
                case 4:
                    SubdivideK(initialTetrahedron, levels);
                    break;
            }
        }

        /// <summary>
        /// Builds the seed tetrahedron for start codes 1 to 4 from a 13-entry array: twelve
        /// coordinates for four vertices, then the tile type at index 12. Code 1 gives type 0, 2
        /// gives 1, 3 gives 2 and 4 gives 3, matching the types the Subdivide rules assign to A, B,
        /// C and K.
        /// </summary>
        public Tetrahedron CreateInitialTile(int initial, double scale) {
            double[] init_tile = null;

            switch (initial) {
                case 1:
                    init_tile = new double[13] { 0, 0, 0,
                                                 0, 0.951056500000000, 0,
                                                 1.376381900000000, 0.688190940000000, 0,
                                                 0.688190940000000, 0.525731150000000, 0.500000000000000, 0 };
                    break;
                case 2:
                    init_tile = new double[13] { 0, 0, 0,
                                                0, 0.951056500000000, 0,
                                                1.376381900000000, 0.262865480000000, 0,
                                                0.425325360000000, 0.262865500000000, 0.309017100000000, 1 };
                    break;
                case 3:
                    init_tile = new double[13] {0, 0.587785240000000, 0,
                                                0, 0, 0,
                                                1.376381800000000, 0.850651140000000, 0,
                                                0.688191000000000, 0.425325330000000, 0.499999900000000, 2 };
                    break;
                case 4:
                    init_tile = new double[13] { 0, 0, 0, 
                                                0, 0.951056500000000, 0,
                                                 0.525731150000000, 0.262865500000000, 0, 
                                                 0.344095530000000, 0.262865500000000, 0.249999970000000, 3 };
                    break;
            }

            // The loop stops at Length - 1, so for 13 entries it scales indices 0 to 11 and leaves
            // the type at index 12 unscaled. For a start code other than 1 to 4, init_tile is
            // still null here and reading its Length throws.
            for (int i = 0; i < init_tile.Length - 1; ++i) {
                init_tile[i] *= scale;
            }

            return new Tetrahedron(init_tile);
        }

        /// <summary>
        /// Splits an A tile into eleven children: six K (type 3), three B (type 1) and two C (type
        /// 2). Each child is added to the parent, then subdivided with levels - 1 by the rule for
        /// its type. levels counts down to 0, where the recursion stops; a negative value never
        /// reaches 0, so the recursion never stops.
        /// </summary>
        public void SubdivideA(Tetrahedron tetra, int levels) {
            if (levels == 0) {
                return;
            }

            // Vertex indices follow the order in which points were passed to the Tetrahedron
            // constructor, since CreateTetrahedronMesh adds them in that order; every rule depends
            // on that ordering.
            Point3d tempB = GetPointBetween(tetra.TetraMesh.Vertices[0], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -1));
            Point3d tempC = GetPointBetween(tetra.TetraMesh.Vertices[0], tetra.TetraMesh.Vertices[3], Math.Pow(GOLDEN_RATIO, -1));
            // 1 - φ^-2/2 ≈ 0.809, so tempD lies about 81% of the way from vertex 0 to vertex 3,
            // beyond tempC at about 62%.
            Point3d tempD = GetPointBetween(tetra.TetraMesh.Vertices[0], tetra.TetraMesh.Vertices[3], 1 - Math.Pow(GOLDEN_RATIO, -2)/2);
            Point3d point1 = GetPointBetween(tetra.TetraMesh.Vertices[1], tetra.TetraMesh.Vertices[3], Math.Pow(GOLDEN_RATIO, -1));
            Point3d point2 = GetPointBetween(tetra.TetraMesh.Vertices[1], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -2));
            // tempA and tempD_ lie on the line from vertex 0 to point2, which is itself a point on
            // edge 1-2, not on a parent edge.
            Point3d tempA = GetPointBetween(tetra.TetraMesh.Vertices[0], point2, Math.Pow(GOLDEN_RATIO, -1));
            Point3d tempD_ = GetPointBetween(tetra.TetraMesh.Vertices[0], point2, 1 - Math.Pow(GOLDEN_RATIO, -2) / 2);

            tetra.TEMPPOINT = point1;

            // The six K and three B children all use point1 as their first vertex; the two C
            // children use it as their second vertex.
            Tetrahedron k1 = new Tetrahedron(point1,
                                             tetra.TetraMesh.Vertices[1],
                                             point2,
                                             tempD_,
                                             3);
            tetra.AddChildren(k1);
            SubdivideK(k1, levels - 1);

            Tetrahedron k2 = new Tetrahedron(point1,
                                             tetra.TetraMesh.Vertices[1],
                                             tempA,
                                             tempD_,
                                             3);
            tetra.AddChildren(k2);
            SubdivideK(k2, levels - 1);

            Tetrahedron k3 = new Tetrahedron(point1,
                                             tempB,
                                             tempA,
                                             tempD_,
                                             3);
            tetra.AddChildren(k3);
            SubdivideK(k3, levels - 1);

            Tetrahedron k4 = new Tetrahedron(point1,
                                            tempB,
                                            point2,
                                            tempD_,
                                            3);
            tetra.AddChildren(k4);
            SubdivideK(k4, levels - 1);

            Tetrahedron k5 = new Tetrahedron(point1,
                                             tempB,
                                            tetra.TetraMesh.Vertices[3],
                                            tempD,
                                            3);
            tetra.AddChildren(k5);
            SubdivideK(k5, levels - 1);

            Tetrahedron k6 = new Tetrahedron(point1,
                                            tempB,
                                            tempC,
                                            tempD,
                                            3);
            tetra.AddChildren(k6);
            SubdivideK(k6, levels - 1);

            Tetrahedron b7 = new Tetrahedron(point1,
                                            tetra.TetraMesh.Vertices[1],
                                            tetra.TetraMesh.Vertices[0],
                                            tempA,
                                            1);
            tetra.AddChildren(b7);
            SubdivideB(b7, levels - 1);

            Tetrahedron b8 = new Tetrahedron(point1,
                                            tempB,
                                            tetra.TetraMesh.Vertices[0],
                                            tempA,
                                            1);
            tetra.AddChildren(b8);
            SubdivideB(b8, levels - 1);

            Tetrahedron b9 = new Tetrahedron(point1,
                                            tempB,
                                            tetra.TetraMesh.Vertices[0],
                                            tempC,
                                            1);
            tetra.AddChildren(b9);
            SubdivideB(b9, levels - 1);

            Tetrahedron c10 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            point1,
                                            tetra.TetraMesh.Vertices[2],
                                            tempB,
                                            2);
            tetra.AddChildren(c10);
            SubdivideC(c10, levels - 1);

            Tetrahedron c11 = new Tetrahedron(point2,
                                            point1,
                                            tetra.TetraMesh.Vertices[2],
                                            tempB,
                                            2);
            tetra.AddChildren(c11);
            SubdivideC(c11, levels - 1);
        }

        /// <summary>
        /// Splits a B tile into seven children: four K, one C and two B, each subdivided with
        /// levels - 1. tempB_ sits φ^-2 ≈ 0.382 along edge 0-2 and is recorded on the parent.
        /// tempA_t and tempA_ lie on the line from vertex 1 to tempB_, at about 0.618 and 0.809.
        /// </summary>
        public void SubdivideB(Tetrahedron tetra, int levels) {
            if (levels == 0) {
                return;
            }

            Point3d tempA = GetPointBetween(tetra.TetraMesh.Vertices[1], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -1));
            Point3d tempB_ = GetPointBetween(tetra.TetraMesh.Vertices[0], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -2));
            tetra.TEMPPOINT = tempB_;

            Point3d tempA_t = GetPointBetween(tetra.TetraMesh.Vertices[1], tempB_, Math.Pow(GOLDEN_RATIO, -1));
            Point3d tempA_ = GetPointBetween(tetra.TetraMesh.Vertices[1], tempB_, 1 - Math.Pow(GOLDEN_RATIO, -2)/2);

            // Every child except c5 starts at the parent's vertex 3.
            Tetrahedron k1 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tetra.TetraMesh.Vertices[0],
                                            tempB_,
                                            tempA_,
                                            3);
            tetra.AddChildren(k1);
            SubdivideK(k1, levels - 1);

            Tetrahedron k2 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tempA,
                                            tempB_,
                                            tempA_,
                                            3);
            tetra.AddChildren(k2);
            SubdivideK(k2, levels - 1);

            Tetrahedron k3 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tempA,
                                            tempA_t,
                                            tempA_,
                                            3);
            tetra.AddChildren(k3);
            SubdivideK(k3, levels - 1);

            Tetrahedron k4 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tetra.TetraMesh.Vertices[0],
                                            tempA_t,
                                            tempA_,
                                            3);
            tetra.AddChildren(k4);
            SubdivideK(k4, levels - 1);

            Tetrahedron c5 = new Tetrahedron(tempB_,
                                            tetra.TetraMesh.Vertices[3],
                                            tetra.TetraMesh.Vertices[2],
                                            tempA,
                                            2);
            tetra.AddChildren(c5);
            SubdivideC(c5, levels - 1);

            Tetrahedron b6 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tempA,
                                            tetra.TetraMesh.Vertices[1],
                                            tempA_t,
                                            1);
            tetra.AddChildren(b6);
            SubdivideB(b6, levels - 1);

            Tetrahedron b7 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            tetra.TetraMesh.Vertices[0],
                                            tetra.TetraMesh.Vertices[1],
                                            tempA_t,
                                            1);
            tetra.AddChildren(b7);
            SubdivideB(b7, levels - 1);
        }

        /// <summary>
        /// Splits a C tile into five children: two K, one A (type 0) and two C, each subdivided
        /// with levels - 1. A lies φ^-2 ≈ 0.382 along edge 1-2 and A_ lies halfway between vertex 2
        /// and A. B_ and C_ lie about 0.618 along edges 0-2 and 2-3. Unlike the other rules, this
        /// one sets no TEMPPOINT.
        /// </summary>
        public void SubdivideC(Tetrahedron tetra, int levels) {
            if (levels == 0) {
                return;
            }

            Point3d A = GetPointBetween(tetra.TetraMesh.Vertices[1], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -2));
            Point3d A_ = GetPointBetween(tetra.TetraMesh.Vertices[2], A, 0.5);
            Point3d B_ = GetPointBetween(tetra.TetraMesh.Vertices[0], tetra.TetraMesh.Vertices[2], Math.Pow(GOLDEN_RATIO, -1));
            Point3d C_ = GetPointBetween(tetra.TetraMesh.Vertices[2], tetra.TetraMesh.Vertices[3], Math.Pow(GOLDEN_RATIO, -1));

            Tetrahedron k1 = new Tetrahedron(C_,
                                            tetra.TetraMesh.Vertices[2],
                                            B_,
                                            A_,
                                           3);
            tetra.AddChildren(k1);
            SubdivideK(k1, levels - 1);

            Tetrahedron k2 = new Tetrahedron(C_,
                                            A,
                                            B_,
                                            A_,
                                            3);
            tetra.AddChildren(k2);
            SubdivideK(k2, levels - 1);

            // a3 reuses three parent vertices in the order 1, 0, 3, with A as its fourth vertex.
            Tetrahedron a3 = new Tetrahedron(tetra.TetraMesh.Vertices[1],
                                            tetra.TetraMesh.Vertices[0],
                                            tetra.TetraMesh.Vertices[3],
                                            A,
                                            0);
            tetra.AddChildren(a3);
            SubdivideA(a3, levels - 1);

            Tetrahedron c4 = new Tetrahedron(B_,
                                            C_,
                                            tetra.TetraMesh.Vertices[0],
                                            A,
                                            2);
            tetra.AddChildren(c4);
            SubdivideC(c4, levels - 1);

            Tetrahedron c5 = new Tetrahedron(tetra.TetraMesh.Vertices[3],
                                            C_,
                                            tetra.TetraMesh.Vertices[0],
                                            A,
                                            2);
            tetra.AddChildren(c5);
            SubdivideC(c5, levels - 1);
        }

        /// <summary>
        /// Splits a K tile into two: a B child and a smaller K child. Both share vertices 2 and 0
        /// and the new point, which lies 1 - φ^-3 ≈ 0.764 along edge 1-3. The B child keeps vertex
        /// 1 and the K child keeps vertex 3.
        /// </summary>
        public void SubdivideK(Tetrahedron tetra, int levels) {
            if (levels == 0) {
                return;
            }

            Point3d point = GetPointBetween(tetra.TetraMesh.Vertices[1], tetra.TetraMesh.Vertices[3], 1 - Math.Pow(GOLDEN_RATIO, -3));
            tetra.TEMPPOINT = point;

            Tetrahedron b1 = new Tetrahedron(tetra.TetraMesh.Vertices[2],
                                            tetra.TetraMesh.Vertices[0],
                                            tetra.TetraMesh.Vertices[1],
                                            point,
                                            1);
            tetra.AddChildren(b1);
            SubdivideB(b1, levels - 1);

            Tetrahedron k2 = new Tetrahedron(tetra.TetraMesh.Vertices[2],
                                            tetra.TetraMesh.Vertices[0],
                                            point,
                                            tetra.TetraMesh.Vertices[3],
                                            3);
            tetra.AddChildren(k2);
            SubdivideK(k2, levels - 1);
        }

        /// <summary>
        /// Builds a closed four-face mesh in which each face leaves out one vertex: 0,1,2 omits 3;
        /// 3,2,1 omits 0; 2,3,0 omits 1; 1,0,3 omits 2. Vertices are added in argument order, so
        /// Vertices[i] is the i-th point.
        /// </summary>
        private static Mesh CreateTetrahedronMesh(Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4) {
            Mesh mesh = new Mesh();
            mesh.Vertices.Add(pt1);
            mesh.Vertices.Add(pt2);
            mesh.Vertices.Add(pt3);
            mesh.Vertices.Add(pt4);
            mesh.Faces.AddFace(0, 1, 2);
            mesh.Faces.AddFace(3, 2, 1);
            mesh.Faces.AddFace(2, 3, 0);
            mesh.Faces.AddFace(1, 0, 3);

            return mesh;
        }

        /// <summary>
        /// Needs at least four points; only the first four are used.
        /// </summary>
        private static Mesh CreateTetrahedronMesh(Point3d[] pts) {
            return CreateTetrahedronMesh(pts[0], pts[1], pts[2], pts[3]);
        }

        /// <summary>
        /// Single-triangle mesh from three points.
        /// </summary>
        private static Mesh CreateMesh(Point3d pt1, Point3d pt2, Point3d pt3) {
            Mesh mesh = new Mesh();
            mesh.Vertices.Add(pt1);
            mesh.Vertices.Add(pt2);
            mesh.Vertices.Add(pt3);
            mesh.Faces.AddFace(0, 1, 2);

            return mesh;
        }

        #region Properties

        protected override Bitmap Icon => Properties.Resources.GH_DanzerPacking;
        

        /// <summary>
        /// The component id must stay fixed so saved Grasshopper definitions keep finding this
        /// component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3da61405-436a-4177-9a41-3bd0312d835f");

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Tree node for the subdivision: a tile's mesh, its type code, and the children produced
        /// when it is split.
        /// </summary>
        public class Tetrahedron {
            private List<Tetrahedron> _children;
            /// <summary>
            /// Split point set by SubdivideA, B and K; on other nodes it stays at Point3d's
            /// default.
            /// </summary>
            public Point3d TEMPPOINT;
            private double _type;
            private Point3d[] _vertices;
            private Mesh _mesh;
            
            private void InitializeTetrahedron() {
                _children = new List<Tetrahedron>();
            }

            /// <summary>
            /// Vertex positions are read back through TetraMesh. The type is the caller's code: the
            /// Subdivide rules use 0 for A, 1 for B, 2 for C and 3 for K.
            /// </summary>
            public Tetrahedron(Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4, double type) {
                InitializeTetrahedron();
                
                _vertices = new Point3d[4];
                _mesh = CreateTetrahedronMesh(pt1, pt2, pt3, pt4);
                _type = type;
            }

            /// <summary>
            /// Reads the 13-entry layout from CreateInitialTile: entries 0 to 11 as four xyz
            /// triples and entry 12 as the type.
            /// </summary>
            public Tetrahedron(double[] init_tile) {
                InitializeTetrahedron();

                _vertices = new Point3d[4];
                _vertices[0] = new Point3d(init_tile[0], init_tile[1], init_tile[2]);
                _vertices[1] = new Point3d(init_tile[3], init_tile[4], init_tile[5]);
                _vertices[2] = new Point3d(init_tile[6], init_tile[7], init_tile[8]);
                _vertices[3] = new Point3d(init_tile[9], init_tile[10], init_tile[11]);
                _type = init_tile[12];

                _mesh = CreateTetrahedronMesh(_vertices);
            }

            /// <summary>
            /// Appends one child; the Subdivide methods add children in creation order, and
            /// GetLeaves walks them in that order.
            /// </summary>
            public void AddChildren(Tetrahedron children) {
                _children.Add(children);
            }

            #region Properties

            public Mesh TetraMesh {
                get { return _mesh; }
                set { _mesh = value; }
            }

            public List<Tetrahedron> Children {
                get { return _children; }
                set { _children = value; }
            }

            public double Type {
                get { return _type; }
                set { _type = value; }
            }

            #endregion
        }

        #endregion
    }
}
