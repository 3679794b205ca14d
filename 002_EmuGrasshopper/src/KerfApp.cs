/*
 * Turns a Rhino mesh into kerf units, one per face, and exports their geometry as Grasshopper data
 * trees. Initialize builds the middle EmuMesh and two offset meshes at plus and minus 0.1. It
 * snaps ground vertices of the offsets to Z = 0 and creates a KerfUnit per face from the matching
 * faces of all three meshes. It then picks a seam edge for each unit in three passes that share
 * _edgesWithSeams and _facesThatHasSeams: around looped vertices found by MeshLooper, on faces
 * bordering loops, and on the remaining faces. Lofting and unrolling follow, and the public Get
 * methods only read the finished units, so they belong after Initialize.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Security.Policy;

namespace Emu.Grasshopper
{
    public class KerfApp
    {
        private Mesh _inputMesh;
        /// <summary>
        /// One unit per input face, added in face order with Index equal to the face index;
        /// GetKerfUnit looks units up by that Index.
        /// </summary>
        private List<KerfUnit> _kerfUnits;
        /// <summary>
        /// Exists only once FindLoops has run, so VertexIndexInLoop and the loop seam passes need
        /// Initialize to have reached that step.
        /// </summary>
        private MeshLooper _meshLooper;
        private Emu.Geometry.Base.EmuMesh _emuMiddleMesh;

        /// <summary>
        /// Edge indices chosen as seams by any of the three passes; FindSeamEdgeForLoops stops
        /// walking a ring when it meets one, and the fallback in FindSeamEdgeForMisc skips them.
        /// </summary>
        private List<int> _edgesWithSeams;
        /// <summary>
        /// Face indices whose unit already has a seam; FindSeamEdgeForLoops and FindSeamEdgeForMisc
        /// skip faces listed here, while the loop-neighbour pass checks loop membership instead.
        /// </summary>
        private List<int> _facesThatHasSeams;

        private double _holeDistHorizontal;
        private double _holeDistVertical;


        #region Methods

        /// <summary>
        /// Z tolerance for treating a point as on the ground plane, used by
        /// ProjectBottomVerticesToGround and KerfFaceIsAtBottom; a vertex at Z = 0.0004 counts, one
        /// at Z = 0.002 does not.
        /// </summary>
        private double _TOL = 0.001;

        public KerfApp(Mesh inputMesh)
        {
            _inputMesh = inputMesh;
            _kerfUnits = new List<KerfUnit>();
            _edgesWithSeams = new List<int>();
            _facesThatHasSeams = new List<int>();
        }

        /// <summary>
        /// The unit and seam lists are appended to and never cleared, so a second call adds a
        /// second set of units next to the first.
        /// </summary>
        public void Initialize()
        {
            // find middle mesh
            Emu.Geometry.Base.EmuMesh emuMiddleMesh = RhinoUtils.CreateEmuMeshFromRhinoMesh(_inputMesh);
            // The same two calls are made on the offset EmuMeshes in CreateKerfStructure, so all
            // three meshes are prepared alike.
            emuMiddleMesh.UnifyNormals();
            emuMiddleMesh.CalculateFacesAndVerticesNormals();
            this.EmuMiddleMesh = emuMiddleMesh;


            // Both offsets are taken from the input mesh, 0.1 to either side, and the later steps
            // index them by the input mesh's vertex and face numbers.
            var offsetDist = 0.1;
            // find positive and negative meshes
            Mesh posMesh = _inputMesh.Offset(offsetDist);
            Mesh inverseMesh = _inputMesh.Offset(-offsetDist);

            this.OffsetNegMesh = inverseMesh;
            this.OffsetPosMesh = posMesh;

            // Must come after the offsets are stored, since it edits OffsetNegMesh and
            // OffsetPosMesh in place, and before CreateKerfStructure, which converts them to
            // EmuMeshes.
            this.ProjectBottomVerticesToGround();

            this.CreateKerfStructure();

            // Seam passes run in this order: edges around looped vertices first, then faces
            // bordering a loop, then whatever is left; FindSeamEdgeForMisc grows outward from
            // faces already marked.
            this.FindLoops();
            this.FindSeamEdgeForLoops();
            this.FindSeamEdgeForLoopNeighbours();
            this.FindSeamEdgeForMisc();


            // Lofting and unrolling run only after all three seam passes have set EdgeWhereSeamIs
            // on the units.
            this.LoftTriangularPieces();
            this.UnrollUnits();
        }

        /// <summary>
        /// Visits faces in mesh order and gives each face that still lacks a seam an edge. A face
        /// is added to _facesThatHasSeams as soon as it is handled, so faces later in the same pass
        /// can take their seam from it, and seams spread outward from the loops in face order.
        /// </summary>
        private void FindSeamEdgeForMisc()
        {
            foreach (var face in this._emuMiddleMesh.GetFaces())
            {
                if (!this._facesThatHasSeams.Contains(face.Index))
                {
                    bool nbHadSeam = false;

                    // first check if any of neighbours have seams
                    foreach (var neighbour in face.GetNeighbours())
                    {
                        // Each seamed neighbour is handled without a break, so with two such
                        // neighbours both common edges are recorded and the later one ends up in
                        // EdgeWhereSeamIs.
                        if (this._facesThatHasSeams.Contains(neighbour.Index))
                        {
                            // they are adjacent
                            var edge = this.FindCommonEdgeOfTwoFaces(face, neighbour);


                            var unit = this.GetKerfUnit(face.Index);
                            unit.EdgeWhereSeamIs = edge;
                            this._edgesWithSeams.Add(edge.Index);
                            this._facesThatHasSeams.Add(face.Index);
                            nbHadSeam = true;
                        }
                    }

                    // if not just assume a non-naked edge without seam is the seam
                    if (!nbHadSeam)
                    {
                        // Fallback for a face with no seamed neighbour: every edge whose
                        // neighbour-face count is not 1 and that is not yet a seam is recorded,
                        // and the last of them stays as EdgeWhereSeamIs.
                        foreach (var edge in face.GetEdges())
                        {
                            if (edge.GetNeigborFaces().Count != 1)
                            {
                                if (!this._edgesWithSeams.Contains(edge.Index))
                                {
                                    var unit = this.GetKerfUnit(face.Index);
                                    unit.EdgeWhereSeamIs = edge;
                                    this._edgesWithSeams.Add(edge.Index);
                                    this._facesThatHasSeams.Add(face.Index);
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Compares edge indices pairwise, so for two faces sharing an edge it returns that edge;
        /// for faces that share none it returns null.
        /// </summary>
        private Emu.Geometry.Base.EmuEdge FindCommonEdgeOfTwoFaces(Geometry.Base.EmuFace face, Geometry.Base.EmuFace neighbour)
        {
            foreach (var fe in face.GetEdges())
            {
                foreach (var ne in neighbour.GetEdges())
                {
                    if (fe.Index == ne.Index)
                    {
                        return fe;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gives each face outside the loops a seam on the edge it shares with a loop face.
        /// FindAdjacentEmuFaces is called here before the first GetNeighbours use in Initialize;
        /// FindSeamEdgeForMisc, which runs later, also uses GetNeighbours.
        /// </summary>
        private void FindSeamEdgeForLoopNeighbours()
        {
            _emuMiddleMesh.FindAdjacentEmuFaces();
            foreach (var face in _emuMiddleMesh.GetFaces())
            {
                if (!this._meshLooper.FaceIndexInLoop.Contains(face.Index))
                {
                    foreach (var neighbour in face.GetNeighbours())
                    {
                        // No break after a match: a face touching two loop faces records both
                        // common edges and keeps the later one as EdgeWhereSeamIs.
                        if (this._meshLooper.FaceIndexInLoop.Contains(neighbour.Index))
                        {
                            // they are adjacent
                            Emu.Geometry.Base.EmuEdge edge = FindCommonEdgeOfTwoFaces(face, neighbour);


                            var unit = this.GetKerfUnit(face.Index);
                            unit.EdgeWhereSeamIs = edge;
                            this._edgesWithSeams.Add(edge.Index);
                            this._facesThatHasSeams.Add(face.Index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The traverser walks TraverseSequence, and InitializeLooping fills the looper's vertex
        /// and face lists that the seam passes read.
        /// </summary>
        private void FindLoops()
        {
            // create mesh looper

            ITraverseTechnique traverser = new SequentialTraverser(this._emuMiddleMesh, this.TraverseSequence);
            this._meshLooper = new MeshLooper(this._emuMiddleMesh);
            this._meshLooper.SetTraverser(traverser);
            this._meshLooper.InitializeLooping(0);
        }

        /// <summary>
        /// Vertex indices giving the order in which MeshLooper visits vertices; it must be set
        /// before Initialize, since FindLoops passes it straight to SequentialTraverser.
        /// </summary>
        public List<int> TraverseSequence { get; set; }

        /// <summary>
        /// An edge with exactly one neighbour face is naked, so a vertex on the mesh border returns
        /// true; MeshLooper refuses such vertices as loop centres.
        /// </summary>
        public static bool VertexHasNakedEdges(Geometry.Base.EmuVertex vert)
        {
            foreach (var edge in vert.RingEdges)
            {
                if (edge.GetNeigborFaces().Count == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same one-neighbour test as VertexHasNakedEdges, applied to the edges of a face.
        /// </summary>
        public static bool FaceHasNakedEdges(Emu.Geometry.Base.EmuFace face)
        {
            foreach (var edge in face.GetEdges())
            {
                if (edge.GetNeigborFaces().Count == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks around each interior looped vertex, giving each ring face a ring edge as its seam:
        /// mark the current edge, give it to the first unseamed ring face holding it, then move to
        /// that face's other ring edge. Example with ring edges e0 to e3 and faces f0 (e0,e1), f1
        /// (e1,e2), f2 (e2,e3), f3 (e3,e0), f0 listed first: f0 gets e0, f1 gets e1, f2 gets e2, f3
        /// gets e3, and f3's other edge e0 is already a seam, ending the walk.
        /// </summary>
        private void FindSeamEdgeForLoops()
        {
            foreach (var vertInd in this._meshLooper.VertexIndexInLoop)
            {
                var vert = this._emuMiddleMesh.GetVertex(vertInd);
                var hasNakedEdges = VertexHasNakedEdges(vert);
                if (!hasNakedEdges)
                {
                    vert.SortEmuEdgeRing();
                    var currEdge = vert.RingEdges[0];

                    var ended = false;
                    var counter = 0;
                    while (!ended)
                    {
                        this._edgesWithSeams.Add(currEdge.Index);

                        // find the ring face that holds the current edge and has no seam yet
                        Emu.Geometry.Base.EmuFace unitFace = null;
                        foreach (var face in vert.RingFaces)
                        {
                            // Checks the seam list as well as edge membership, since two ring
                            // faces hold each ring edge and the one already handled must be passed
                            // over.
                            if (!this._facesThatHasSeams.Contains(face.Index) && face.GetEdges().Contains(currEdge))
                            {
                                unitFace = face;
                                this._facesThatHasSeams.Add(face.Index);
                                break;
                            }
                        }

                        var unit = this.GetKerfUnit(unitFace.Index);
                        unit.EdgeWhereSeamIs = currEdge;

                        // find the other ring edge of that face
                        Emu.Geometry.Base.EmuEdge remainingEdge = null;
                        foreach (var edge in unitFace.GetEdges())
                        {
                            // The face's other edge at this vertex, which it shares with the next
                            // face around the ring.
                            if (vert.RingEdges.Contains(edge) && !currEdge.Equals(edge))
                            {
                                remainingEdge = edge;
                                break;
                            }
                        }

                        // Meeting an edge that is already a seam means the ring has closed or
                        // reached an earlier seam, so the walk stops.
                        if (this._edgesWithSeams.Contains(remainingEdge.Index))
                        {
                            break;
                        }
                        else
                        {
                            currEdge = remainingEdge;
                            // The counter caps the walk at about one step per ring face even when
                            // no seam edge is met.
                            ended = vert.RingFaces.Count == counter;
                            counter++;
                        }

                    }
                }
            }
        }

        private void FindUnitInLoopFromEdge(Emu.Geometry.Base.EmuEdge edge)
        {
        }

        /// <summary>
        /// Linear search by Index; returns null when no unit has that index. Units are built with
        /// Index 0 to n-1 in order, so unit i also sits at position i.
        /// </summary>
        private KerfUnit GetKerfUnit(int index)
        {
            foreach (var unit in _kerfUnits)
            {
                if (unit.Index == index)
                {
                    return unit;
                }
            }

            return null;
        }

        /// <summary>
        /// An exception from one unit is passed on, since a failed unit's unrolled data stays
        /// unset and the getters below would use it.
        /// </summary>
        private void UnrollUnits()
        {
            foreach (var unit in this._kerfUnits)
            {
                try
                {
                    unit.UnrollUnit();
                }
                catch
                {
                    throw;
                }
            }

        }

        private void LoftTriangularPieces()
        {
            foreach (var unit in this._kerfUnits)
            {
                unit.LoftPosNegFilletedTrianglesWithMovedSeam();
            }
        }

        public void SetHoleDistances(double vertical, double horizontal)
        {
            this._holeDistVertical = vertical;
            this._holeDistHorizontal = horizontal;
        }
        /// <summary>
        /// Face i of the negative, positive and middle meshes goes into unit i, so all three are
        /// taken to share the input mesh's face numbering; the offsets are read after
        /// ProjectBottomVerticesToGround has edited them.
        /// </summary>
        private void CreateKerfStructure()
        {
            Emu.Geometry.Base.EmuMesh emuPosMesh = RhinoUtils.CreateEmuMeshFromRhinoMesh(this.OffsetPosMesh);
            emuPosMesh.UnifyNormals();
            emuPosMesh.CalculateFacesAndVerticesNormals();

            Geometry.Base.EmuMesh emuNegMesh = RhinoUtils.CreateEmuMeshFromRhinoMesh(this.OffsetNegMesh);
            emuNegMesh.UnifyNormals();
            emuNegMesh.CalculateFacesAndVerticesNormals();


            for (int i = 0; i < _inputMesh.Faces.Count; i++)
            {
                KerfUnit unit = new KerfUnit();
                unit.Index = i;
                unit.NegativeFace = emuNegMesh.GetFaces()[i];
                unit.PositiveFace = emuPosMesh.GetFaces()[i];
                unit.CentreFace = this._emuMiddleMesh.GetFaces()[i];
                unit.AssociateFaceEdges();
                // Hole distances are copied when the unit is built, so SetHoleDistances has to be
                // called before Initialize to reach the units.
                unit.SetHoleDistances(this._holeDistVertical, this._holeDistHorizontal);
                this._kerfUnits.Add(unit);
            }
        }

        /// <summary>
        /// Snaps offset vertices to Z = 0 where the matching input vertex lies within _TOL of the
        /// ground, keeping their X and Y. Example: an input vertex at Z = 0.0005 whose negative
        /// offset copy sits near Z = -0.1 is moved to Z = 0 in both offsets. The input vertex index
        /// is used directly in both offset meshes.
        /// </summary>
        private void ProjectBottomVerticesToGround()
        {
            List<int> zeroVertInd = new List<int>();
            for (int i = 0; i < _inputMesh.Vertices.Count; i++)
            {
                if (Math.Abs(_inputMesh.Vertices[i].Z) < _TOL)
                {
                    zeroVertInd.Add(i);
                }
            }

            foreach (int index in zeroVertInd)
            {
                OffsetNegMesh.Vertices[index] = new Point3f(OffsetNegMesh.Vertices[index].X, OffsetNegMesh.Vertices[index].Y, 0);
                OffsetPosMesh.Vertices[index] = new Point3f(OffsetPosMesh.Vertices[index].X, OffsetPosMesh.Vertices[index].Y, 0);
            }
        }

        private void PlotEdgeIndices(Emu.Geometry.Base.EmuMesh emuMiddleMesh)
        {
            List<Point3d> edgeMidPts = new List<Point3d>();
            List<Vector3d> edgeDirs = new List<Vector3d>();
            List<int> edgeIndices = new List<int>();

            foreach (var face in emuMiddleMesh.GetFaces())
            {
                foreach (var edge in face.GetEdges())
                {
                    var ind = edge.Index;

                    edgeIndices.Add(ind);
                    var pt = RhinoUtils.CreateRhinoPointFromEmuPoint(edge.MidPoint);
                    edgeMidPts.Add(pt);

                }
            }
        }

        #endregion

        #region Api

        /// <summary>
        /// Fills three trees in step, one branch per unit numbered by its position in _kerfUnits:
        /// each kerf face adds its Index, the centroid of its unrolled Brep and the midpoint of its
        /// centre edge, so item k of each branch describes the same face.
        /// </summary>
        public void GetKerfFaceIndicesAndUnrolledCentres(DataTree<int> indices, DataTree<Point3d> unrollcentres, DataTree<Point3d> facecentres)
        {
            var unitCounter = 0;
            foreach (var unit in this._kerfUnits)
            {
                var path = new global::Grasshopper.Kernel.Data.GH_Path(unitCounter); // add path for each unit
                foreach (var kerfFace in unit.KerfFaces)
                {
                    var unrollCentre = Rhino.Geometry.AreaMassProperties.Compute(kerfFace.Unrolled).Centroid;
                    var faceCentreEdge = RhinoUtils.CreateRhinoPointFromEmuPoint(kerfFace.CenterEdge.MidPoint);

                    var faceIndex = kerfFace.Index;
                    indices.Add(faceIndex, path);

                    unrollcentres.Add(unrollCentre, path);
                    facecentres.Add(faceCentreEdge, path);
                }

                unitCounter++;
            }
        }

        private void CalcPositionsOfConnectionHolesForFace(DataTree<Point3d> posOnUnits, DataTree<Point3d> posOnUnrolled, GH_Path path, KerfFace face)
        {
        }

        /// <summary>
        /// Branch {unit position, kerf face position} holds that face's fillet curves on the unit
        /// and, in the second tree, the matching unrolled curves.
        /// </summary>
        public void GetFilletCurves(DataTree<Rhino.Geometry.Curve> filletOnUnits, DataTree<Rhino.Geometry.Curve> filletOnUnrolled)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    GH_Path path = new GH_Path(m, j);
                    filletOnUnits.AddRange(kerfface.Fillets, path);
                    filletOnUnrolled.AddRange(kerfface.UnrolledFillets, path);

                    j++;
                }
                m++;
            }
        }


        /// <summary>
        /// A kerf face is the seam face when its centre edge equals the unit's EdgeWhereSeamIs; one
        /// bool per face at path {unit, face}.
        /// </summary>
        public void GetKerfFaceHasSeamData(DataTree<bool> tree)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    var path = new global::Grasshopper.Kernel.Data.GH_Path(new int[] { m, j });
                    tree.Add(kerfface.CenterEdge.Equals(unit.EdgeWhereSeamIs), path);
                    j++;
                }
                m++;

            }
        }

        /// <summary>
        /// Only the seam face of each unit contributes: its two upper unrolled holes go to {unit,
        /// 0} and its two lower ones to {unit, 1}, so the branches are per unit rather than per
        /// face.
        /// </summary>
        public void GetUnrolledZiptiesOnSeamFace(global::Grasshopper.DataTree<Rhino.Geometry.Point3d> tree)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    if (kerfface.CenterEdge.Equals(unit.EdgeWhereSeamIs))
                    {
                        // we have a seam here
                        // produce ziptie holes separately
                        global::Grasshopper.Kernel.Data.GH_Path path = new global::Grasshopper.Kernel.Data.GH_Path(new int[] { m, 0 });
                        tree.Add(kerfface.UnrolledUpperZiptieHoles[0], path);
                        tree.Add(kerfface.UnrolledUpperZiptieHoles[1], path);

                        path = new global::Grasshopper.Kernel.Data.GH_Path(new int[] { m, 1 });
                        tree.Add(kerfface.UnrolledLowerZiptieHoles[0], path);
                        tree.Add(kerfface.UnrolledLowerZiptieHoles[1], path);
                    }
                    j++;
                }
                m++;

            }
        }

        public void GetKerfFaceIsNakedData(DataTree<bool> tree)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    var path = new global::Grasshopper.Kernel.Data.GH_Path(new int[] { m, j });
                    tree.Add(this.KerfFaceIsNaked(kerfface), path);
                    j++;
                }
                m++;

            }
        }

        /// <summary>
        /// Naked when the centre edge has a single neighbour face, meaning it lies on the mesh
        /// border.
        /// </summary>
        private bool KerfFaceIsNaked(KerfFace face)
        {
            return face.CenterEdge.GetNeigborFaces().Count == 1;
        }

        /// <summary>
        /// Tests only the midpoint of the centre edge against _TOL, the same ground test as
        /// ProjectBottomVerticesToGround.
        /// </summary>
        private bool KerfFaceIsAtBottom(KerfFace face)
        {
            return Math.Abs(face.CenterEdge.MidPoint.Z) < _TOL;
        }

        /// <summary>
        /// Interior faces that are not the seam get mid lines; naked and seam faces are left out,
        /// so the {unit, face} paths skip their numbers.
        /// </summary>
        public void GetPerpendicularMidLinesOnFacesForLaserCutting(DataTree<Rhino.Geometry.Curve> perpLinesOnUnits, DataTree<Rhino.Geometry.Curve> perpLinesOnUnrolled)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    if (!this.KerfFaceIsNaked(kerfface) && !kerfface.CenterEdge.Equals(unit.EdgeWhereSeamIs))
                    {
                        var path = new global::Grasshopper.Kernel.Data.GH_Path(new int[] { m, j });
                        perpLinesOnUnits.Add(kerfface.PerpendicularMidLine, path);
                        perpLinesOnUnrolled.Add(kerfface.UnrolledPerpendicularMidLine, path);
                    }
                    j++;
                }
                m++;
            }
        }

        /// <summary>
        /// Holes go on interior faces and on naked faces at the ground, so only naked faces above
        /// the ground get none. Each kept face gets two points at {unit, face, 0} for the upper
        /// holes and two at {unit, face, 1} for the lower ones, on the unit and unrolled alike.
        /// </summary>
        public void GetPositionsOfZipTieHoles(DataTree<Point3d> posOnUnits, DataTree<Point3d> posOnUnrolled)
        {
            int m = 0;

            foreach (var unit in this._kerfUnits)
            {
                int j = 0;
                foreach (var kerfface in unit.KerfFaces)
                {
                    if (!this.KerfFaceIsNaked(kerfface) || this.KerfFaceIsAtBottom(kerfface)) // if the face is NOT naked, or IS at bottom, create ziptie holes
                    {
                        var path = new GH_Path(new int[] { m, j, 0 });
                        posOnUnits.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfface.UpperZiptieHoles[0]), path);
                        posOnUnits.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfface.UpperZiptieHoles[1]), path);
                        posOnUnrolled.Add(kerfface.UnrolledUpperZiptieHoles[0], path);
                        posOnUnrolled.Add(kerfface.UnrolledUpperZiptieHoles[1], path);


                        path = new GH_Path(new int[] { m, j, 1 });
                        posOnUnits.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfface.LowerZiptieHoles[0]), path);
                        posOnUnits.Add(RhinoUtils.CreateRhinoPointFromEmuPoint(kerfface.LowerZiptieHoles[1]), path);

                        posOnUnrolled.Add(kerfface.UnrolledLowerZiptieHoles[0], path);
                        posOnUnrolled.Add(kerfface.UnrolledLowerZiptieHoles[1], path);
                    }
                    j++;
                }
                m++;
            }
        }

        /// <summary>
        /// Flat lists with one entry per unit in the same order; the unrolled centre is the
        /// centroid of KerfFaces[1].Unrolled, so each unit needs at least two kerf faces.
        /// </summary>
        public void GetKerfUnitIndicesAndUnrolledCentres(List<int> indices, List<Point3d> unrollcentres, List<Point3d> unitcentres)
        {

            foreach (var unit in this._kerfUnits)
            {
                var unitIndex = unit.Index;
                var unitCentre = unit.VolumentricCentre;
                var unrollCentre = Rhino.Geometry.AreaMassProperties.Compute(unit.KerfFaces[1].Unrolled).Centroid;

                indices.Add(unitIndex);

                unitcentres.Add(unitCentre);
                unrollcentres.Add(unrollCentre);
            }
        }
        #endregion

        #region Props
        public Mesh OffsetPosMesh { get; set; }
        public Mesh OffsetNegMesh { get; set; }
        public List<KerfUnit> KerfUnits { get => _kerfUnits; set => _kerfUnits = value; }
        public Geometry.Base.EmuMesh EmuMiddleMesh { get => _emuMiddleMesh; set => _emuMiddleMesh = value; }
        /// <summary>
        /// Reads through to the looper, which exists only after Initialize has run FindLoops.
        /// </summary>
        public List<int> VertexIndexInLoop => _meshLooper.VertexIndexInLoop;
        #endregion
    }
}
