/*
 * Holds a polygon mesh as three lists of vertices, edges and faces, and offers ways to build it:
 * sphere generation, adding by index, by vertex or by snapped 3D point. It also derives measures
 * from the mesh and tidies it. Vertices are looked up by their Index field, and points snap to
 * existing vertices within m_tolerance, while edge lookup and panelisation compare ends with the
 * smaller m_convergence. Edges added through AddEdge and AddEdgeByVertices are registered in their
 * end vertices' ring lists. CreatePanelsFromBars walks those rings to build triangles and quads,
 * and the face neighbour links it sets feed UnifyNormals. Cached values such as area, average
 * length and bounding box change only when a method recomputes them.
 */
using System;
using System.Collections.Generic;

using Emu.Geometry.Structs;

namespace Emu.Geometry.Base
{
    /// <summary>
    /// El. mesh is made out of nodes, bars and panels. Mesh has a rope structure 
    /// </summary>
    public class EmuMesh : Geometry
    {
        /// <summary>
        /// Sum of face areas, written by CalculateNormalsAndArea, CalculateEmuFacesAndVerticesArea
        /// or the Area setter; ClearAll resets it to 0.
        /// </summary>
        private double m_area;
        private bool m_areasCalculated;
        /// <summary>
        /// Mean edge length cached by CalculateAvarageBarLength; CalculateTolerance derives both
        /// matching distances from it.
        /// </summary>
        private double m_avarageLength;
        /// <summary>
        /// Replaced by CalcBoundingBox; Initialise sets it to EmuBoundingBox.Unset.
        /// </summary>
        private EmuBoundingBox m_boundingBox;
        private List<EmuEdge> EmuEdges;
        private List<EmuFace> EmuFaces;
        private bool m_normalsCalculated;
        /// <summary>
        /// Snapping distance for matching vertices and edges by position; Initialise sets it to
        /// 0.00001.
        /// </summary>
        private double m_tolerance;
        /// <summary>
        /// Finer matching distance passed to GeometryUtilities.MyEquals in edge lookup and
        /// panelisation. Initialise does not assign it, so it stays 0 until the Tolerance setter,
        /// CalculateTolerance or CopySettings sets it.
        /// </summary>
        private double m_convergence;
        private List<EmuVertex> EmuVertices;
        private List<EmuFace> EmuEmuFaces;

        #region Construction
        /// <summary>
        /// Creates a new instance of EmuMesh
        /// </summary>
        public EmuMesh()
        {
            EmuEmuFaces = new List<EmuFace>();
            // Initialise creates the vertex, edge and face lists that every other member reads;
            // without it the first Add call would throw NullReferenceException.
            Initialise();

        }
        /// <summary>
        /// Builds a sphere of radius r about the world origin: M-1 rings of N vertices between the
        /// poles, quads between neighbouring rings, and a triangle fan from each pole to its
        /// nearest ring. For M = 4, N = 6 it makes 18 ring vertices (indices 0 to 17), 12 quads,
        /// the north pole at 18 and the south pole at 19, plus 6 triangles at each pole, 30 faces
        /// in all.
        /// </summary>
        public static EmuMesh CreateSphere(double r, int M, int N)
        {
            EmuMesh emuMesh = new EmuMesh();

            EmuPlane context = EmuPlane.WorldXY;

            List<EmuPoint> sphere = new List<EmuPoint>();

            EmuPoint[,] verticesArray = new EmuPoint[M + 1, N];
            int vIndex = 0;
            // Ring i lies at polar angle pi*i/M, so starting at 1 and stopping before M leaves out
            // the poles, which are added separately below. Indices run ring by ring, so the ring
            // from i = k+1 holds indices k*N to k*N+N-1.
            for (int i = 1; i < M; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    if (!((i == 0 && j > 0) || (i == M && j > 0)))
                    {
                        double x = r * Math.Sin(Math.PI * i / M) * Math.Cos(2 * Math.PI * j / N);  //phi is (0-180) 
                        double y = r * Math.Sin(Math.PI * i / M) * Math.Sin(2 * Math.PI * j / N); //Theta is (0- 360)
                        double z = r * Math.Cos(Math.PI * i / M);
                        EmuPoint pt = new EmuPoint(x, y, z);
                        emuMesh.AddVertex(new EmuVertex(pt, vIndex++));
                        verticesArray[i, j] = pt;
                        sphere.Add(pt);
                    }
                }
            }

            // numPoints is the ring count and numCups the vertices per ring; vIndex is reused as
            // the running face index, starting again at 0.
            int numPoints = M - 1;
            int numCups = N;
            vIndex = 0;
            for (int i = 0; i < numPoints - 1; i++)
            {
                int basePoint = i * numCups;
                int nextBasePoint = (i + 1) * numCups;
                for (int j = 0; j < numCups; j++)
                {
                    int BL = j;
                    int BR = (j + 1);

                    // Wraps the last column back to column 0 so each ring closes: with N = 6, j =
                    // 5 joins column 5 to column 0.
                    if (j == numCups - 1)
                        BR = 0;

                    int TL = basePoint + BL;
                    int TR = basePoint + BR;
                    int BBL = nextBasePoint + BL;
                    int BBR = nextBasePoint + BR;

                    // Each quad joins columns j and j+1 of one ring (TL, TR) to the same columns
                    // of the next ring (BBL, BBR), listed BBL, BBR, TR, TL.
                    emuMesh.AddFaceByIndices(BBL, BBR, TR, TL, vIndex++);
                }
            }

            // The poles come after all ring vertices, so their Index values, taken from
            // VertexCount, are (M-1)*N and (M-1)*N+1, and GetVertex finds them by those numbers.
            EmuPoint north = context.Origin + r * context.ZAxis;
            EmuPoint south = context.Origin - r * context.ZAxis;

            emuMesh.AddVertex(new EmuVertex(north, emuMesh.VertexCount));
            int iNorth = emuMesh.VertexCount - 1;
            emuMesh.AddVertex(new EmuVertex(south, emuMesh.VertexCount));
            int iSouth = emuMesh.VertexCount - 1;

            // Face Sphere
            for (int i = 0; i < N; i++)
            {
                int one = i + 1;

                if (i == N - 1)
                    one = 0;

                // The first ring lies nearest +Z, so the north pole fans onto indices 0 to N-1;
                // face indices continue from the current face count.
                emuMesh.AddFaceByIndices(iNorth, i, one, emuMesh.FaceCount);
            }

            // Tail Sphere
            for (int i = 0; i < N; i++)
            {
                // The last ring starts at (M-2)*N: for M = 4, N = 6 that is 12, so the south fan
                // uses vertices 12 to 17 with a wrap from 17 back to 12. Corners are listed in the
                // opposite order from the north fan.
                int tailPoint = (M - 2) * numCups + i;
                int other = tailPoint + 1;

                if (i == N - 1)
                    other = (M - 2) * numCups;

                emuMesh.AddFaceByIndices(iSouth, other, tailPoint, emuMesh.FaceCount);
            }
            return emuMesh;
        }
        public static EmuMesh CreateCuboid(double b, int h, int d)
        {

            EmuMesh output = new EmuMesh();


            return null;
        }

        /// <summary>
        /// Creates a copy of the given EmuMesh that shares its vertex, edge and face lists
        /// </summary>
        public EmuMesh(EmuMesh oldMesh)
        {
            // The lists are shared, not copied, so adding to or clearing either mesh changes both,
            // until RemoveDuplicates or Initialise gives one of them new lists.
            EmuEmuFaces = new List<EmuFace>();
            EmuVertices = oldMesh.EmuVertices;
            EmuEdges = oldMesh.EmuEdges;
            EmuFaces = oldMesh.EmuFaces;
            m_avarageLength = oldMesh.m_avarageLength;
            m_tolerance = oldMesh.m_tolerance;
            m_convergence = oldMesh.m_convergence;
            m_area = oldMesh.m_area;
            m_areasCalculated = oldMesh.m_areasCalculated;
            m_normalsCalculated = oldMesh.m_normalsCalculated;
            m_boundingBox = oldMesh.m_boundingBox;
        }

        /// <summary>
        /// The total area of a Mesh is found by summing the area of the panels
        /// </summary>
        public double Area
        {
            get { return m_area; }
            set { m_area = value; }
        }

        public bool AreasCalculated
        {
            get { return m_areasCalculated; }
            set { m_areasCalculated = value; }
        }


        /// <summary>
        /// The avarage length of a Mesh is found by dividing the sum of bar lenghts by the number of bars
        /// </summary>
        public double AvarageLength
        {
            get { return m_avarageLength; }
        }

        /// <summary>
        /// Returns/sets whether normals have been calculated
        /// </summary>
        public bool NormalsCalculated
        {
            get { return m_normalsCalculated; }
            set { m_normalsCalculated = value; }
        }

        /// <summary>
        /// Setting the tolerance also sets m_convergence to one hundredth of it: 0.5 gives a
        /// convergence of 0.005.
        /// </summary>
        public double Tolerance
        {
            get { return m_tolerance; }
            set { m_tolerance = value; m_convergence = m_tolerance / 100; }
        }


        /// <summary>
        /// Adds an EmuEdge to the emuMesh
        /// </summary>
        public virtual EmuEdge AddEdgeByIndices(int iS, int iE)
        {
            // One above the largest edge Index, so 0 on an empty mesh and clear of existing
            // indices: edges 0, 3 and 7 give 8.
            int index = FindMaxEdgeIndex() + 1;
            return AddEdgeByIndices(iS, iE, index);
        }
        /// <summary>
        /// Adds an EmuEdge to the emuMesh
        /// </summary>
        public virtual EmuEdge AddEdgeByIndices(int iS, int iE, int index)
        {
            // Lookup is by the Index field, not list position; if either index is missing,
            // GetVertex returns null and the call returns null without adding an edge.
            EmuVertex vS = GetVertex(iS);
            EmuVertex vE = GetVertex(iE);
            return AddEdgeByVertices(vS, vE, index);
        }

        /// <summary>
        /// Snaps each end onto an existing vertex within m_tolerance, appending any end with no
        /// match. Unlike AddEdgeByVertices, it does not check whether the same edge already exists.
        /// </summary>
        public void AddEdge(EmuEdge edge)
        {


            EmuVertex vS = edge.Start;
            EmuVertex vE = edge.End;

            EmuVertex vertexOut = null;

            if (IsVertexInMesh(vS, out vertexOut))
                vS = vertexOut;
            else
            {
                // A new vertex without an index takes the current list count, which equals its
                // list position only while indices match positions.
                if (!vS.IndexIsSet)
                    vS.Index = EmuVertices.Count;
                EmuVertices.Add(vS);
            }

            if (IsVertexInMesh(vE, out vertexOut))
                vE = vertexOut;
            else
            {
                if (!vE.IndexIsSet)
                    vE.Index = EmuVertices.Count;
                EmuVertices.Add(vE);
            }

            // The edge is pointed at the snapped vertices so that it and the ring entries below
            // refer to the same objects.
            edge.SetEnds(vS, vE);
            vS.SetRingEdge(edge);
            vE.SetRingEdge(edge);
            EmuEdges.Add(edge);
        }
        /// <summary>
        /// Linear scan that returns the first vertex closer than m_tolerance; when several are
        /// close, list order decides which one wins.
        /// </summary>
        public bool IsVertexInMesh(EmuVertex checkV, out EmuVertex foundV)
        {
            foreach (EmuVertex vertex in EmuVertices)
            {
                if (checkV.DistanceTo(vertex) < m_tolerance)
                {
                    foundV = vertex;
                    return true;
                }
            }
            foundV = null;
            return false;
        }

        public EmuEdge AddEdgeByVertices(EmuVertex v0, EmuVertex v1)
        {
            int index = FindMaxEdgeIndex() + 1;
            return AddEdgeByVertices(v0, v1, index);
        }

        /// <summary>
        /// If an edge already joins these positions within m_tolerance, in either direction, that
        /// edge is returned and the given index is ignored; a null end returns null. A new edge is
        /// added to the list and to both ring lists, so ring-based code such as
        /// CreatePanelsFromBars sees it.
        /// </summary>
        public virtual EmuEdge AddEdgeByVertices(EmuVertex v0, EmuVertex v1, int index)

        {
            if (v0 != null && v1 != null)
            {
                EmuEdge emuEdge;
                if (!IsEdgeInMesh(v0, v1, out emuEdge))
                {
                    EmuEdge edge = new EmuEdge(v0, v1, index);
                    EmuEdges.Add(edge);
                    v0.SetRingEdge(edge);
                    v1.SetRingEdge(edge);
                    return edge;
                }
                return emuEdge;
            }
            return null;
        }

        /// <summary>
        /// Matches vertex indices in either order, so (2, 5) finds an edge stored from 5 to 2;
        /// foundEdge is null when nothing matches.
        /// </summary>
        public bool IsEdgeInMesh(int v0, int v1, out EmuEdge foundEdge)
        {
            foundEdge = null;
            foreach (EmuEdge edge in EmuEdges)
            {
                int i0 = edge.Start.Index;
                int i1 = edge.End.Index;
                if ((i0 == v0 && i1 == v1) || (i0 == v1 && i1 == v0))
                {
                    foundEdge = edge;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both ends must lie within m_tolerance of the two vertices, checked in both directions.
        /// </summary>
        public bool IsEdgeInMesh(EmuVertex v0, EmuVertex v1, out EmuEdge foundEdge)
        {
            foreach (EmuEdge edge in EmuEdges)
            {
                if ((edge.Start.DistanceTo(v0) < m_tolerance) && (edge.End.DistanceTo(v1) < m_tolerance))
                {
                    foundEdge = edge;
                    return true;


                }
                else if ((edge.Start.DistanceTo(v1) < m_tolerance) && (edge.End.DistanceTo(v0) < m_tolerance))
                {
                    foundEdge = edge;
                    return true;
                }
            }
            foundEdge = null;
            return false;
        }

        /// <summary>
        /// Adds the edge without searching for an existing one; GetEdgeByVertices calls it only
        /// after its own search finds no match.
        /// </summary>
        public virtual EmuEdge AddEdgeByVertices(EmuVertex v0, EmuVertex v1, int index, string layerName)
        {
            EmuEdge edge = new EmuEdge(v0, v1, index);
            EmuEdges.Add(edge);
            v0.SetRingEdge(edge);
            v1.SetRingEdge(edge);
            return edge;
        }

        /// <summary>
        /// Adds EmuEdges to the EmuMesh with dirty const. Use with caution!
        /// </summary>
        public virtual void AddEdges(List<EmuEdge> emuEdges)
        {
            // Appends the edges as they are: ends are not snapped, indices are not checked, and no
            // vertex ring is updated.
            EmuEdges.InsertRange(EmuEdges.Count, emuEdges);
        }

        /// <summary>
        /// Adds an El. panel to the EmuMesh
        /// </summary>
        public virtual void AddFace(EmuFace face)
        {
            EmuFaces.Add(face);
        }

        /// <summary>
        /// Creates a face from an index and a type only, with no corners;
        /// AddFaceByNodesAndBarsIndex fills in corners and edges afterwards.
        /// </summary>
        public virtual EmuFace AddFaceByIndex(int index, int type)
        {
            EmuFace emuFace = new EmuFace(index, type);
            EmuFaces.Add(emuFace);
            return emuFace;
        }

        public virtual EmuFace AddFaceByIndices(int i0, int i1, int i2, int index)
        {
            // GetVertex matches by Index, so a missing index puts null into the corner list.
            List<EmuVertex> vertices = new List<EmuVertex> { GetVertex(i0), GetVertex(i1), GetVertex(i2) };
            return AddFaceByVertices(vertices, index);
        }

        public virtual EmuFace AddFaceByIndices(int i0, int i1, int i2, int i3, int index)
        {
            List<EmuVertex> vertices = new List<EmuVertex> { GetVertex(i0), GetVertex(i1), GetVertex(i2), GetVertex(i3) };
            return AddFaceByVertices(vertices, index);
        }

        /// <summary>
        /// Records the new face as a neighbour on each of its bars; CleanUpMeshAfterPanelization
        /// and FindAdjacentEmuFaces later use those records to link faces to each other.
        /// </summary>
        public virtual EmuFace AddFaceByNodesAndBarsIndex(List<EmuVertex> nodeList, List<EmuEdge> barList, int faceID, string layerName)
        {
            EmuFace EmuFace = AddFaceByIndex(faceID, 0);
            EmuFace.SetCorners(nodeList);
            EmuFace.SetEdges(barList);
            foreach (EmuEdge bar in barList)
            {
                bar.SetNeighbour(EmuFace);
            }
            EmuFace.InitialiseCalc();
            EmuFace.IsSet = true;
            return EmuFace;
        }

        /// <summary>
        /// Adds the face to the face list only; no edges are created or linked here, so the face
        /// has no bar neighbours.
        /// </summary>
        public virtual EmuFace AddFaceByVertices(List<EmuVertex> vertices, int index)
        {
            EmuFace EmuFace = new EmuFace(vertices, index);
            EmuFaces.Add(EmuFace);
            return EmuFace;
        }

        /// <summary>
        /// Add faces from El.Mesh
        /// </summary>
        public virtual void AddFaces(List<EmuFace> faces)
        {
            EmuFaces.InsertRange(EmuFaces.Count, faces);
        }

        public virtual EmuVertex AddVertexBy3dPt(EmuPoint pt)
        {
            // The new index is one above the largest vertex Index, or 0 for an empty mesh; the
            // point is not checked against existing vertices.
            EmuVertex emuVertex = new EmuVertex(pt, FindMaxVertexIndex() + 1);
            EmuVertices.Add(emuVertex);
            return emuVertex;
        }
        public virtual EmuVertex AddVertexBy3dPt(EmuPoint pt, int index)
        {
            EmuVertex emuVertex = new EmuVertex(pt, index);
            EmuVertices.Add(emuVertex);
            return emuVertex;
        }

        /// <summary>
        /// Appends without snapping or index checks, which lets CreateSphere keep the indices it
        /// computed.
        /// </summary>
        public virtual void AddVertex(EmuVertex vertex)
        {
            EmuVertices.Add(vertex);
        }



        /// <summary>
        /// Add El.Nodes from El.Mesh
        /// </summary>
        public virtual void AddVertices(List<EmuVertex> vertices)
        {
            EmuVertices.InsertRange(EmuVertices.Count, vertices);
        }

        public virtual EmuVertex AddVertexByXYZIndex(double ix, double iy, double iz, int iindex)
        {
            // An existing vertex with this index is returned unchanged, even if its coordinates
            // differ from ix, iy and iz.
            EmuVertex v = GetVertex(iindex);
            if (v == null)
            {
                v = new EmuVertex(ix, iy, iz, iindex);
                EmuVertices.Add(v);
            }
            return v;
        }

        #endregion

        #region Query
        /// <summary>
        /// Collects every vertex point and replaces m_boundingBox with a new box around them.
        /// </summary>
        public void CalcBoundingBox()
        {
            var points = new List<EmuPoint>();
            foreach (EmuVertex el in EmuVertices)
            {
                EmuPoint pt = el.Point;
                points.Add(pt);
            }
            m_boundingBox = new EmuBoundingBox(points);
        }



        /// <summary>
        /// Recomputes each edge length before summing, then caches the mean: lengths 2, 3 and 7
        /// give 4. With no edges the division is 0/0 and the result is NaN.
        /// </summary>
        public double CalculateAvarageBarLength()
        {
            double val = 0;
            for (int i = 0; i < EmuEdges.Count; i++)
            {
                EmuEdge edge = EmuEdges[i];
                edge.CalcLength();
                val += edge.Length;
            }
            m_avarageLength = val / EmuEdges.Count;
            return m_avarageLength;
        }

        /// <summary>
        /// Calculates the kickAngle of each bar in the Mesh
        /// </summary>
        public void CalculateEdgeKickAngles()
        {
            foreach (EmuEdge bar in EmuEdges)
            {
                bar.CalculateKickAngle();
            }
        }


        /// <summary>
        /// Calculates the lengths of each bar in the Mesh
        /// </summary>
        public void CalculateEdgeLengths()
        {
            foreach (EmuEdge bar in EmuEdges)
            {
                bar.CalcLength();
            }
        }

        /// <summary>
        /// This function calculates the normals of panels and nodes of a quad Mesh
        /// </summary>
        public void CalculateFacesAndVerticesNormals()
        {
            foreach (EmuFace EmuFace in EmuFaces)
            {
                EmuFace.CalcNormal();
            }
            foreach (EmuVertex node in EmuVertices)
            {
                node.CalculateNormal();
            }
        }

        /// <summary>
        /// Longest diagonal over all faces. For faces with Type above 3, the corner distances 0 to
        /// 2 and 1 to 3 are compared; triangles have no diagonal, so their longest edge is used
        /// instead. Faces with Type below 3 add nothing, and an empty mesh returns 0.
        /// </summary>
        public double CalculateMaxDiagonalLength()
        {
            double returnValue = 0.0;
            for (int i = 0; i < EmuFaces.Count; i++)
            {
                if (EmuFaces[i].Type > 3) // can be quad or n-gon          
                {

                    returnValue = Math.Max(EmuFaces[i].GetCorners()[0].Point.DistanceTo(EmuFaces[i].GetCorners()[2].Point), returnValue);
                    returnValue = Math.Max(EmuFaces[i].GetCorners()[1].Point.DistanceTo(EmuFaces[i].GetCorners()[3].Point), returnValue);
                }
                else
                {
                    if (EmuFaces[i].Type == 3)
                    {
                        foreach (EmuEdge edge in EmuFaces[i].GetEdges())
                        {
                            // Lengths are refreshed first so stale cached values are not compared.
                            edge.CalcLength();
                            returnValue = Math.Max(edge.Length, returnValue);
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This function calculates the normals and areas of panels and nodes of a quad Mesh
        /// </summary>
        public double CalculateNormalsAndArea()
        {
            // Vertex areas and normals are zeroed first because the face loop only adds to them; a
            // second run without the reset would double every value.
            double area = 0;
            foreach (EmuVertex node in EmuVertices)
            {
                node.Area = 0;
                node.Normal.Zero();
            }
            foreach (EmuFace EmuFace in EmuFaces)
            {
                EmuFace.CalculateNormalAndArea();
                area += EmuFace.Area;
                // Each corner receives the whole face area and an equal share of the face normal:
                // for a quad with normal (0, 0, 4), every corner gains (0, 0, 1). The summed
                // vertex normals are not rescaled here.
                for (int i = 0; i < EmuFace.Type; i++)
                {
                    EmuFace.GetCorners()[i].AddArea(EmuFace.Area);
                    EmuFace.GetCorners()[i].Normal += (EmuFace.Normal / EmuFace.Type);
                }
            }
            // The total is cached for the Area property.
            m_area = area;
            return area;
        }
        /// <summary> 
        /// This function calculates the area of panels and resets the area of nodes of a quad Mesh
        /// </summary>
        public double CalculateEmuFacesAndVerticesArea()
        {
            // Vertex areas are set to 0 and, unlike in CalculateNormalsAndArea, are not refilled
            // here.
            double area = 0;
            foreach (EmuVertex node in EmuVertices)
            {
                node.Area = 0;
            }
            foreach (EmuFace EmuFace in EmuFaces)
            {
                EmuFace.CalcCentriodAndArea();
                area += EmuFace.Area;
            }
            m_area = area;
            return area;
        }

        /// <summary>
        /// Uses a default fraction of 0.02 of the mean edge length.
        /// </summary>
        public double CalculateTolerance()
        {
            return CalculateTolerance(0.02);
        }
        /// <summary>
        /// Sets both matching distances from the current mean edge length, recomputing every edge
        /// length first.
        /// </summary>
        public double CalculateTolerance(double percentageOfAvarageLength)
        {
            // The argument acts as a fraction: with a mean length of 5 and 0.02, m_tolerance
            // becomes 0.1 and m_convergence 0.001, the same hundredth ratio the Tolerance setter
            // uses.
            double percentageOfAvarageLengthConvergence = percentageOfAvarageLength / 100;
            CalculateAvarageBarLength();
            m_tolerance = m_avarageLength * percentageOfAvarageLength;
            m_convergence = m_avarageLength * percentageOfAvarageLengthConvergence;
            return m_tolerance;
        }

        /// <summary>
        /// Returns the shortest non-zero edge length, skipping zero-length edges; 1e10 comes back
        /// when there are no edges or all have length 0.
        /// </summary>
        public double CalculatShortestBar()
        {
            double returnValue = 1e10;
            foreach (EmuEdge bar in EmuEdges)
            {
                bar.CalcLength();
                if (bar.Length != 0)
                {
                    returnValue = Math.Min(bar.Length, returnValue);
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Removes all panels, bars and nodes in the emuMesh
        /// </summary>
        public void ClearAll()
        {
            // Only the lists and the cached area are reset; tolerance, convergence, average length
            // and bounding box keep their values. For a mesh made by the copy constructor, the
            // shared lists are emptied for both meshes.
            ClearVertices();
            ClearEdges();
            ClearFaces();
            m_area = 0;
        }
        /// <summary>
        /// Removes all bars in the emuMesh.
        /// </summary>
        public void ClearEdges()
        {
            EmuEdges.Clear();
        }

        /// <summary>
        /// Removes all panels in the emuMesh. 
        /// </summary>
        public void ClearFaces()
        {
            EmuFaces.Clear();
        }

        /// <summary>
        /// Removes all nodes in the Mesh.
        /// </summary>
        public void ClearVertices()
        {
            EmuVertices.Clear();
        }

        /// <summary>
        /// Copies the matching distances, cached area and average length, but not the calculated
        /// flags, the bounding box or any geometry.
        /// </summary>
        public void CopySettings(EmuMesh prevEmuMesh)
        {
            m_tolerance = prevEmuMesh.m_tolerance;
            m_convergence = prevEmuMesh.m_convergence;
            m_area = prevEmuMesh.m_area;
            m_avarageLength = prevEmuMesh.m_avarageLength;
        }



        /// <summary>
        /// This function will create an EmuEdge from two given 3D points and 
        /// the layer name. If either of the nodes already exists in the emuMesh
        /// it will simply take the existing node. This is best illustrated using Rhinoceros, 
        /// where 2D EmuCurves seems to snap if close enough. If you then export as an axf/hsf
        /// EmuFile, reimport it, the rounding errors will cause the 2 end points not to be equal
        /// even though it still looks the same. This function will "snap" the bars and classify
        /// them in one operation.
        /// </summary>
        public EmuEdge CreateEdgeFrom3dPts(EmuPoint ptStart, EmuPoint ptEnd, string layerName)
        {
            // Each end snaps to a vertex within m_tolerance on each axis, or a new vertex is
            // appended. If both ends land on the same vertex, null is returned and no edge is
            // made, though a vertex may already have been added.
            EmuVertex newStart = GetVertexBy3dPt(ptStart);
            EmuVertex newEnd = GetVertexBy3dPt(ptEnd);

            if (newStart.Index != newEnd.Index)
                return GetEdgeByVertices(newStart, newEnd, layerName);
            return null;

        }
        /// <summary>
        /// Same snapping as CreateEdgeFrom3dPts, but the edge takes the given index unless
        /// AddEdgeByVertices finds one already joining the two vertices.
        /// </summary>
        public void CreateEdgeFrom3dPtsAndIndex(EmuPoint ptStart, EmuPoint ptEnd, int index)
        {
            EmuVertex newStart = GetVertexBy3dPt(ptStart);
            EmuVertex newEnd = GetVertexBy3dPt(ptEnd);

            if (newStart.Index != newEnd.Index)
                AddEdgeByVertices(newStart, newEnd, index);
        }


        public virtual EmuVertex CreateNextTrimNode(EmuPoint pt)
        {
            // Uses the list count as both index and position, so the returned vertex is the one
            // just appended.
            int index = EmuVertices.Count;
            EmuVertices.Add(new EmuVertex(pt, index));
            return EmuVertices[index];
        }
        /// <summary>
        /// At each vertex, walks every pair of consecutive ring edges. If the opening between them
        /// is under 180 degrees and their far ends are joined by an edge, a triangle is made;
        /// otherwise, if the far ends share another neighbour, a quad is made. It assumes each
        /// vertex's RingEdges and EdgeAngles are already ordered together around it. Returns false
        /// only when there are no vertices.
        /// </summary>
        public bool CreatePanelsFromBars()
        {
            if (EmuVertices.Count < 1)
                return false;

            EmuFace emuFace = null;
            // fL, sL and fN are reused as ref outputs; a failed search leaves earlier values in
            // them, so they are read only after a successful call.
            EmuEdge fL = new EmuEdge();
            EmuEdge sL = new EmuEdge();
            EmuVertex fN = new EmuVertex();
            // faceId advances only when a face is created, so new faces are numbered 0, 1, 2 in
            // creation order.
            int faceId = 0;
            foreach (EmuVertex v0 in EmuVertices)
            {

                List<EmuEdge> ringBars = v0.RingEdges;
                for (int iBar = 0; iBar < ringBars.Count; iBar++)
                {
                    // A vertex with fewer than two edges has no pair to span, so its ring is
                    // skipped.
                    if (v0.RingEdges.Count < 2)
                        break;
                    double angleBetween;
                    // The opening after edge iBar: the first uses EdgeAngles[0], the last wraps as
                    // 360 minus EdgeAngles[iBar-1], and the others take the difference of
                    // neighbours. With four edges and EdgeAngles 90, 180 and 270, all four
                    // openings are 90.
                    if (iBar == 0)
                        angleBetween = v0.EdgeAngles[0];
                    else if (iBar == ringBars.Count - 1)
                        angleBetween = 360 - v0.EdgeAngles[iBar - 1];
                    else
                        angleBetween = Math.Abs(v0.EdgeAngles[iBar] - v0.EdgeAngles[iBar - 1]);


                    EmuEdge Link_R, Link_L;
                    // The last edge pairs with the first so the ring closes.
                    if (iBar == ringBars.Count - 1)
                    {
                        Link_R = ringBars[iBar];
                        Link_L = ringBars[0];


                    }
                    else
                    {
                        Link_R = ringBars[iBar];
                        Link_L = ringBars[iBar + 1];

                    }
                    EmuVertex n1 = GeometryUtilities.GetOtherEnd(Link_R, v0);
                    EmuVertex n2 = GeometryUtilities.GetOtherEnd(Link_L, v0);
                    bool isValid = false;


                    List<EmuEdge> cornerEdges = new List<EmuEdge>(4);
                    List<EmuVertex> cornerVertices = new List<EmuVertex>(4);

                    // Only openings under 180 degrees are filled, and a triangle is tried before a
                    // quad.
                    if (angleBetween < 180 && FindThirdLink(EmuEdges, n1, n2, ref fL))
                    {
                        cornerVertices.Add(v0);
                        cornerVertices.Add(n1);
                        cornerVertices.Add(n2);
                        cornerVertices.TrimExcess();
                        // The same triangle is reached from each of its three corners, so this
                        // check keeps it from being added three times.
                        if (!GeometryUtilities.MyContainsTriangle(EmuFaces, cornerVertices))
                        {
                            cornerEdges.Add(Link_R);
                            cornerEdges.Add(fL);
                            cornerEdges.Add(Link_L);
                            cornerEdges.TrimExcess();

                            emuFace = AddFaceByNodesAndBarsIndex(cornerVertices, cornerEdges, faceId, Globals.EmuLayerPanels);
                            isValid = true;
                        }


                    }
                    else if (angleBetween < 180 && FindTwoLinks(EmuEdges, v0, n1, n2, ref fL, ref sL, ref fN))
                    {
                        cornerVertices.Add(v0);
                        cornerVertices.Add(n1);
                        // fN is the corner opposite v0, so the corners run v0, n1, fN, n2 around
                        // the quad.
                        cornerVertices.Add(fN); // shared node
                        cornerVertices.Add(n2);
                        if (!GeometryUtilities.MyContainsQuad(this, cornerVertices))
                        {
                            cornerEdges.Add(Link_R);
                            cornerEdges.Add(fL);
                            cornerEdges.Add(sL);
                            cornerEdges.Add(Link_L);

                            emuFace = AddFaceByNodesAndBarsIndex(cornerVertices, cornerEdges, faceId, Globals.EmuLayerPanels);
                            isValid = true;
                        }
                    }

                    if (isValid)
                    {
                        // Only a created face gets its normal and uses up a face id.
                        emuFace.CalcNormal();
                        faceId++;
                    }



                }

            }
            // After all faces exist, faces that share a bar are linked as neighbours.
            CleanUpMeshAfterPanelization();
            return true;
        }

        /// <summary>
        /// Links, in both directions, the two faces on every bar that has exactly two; bars with
        /// one face or more than two are skipped. It always returns true.
        /// </summary>
        public bool FindAdjacentEmuFaces()
        {
            foreach (EmuEdge bar in EmuEdges)
            {
                if (bar.GetNeigborFaces().Count == 2)
                {
                    bar.GetNeigborFaces()[0].SetNeighbour(bar.GetNeigborFaces()[1]);
                    bar.GetNeigborFaces()[1].SetNeighbour(bar.GetNeigborFaces()[0]);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns -1 when there are no edges, so adding one to the result gives index 0; the face
        /// and vertex versions below work the same way.
        /// </summary>
        public int FindMaxEdgeIndex()
        {
            int maxIndex = -1;
            foreach (EmuEdge edge in EmuEdges)
            {
                if (edge.Index > maxIndex)
                    maxIndex = edge.Index;
            }
            return maxIndex;
        }
        public int FindMaxFaceIndex()
        {
            int maxIndex = -1;
            foreach (EmuFace face in EmuFaces)
            {
                if (face.Index > maxIndex)
                    maxIndex = face.Index;
            }
            return maxIndex;
        }
        protected int FindMaxVertexIndex()
        {
            int maxIndex = -1;
            foreach (EmuVertex vertex in EmuVertices)
            {
                if (vertex.Index > maxIndex)
                    maxIndex = vertex.Index;
            }
            return maxIndex;
        }

        //ref to index
        public bool FindEmuFaceNotFlipped(ref int index)
        {
            // Returns, through index, the list position of the first face not yet marked
            // IsFlipped; UnifyNormals uses that flag as a visited mark.
            foreach (EmuFace EmuFace in EmuFaces)
            {
                if (!EmuFace.IsFlipped)
                {
                    index = EmuFaces.IndexOf(EmuFace);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the ring edges of both ends for an edge joining end1 and end2, comparing ends
        /// within m_convergence in either direction. The first match is returned; thirdLink is left
        /// unchanged when there is none.
        /// </summary>
        public bool FindThirdLink(List<EmuEdge> bars, EmuVertex end1, EmuVertex end2,
            ref EmuEdge thirdLink)
        {
            List<EmuEdge> allLinks = new List<EmuEdge>();
            allLinks.AddRange(end1.RingEdges);
            allLinks.AddRange(end2.RingEdges);
            foreach (EmuEdge edge in allLinks)
            {
                bool q0s = GeometryUtilities.MyEquals(edge.Start, end1, m_convergence);
                bool q1s = GeometryUtilities.MyEquals(edge.End, end2, m_convergence);
                bool q0r = GeometryUtilities.MyEquals(edge.Start, end2, m_convergence);
                bool q1r = GeometryUtilities.MyEquals(edge.End, end1, m_convergence);
                if ((q0s && q1s) || (q0r && q1r))
                {
                    thirdLink = edge;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a vertex, other than node, that is joined to both end1 and end2, and returns
        /// the first pairing of an end1 edge with an end2 edge that meets there. For a quad v0, n1,
        /// fN, n2 it finds fN through edges n1 to fN and n2 to fN. The outputs stay unchanged when
        /// nothing is found.
        /// </summary>
        public bool FindTwoLinks(List<EmuEdge> bars, EmuVertex node, EmuVertex end1, EmuVertex end2,
            ref EmuEdge thirdLink, ref EmuEdge fourthLink, ref EmuVertex sharedNode)
        {
            List<EmuEdge> allLinks = new List<EmuEdge>();
            List<EmuEdge> end1Links = new List<EmuEdge>();

            end1Links = end1.RingEdges;
            foreach (EmuEdge thirdLinkInner in end1Links)
            {
                EmuVertex check1 = GeometryUtilities.GetOtherEnd(thirdLinkInner, end1);
                foreach (EmuEdge fourthLinkInner in end2.RingEdges)
                {
                    EmuVertex check2 = GeometryUtilities.GetOtherEnd(fourthLinkInner, end2);
                    if (GeometryUtilities.MyEquals(check1, check2, m_convergence))
                    {
                        if (!GeometryUtilities.MyEquals(check1, node, m_convergence))
                        {
                            thirdLink = thirdLinkInner;
                            fourthLink = fourthLinkInner;
                            sharedNode = check1;
                            return true;
                        }
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first edge with this stored Index, or null when none matches.
        /// </summary>
        public EmuEdge GetEdge(int id)
        {
            return EmuEdges.Find(emuEdge => emuEdge.Index == id);
        }

        /// <summary>
        /// Returns the edge whose ends match v0 and v1 within m_convergence in either order;
        /// otherwise it adds one indexed above the current maximum.
        /// </summary>
        protected EmuEdge GetEdgeByVertices(EmuVertex v0, EmuVertex v1, string layerName)
        {
            foreach (EmuEdge bar in EmuEdges)
            {
                EmuVertex o0 = bar.Start;
                EmuVertex o1 = bar.End;
                if ((GeometryUtilities.MyEquals(o0, v0, m_convergence) && GeometryUtilities.MyEquals(o1, v1, m_convergence)) ||
                    (GeometryUtilities.MyEquals(o0, v1, m_convergence) && GeometryUtilities.MyEquals(o1, v0, m_convergence)))
                {
                    return bar;
                }
            }

            return AddEdgeByVertices(v0, v1, FindMaxEdgeIndex() + 1, layerName);
        }

        /// <summary>
        /// Returns the live list, so the caller's changes change the mesh; GetFaces and GetVertices
        /// do the same.
        /// </summary>
        public List<EmuEdge> GetEdges()
        {
            return EmuEdges;
        }

        public List<EmuFace> GetFaces()
        {
            return EmuFaces;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when there are no vertices.
        /// </summary>
        public EmuVertex GetLastVertex()
        {
            int i = EmuVertices.Count;
            return EmuVertices[i - 1];
        }

        public EmuVertex GetVertex(int id)
        {
            return EmuVertices.Find(emuVertex => emuVertex.Index == id);
        }
        public EmuFace GetFace(int id)
        {
            return EmuFaces.Find(emuFace => emuFace.Index == id);
        }

        /// <summary>
        /// Matches per axis, each coordinate within m_tolerance, which is a box test rather than a
        /// distance. With tolerance 0.1, points 0.09 apart on every axis match although they are
        /// about 0.156 apart. With no match, a new vertex is appended with the next free index.
        /// </summary>
        public EmuVertex GetVertexBy3dPt(EmuPoint pt)
        {
            foreach (EmuVertex emuVertex in EmuVertices)
            {
                if (Math.Abs(emuVertex.X - pt.X) < m_tolerance)
                    if (Math.Abs(emuVertex.Y - pt.Y) < m_tolerance)
                        if (Math.Abs(emuVertex.Z - pt.Z) < m_tolerance)
                            return emuVertex;
            }


            return AddVertexBy3dPt(pt);

        }

        /// <summary>
        /// index is the caller's running counter: it is used and incremented only when a new vertex
        /// is added, and left as is when an existing vertex matches.
        /// </summary>
        public EmuVertex GetVertexBy3dPtAndIncrementIndex(EmuPoint pt, ref int index)
        {
            foreach (EmuVertex emuVertex in EmuVertices)
            {
                if (Math.Abs(emuVertex.X - pt.X) < m_tolerance)
                    if (Math.Abs(emuVertex.Y - pt.Y) < m_tolerance)
                        if (Math.Abs(emuVertex.Z - pt.Z) < m_tolerance)
                            return emuVertex;
            }

            EmuVertex v = AddVertexBy3dPt(pt, index);
            index++;
            return v;


        }

        /// <summary>
        /// Same snapping as GetVertexBy3dPt, but a new vertex takes the given index without any
        /// check that it is free.
        /// </summary>
        public EmuVertex GetVertexBy3dPt(EmuPoint pt, int index)
        {
            foreach (EmuVertex emuVertex in EmuVertices)
            {
                if (Math.Abs(emuVertex.X - pt.X) < m_tolerance)
                    if (Math.Abs(emuVertex.Y - pt.Y) < m_tolerance)
                        if (Math.Abs(emuVertex.Z - pt.Z) < m_tolerance)
                            return emuVertex;
            }

            return AddVertexBy3dPt(pt, index);

        }

        public List<EmuVertex> GetVertices()
        {
            return EmuVertices;
        }

        /// <summary>
        /// This counts the face list returned by GetFaces.
        /// </summary>
        public int HowManyPanels()
        {
            return EmuFaces.Count;
        }

        /// <summary>
        /// Replaces the lists with new empty ones and resets the bounding box and tolerance;
        /// m_convergence, area and average length are left alone.
        /// </summary>
        public void Initialise()
        {
            EmuVertices = new List<EmuVertex>();
            EmuEdges = new List<EmuEdge>();
            EmuFaces = new List<EmuFace>();
            m_boundingBox = EmuBoundingBox.Unset;
            m_tolerance = 0.00001;
        }

        /// <summary>
        /// Removes duplicate nodes & elements from current emuMesh.
        /// </summary>
        public void RemoveDuplicates()
        {
            // Vertices are kept in first-seen order; a later vertex within m_tolerance of a kept
            // one is merged into it via MergeEmuVertex and dropped. Edges are then deduplicated by
            // end positions the same way, and SetValence runs on each kept vertex.
            List<EmuVertex> newVertices = new List<EmuVertex>();
            List<EmuEdge> newEdges = new List<EmuEdge>();
            int i = 0;
            for (; i < EmuVertices.Count; i++)
            {
                EmuVertex me = GeometryUtilities.FindVertex(newVertices, EmuVertices[i].Point, m_tolerance);
                if (me != null) me.MergeEmuVertex(EmuVertices[i]);
                else newVertices.Add(EmuVertices[i]);
            }
            i = 0;
            for (; i < EmuEdges.Count; i++)
            {
                EmuEdge mb = GeometryUtilities.FindEdge(newEdges, EmuEdges[i].Start, EmuEdges[i].End, m_tolerance);
                if (mb != null) mb.MergeEmuEdge(EmuEdges[i]);
                else newEdges.Add(EmuEdges[i]);
            }
            i = 0;
            for (; i < newVertices.Count; i++)
            {
                newVertices[i].SetValence();
            }
            // The lists are replaced rather than edited, so a mesh that shared the old lists
            // through the copy constructor keeps them. Faces are not touched.
            EmuVertices = newVertices;
            EmuEdges = newEdges;
        }

        /// <summary>
        /// Each face fixes its own orientation against localZdirection; faces are not compared with
        /// each other here.
        /// </summary>
        public void OrientatePanels(EmuVector localZdirection)
        {


            foreach (EmuFace p in EmuFaces)
            {
                p.FixOrientation(localZdirection);
            }
        }

        /// <summary>
        /// Sets each edge Index to its list position, after which GetEdge(i) returns EmuEdges[i].
        /// </summary>
        public void ReassignEdgeIndeciesToListPosition()
        {
            for (int i = 0; i < EmuEdges.Count; i++)
            {
                EmuEdges[i].Index = i;
            }
        }

        public void ReassignFaceIndeciesToListPosition()
        {
            for (int i = 0; i < EmuFaces.Count; i++)
            {
                EmuFaces[i].Index = i;
            }
        }
        /// <summary>
        /// Renumbers edges, then faces, then vertices, so that Index lookups on all three lists
        /// match list positions.
        /// </summary>
        public void ReassignIndeciesToListPosition()
        {
            ReassignEdgeIndeciesToListPosition();
            ReassignFaceIndeciesToListPosition();
            ReassignVertexIndeciesToListPosition();
        }

        public void ReassignVertexIndeciesToListPosition()
        {
            for (int i = 0; i < EmuVertices.Count; i++)
            {
                EmuVertices[i].Index = i;
            }
        }


        /// <summary>
        /// For each bar with more than one face, links its first face to its second through
        /// SetNeighbourSafe, called only on the first face.
        /// </summary>
        private void CleanUpMeshAfterPanelization()
        {
            foreach (EmuEdge bar in EmuEdges)
            {
                if (bar.GetNeigborFaces().Count > 1)
                    bar.GetNeigborFaces()[0].SetNeighbourSafe(bar.GetNeigborFaces()[1]);
            }
        }

        /// <summary>
        /// This function sets the ring nodes in the emuMesh. Used for speed in other
        /// functions and only required when imported El.Mesh's.
        /// </summary>
        public void SetRingVertices()
        {
            // Builds each vertex's ring of neighbouring vertices from its ring edges, so edges
            // must be added before this runs.
            for (int i = 0; i < GetVertices().Count; i++)
            {
                GetVertices()[i].SetRingVerticesFromEdges();
            }
        }

        /// <summary>
        /// Sorts each vertex's edge ring, then orders vertex and face edges clockwise about their
        /// normals. It always returns true.
        /// </summary>
        public bool SortNodalORings()
        {
            foreach (EmuVertex node in EmuVertices)
            {
                node.SortEmuEdgeRing();
                node.ClockwiseEdgesAroundNormal();
            }
            foreach (EmuFace p in EmuFaces)
            {
                p.ClockwiseEdgesAroundNormal();
            }
            return true;
        }


        /// <summary>
        /// Orders vertices by Index; List.Sort is not stable, so vertices with equal indices may
        /// end up in any order.
        /// </summary>
        public void SortVerticesByIndex()
        {
            EmuVertices.Sort((a, b) => a.Index.CompareTo(b.Index));
        }
        public override string ToString()
        {
            return string.Format("El.Panels: {0}, El.Edges: {1}, El.Vertices: {2}", EmuFaces.Count, EmuEdges.Count, EmuVertices.Count);
        }

        /// <summary>
        /// Depth-first walk over face neighbours. Each unvisited neighbour is reversed when
        /// IsSameDirection finds its normal differs from the current face's, then marked visited
        /// through IsFlipped, counted and visited in turn. Recursion depth can reach the size of
        /// one connected group of faces.
        /// </summary>
        protected void UnifyAdjacentNormals(EmuFace inputEmuFace, ref int counter)
        {

            foreach (EmuFace face in inputEmuFace.GetNeighbours())
            {
                if (!face.IsFlipped)
                {
                    if (!GeometryUtilities.IsSameDirection(inputEmuFace.Normal, face.Normal))
                    {
                        face.ReverseNormal();
                    }
                    face.IsFlipped = true;
                    counter++;
                    UnifyAdjacentNormals(face, ref counter);
                }
            }
        }
        /// <summary>
        /// Each pass seeds from the first unvisited face and keeps its normal, so every connected
        /// group is oriented to its own seed. Seeds are not counted, and the loop ends once no
        /// unvisited face remains. Faces already marked IsFlipped, for example by an earlier call,
        /// count as visited.
        /// </summary>
        public void UnifyNormals()
        {
            if (EmuFaces.Count > 0)
            {
                int counter = 0;
                int index = 0;
                while (counter < EmuFaces.Count && FindEmuFaceNotFlipped(ref index))
                {
                    EmuFaces[index].IsFlipped = true;
                    UnifyAdjacentNormals(EmuFaces[index], ref counter);
                }
            }
        }

        /// <summary>
        /// Copies vertex positions from this mesh into emuMesh, matching by Index. emuMesh must
        /// hold a vertex for every index here, because a missing one makes GetVertex return null
        /// and the assignment throw.
        /// </summary>
        public void UpdateEmuMesh(EmuMesh emuMesh)
        {
            for (int i = 0; i < EmuVertices.Count; i++)
            {
                emuMesh.GetVertex(EmuVertices[i].Index).Point = EmuVertices[i].Point;
            }
        }

        /// <summary>
        /// Count El.Nodes in Mesh
        /// </summary>
        public int VertexCount
        {
            get { return EmuVertices.Count; }
        }

        /// <summary>
        /// Counts El.Panels in Mesh
        /// </summary>
        public int FaceCount
        {
            get { return EmuFaces.Count; }
        }

        /// <summary>
        /// Count El.Edges in Mesh
        /// </summary>
        public int EdgeCount
        {
            get { return EmuEdges.Count; }
        }
        #endregion

        /// <summary>
        /// Clone always builds an EmuMesh, so the cast does not give null.
        /// </summary>
        public EmuMesh CloneMesh()
        {
            return Clone() as EmuMesh;
        }

        /// <summary>
        /// Order-sensitive hash over all vertices, edges and faces, then Index. With one vertex
        /// hashing to 5, no edges or faces and Index 2: 13*7+5 = 96, then 96*7+2 = 674. Overflow
        /// wraps in an unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 13;
            foreach (EmuVertex vertex in GetVertices())
                hash = (hash * 7) + vertex.GetHashCode();
            foreach (EmuEdge edge in GetEdges())
                hash = (hash * 7) + edge.GetHashCode();
            foreach (EmuFace face in GetFaces())
                hash = (hash * 7) + face.GetHashCode();
            hash = (hash * 7) + Index;
            return hash;
        }
        /// <summary>
        /// Equal only when vertices, edges and faces match element by element in the same list
        /// order; the same elements in another order compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            EmuMesh em = obj as EmuMesh;
            if (em == null) return false;
            if (EmuVertices.Count != em.EmuVertices.Count) return false;
            for (int i = 0; i < EmuVertices.Count; i++)
                if (!EmuVertices[i].Equals(em.EmuVertices[i])) return false;

            if (EdgeCount != em.EdgeCount) return false;
            for (int i = 0; i < EmuEdges.Count; i++)
                if (!EmuEdges[i].Equals(em.EmuEdges[i])) return false;

            if (FaceCount != em.FaceCount) return false;
            for (int i = 0; i < EmuFaces.Count; i++)
                if (!EmuFaces[i].Equals(em.EmuFaces[i])) return false;

            return true;
        }

        /// <summary>
        /// Builds a new mesh from cloned vertices, then rebuilds edges and faces by vertex Index so
        /// they refer to the clones. Tolerance and other settings are not copied: the new mesh
        /// keeps the Initialise defaults, and AddEdgeByIndices deduplicates edges with that default
        /// tolerance.
        /// </summary>
        public override Geometry Clone()
        {
            EmuMesh emuMesh = new EmuMesh();
            foreach (EmuVertex vertex in EmuVertices)
                emuMesh.AddVertex(vertex.CloneVertex());
            foreach (EmuEdge EmuEdge in EmuEdges)
                emuMesh.AddEdgeByIndices(EmuEdge.Start.Index, EmuEdge.End.Index, EmuEdge.Index);
            foreach (EmuFace EmuFace in EmuFaces)
            {
                int[] indices = EmuFace.GetCornerIndices();

                // Triangles keep three corners; any other face type is rebuilt from its first four
                // corner indices.
                if (EmuFace.Type == 3)
                    emuMesh.AddFaceByIndices(indices[0], indices[1], indices[2], EmuFace.Index);
                else
                    emuMesh.AddFaceByIndices(indices[0], indices[1], indices[2], indices[3], EmuFace.Index);
            }
            return emuMesh;
        }

        /// <summary>
        /// Only vertex positions move; cached area, normals, lengths and m_boundingBox are not
        /// recomputed here.
        /// </summary>
        public override void Transform(Transform xform)
        {
            foreach (EmuVertex vertex in EmuVertices)
                vertex.Transform(xform);
        }

        public override EmuBoundingBox GetBoundingBox()
        {
            // The box is computed afresh on every call, so moved or added vertices and Transform
            // are always enclosed.
            CalcBoundingBox();
            return m_boundingBox;
        }
    }
}
