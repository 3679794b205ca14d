/*
 * A mesh vertex that holds a point, a normal, an area share and three ring lists: adjacent edges,
 * faces and neighbour vertices. The ring lists are filled from outside through SetRingEdge,
 * SetRingFace and SetRingVertex, or taken over with MergeEmuVertex. After that, CalcAngles and
 * SortEmuEdgeRing reorder the ring edges by their angle around the vertex, and CalcDeltaAngle and
 * CalcMaxAngle build their figures on CalcAngles. Every constructor runs Initialize before writing
 * coordinates, because Initialize creates the point and lists the other members rely on. Equality
 * and hashing use point, index and valence, and valence is the current count of ring edges.
 */
using System;
using System.Collections.Generic;
using Emu.Data;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using static Emu.Geometry.GeometryUtilities;

namespace Emu.Geometry.Base
{
    public class EmuVertex : Geometry, ICartesian
    {
        private double m_initialArea;               // Area of the node at the beginning of optimization melt
        private double[] m_endAngles;                   // Angles of surrounding EmuFaces
        private EmuVector m_normal;                 // Average normal of the node from input mesh
        private EmuPoint m_point;                   // Coordinates
        /// <summary>
        /// This field is only written, by SetValence and SortEmuEdgeRing. The Valence property
        /// always recounts RingEdges instead.
        /// </summary>
        private int m_valence;                      // Number of edges around the node
        private List<EmuEdge> m_ringEdges;          // List of edges around the node
        private List<EmuFace> m_ringEmuFaces;       // List of EmuFaces around the node
        private List<EmuVertex> m_ringVertices;     // List of vertices around the node
        
        /// <summary>
        /// The field is nullable, but IndexIsSet reads null as false.
        /// </summary>
        private bool? IsIndexSet = false;
        public bool IndexIsSet => IsIndexSet ?? false;
        
        /// <summary>
        /// Creates an EmuVertex with zero coordinates.
        /// </summary>
        public EmuVertex()
        {
            Initialize();
        }

        /// <summary>
        /// Creates a Vertex with given ID and coordinates 
        /// </summary>
        /// <param name="point"></param>
        public EmuVertex(EmuPoint point, int index)
        {
            // Setting Point also runs SetCoord and sets IsSet. Initialize already creates a fresh
            // normal, so the next line replaces it with another new one.
            Initialize();
            m_normal = new EmuVector();
            _index = index;
            Point = point;
            _isSet = true;
            IsIndexSet = true;
        }
        /// <summary>
        /// Chains with index -1 and then clears IsIndexSet, so a vertex built from bare coordinates
        /// reports that it has no index.
        /// </summary>
        public EmuVertex(double x, double y, double z)
            :this(x,y,z,-1)
        {
            IsIndexSet = false;
        }
        public EmuVertex(double x, double y, double z, int index)
        {
            Initialize();
            _index = index;
            // The coordinates are written straight to the point, so the bound check in SetCoord
            // does not apply here.
            m_point.X = x;
            m_point.Y = y;
            m_point.Z = z;
            _isSet = true;
            IsIndexSet = true;
        }

        #region Properties

        /// <summary>
        /// Initial area of the EmuVertex in the input mesh.
        /// Used to adjust the area ratio in the optimization process
        /// </summary>
        public double Area
        {
            // Holds the vertex's share of the adjacent face areas. AddArea accumulates into it,
            // and CalNodeInitialArea overwrites it.
            get => m_initialArea;
            set => m_initialArea = value;
        }

        /// <summary>
        /// Angles of the EmuFaces around a EmuVertex.
        /// </summary>
        public double[] EdgeAngles
        {
            get => m_endAngles;
            set => m_endAngles = value;
        }

        /// <summary>
        /// These return the live lists, not copies. Changing them changes the ring, and Valence,
        /// Equals and GetHashCode follow.
        /// </summary>
        public List<EmuEdge> RingEdges => m_ringEdges;

        public List<EmuFace> RingFaces => m_ringEmuFaces;

        public List<EmuVertex> RingVertices => m_ringVertices;

        public EmuVector Normal
        {
            get => m_normal;
            set => m_normal = value;
        }


        /// <summary>
       /// EmuPoint of the EmuVertex
       /// </summary>
        public EmuPoint Point
        {
            get => m_point;
            set
            {
                // The point is stored first and then passed to SetCoord. So the point is kept even
                // when SetCoord's bound check rejects it, and IsSet is forced true either way.
                m_point = value;
                SetCoord(m_point.X, m_point.Y, m_point.Z);
                IsSet = true;
            }
            
        }

        /// <summary>
        /// Vertex valence by number of EmuEdges attached to it
        /// </summary>
        public int Valence =>
            this.RingEdges.Count;

        public double X
        {
            get => m_point.X;
            // These setters write the point directly. They skip SetCoord's bound check and do not
            // touch IsSet.
            set => m_point.X = value;
        }

        public double Y
        {
            get => m_point.Y;
            set => m_point.Y = value;
        }
        public double Z
        {
            get => m_point.Z;
            set => m_point.Z = value;
        }

        public double Length => this.Point.DistanceTo(EmuPoint.Origin);
        #endregion

        #region Methods

        public void AddArea(double area)
        {
            m_initialArea += area;
        }

        public List<double> CalcAngles()
        {
            // The normal is rebuilt from the current ring faces and made unit length, because the
            // projections below subtract (t·n)n and need |n| = 1.
            CalculateNormal();  // updated normal
            m_normal.Unitize();

            double rawAngle;
            int i;
            // Edge 0 is the reference direction. Its tangent is projected onto the plane
            // perpendicular to the normal, and every other edge is measured anticlockwise from it.
            // The method needs at least two ring edges: with one, index stays empty and index[0]
            // below throws.
            EmuVector t = CalcTanVecByEndPoints(m_ringEdges[0]);
            EmuVector t0 = t - (m_normal) * (MyDotProduct(t, m_normal));
            var unsortedBarAngles = new List<double>();
            var orderedAngles = new List<double>();
            var index = new List<int>();
            List<EmuVector> tVecs = new List<EmuVector> { t }; // Sorted Tangent vector
            for (i = 1; i < Valence; i++)
            {
                var t1 = CalcTanVecByEndPoints(m_ringEdges[i]);
                var t1Proj = t1 - (m_normal) * (MyDotProduct(t1, m_normal));
                rawAngle = CalcAngleAntiClockwise(t0, t1Proj, m_normal);
                unsortedBarAngles.Add(rawAngle);
                index.Add(i);
                // tVecs keeps the unprojected tangents in the original edge order, while index
                // records where each one came from, so later lookups go through index.
                tVecs.Add(t1);
            }
            SortBarIndexByAngle(index, unsortedBarAngles);
            // After sorting, m_ringEdges holds edge 0 followed by the other edges in increasing
            // angle from it.
            ReArrangeRingEdges(index);
            #region Calc Angle with ordered t
            for (i = 0; i < m_ringEdges.Count; i++)
            {
                if (i == 0)
                {
                    // Each output angle is the gap between neighbouring sorted tangents. With four
                    // edges, the gaps are edge0 to a, a to b, b to c, and c back to edge0.
                    rawAngle = CalcAngleAntiClockwise(tVecs[0], tVecs[index[i]], m_normal);
                    orderedAngles.Add(rawAngle);
                }
                else if (i < m_ringEdges.Count - 1)
                {
                    rawAngle = CalcAngleAntiClockwise(tVecs[index[i - 1]], tVecs[index[i]], m_normal);
                    orderedAngles.Add(rawAngle);
                }
                else
                {
                    // The last gap closes the ring back to edge 0's tangent, so the list has one
                    // angle per ring edge.
                    rawAngle = CalcAngleAntiClockwise(tVecs[index[i - 1]], tVecs[0], m_normal);
                    orderedAngles.Add(rawAngle);
                }
            }
            #endregion  
            return orderedAngles;
        }

        /// <summary>
        /// Calculates the change of angle.
        /// </summary>
        /// <returns>Angle change in degree.</returns>
        public double CalcDeltaAngle(bool CalcAnglesAbove170)
        {
            var angles = this.CalcAngles();
            // The minimum is taken before angles above 170 are zeroed, so it still includes them.
            // For example, {60,100,200} with the flag false gives min 60, and max 100 after
            // zeroing, so the result is 40.
            var minVal = DataUtilities.GetMinValue(angles);
            if (!CalcAnglesAbove170)
            {
                for (int i = 0; i < angles.Count; i++)
                {
                    if (angles[i] > 170)
                    {
                        angles[i] = 0.0;
                    }
                }
            }
            return DataUtilities.GetMaxValue(angles) - minVal;
        }

        public double CalcMaxAngle(bool CalcAnglesAbove170)
        {
            var angles = this.CalcAngles();
            if (!CalcAnglesAbove170)
            {
                for (int i = 0; i < angles.Count; i++)
                {
                    if (angles[i] > 170)
                    {
                        // Angles above 170 become 0, so they cannot be the maximum unless every
                        // angle is above 170, in which case 0 is returned.
                        angles[i] = 0.0;
                    }
                }
            }
            return DataUtilities.GetMaxValue(angles);
        }

        /// <summary>
        /// Calculates the tangent vector of the bar around the input EmuVertex.
        /// Works by considering the end points of the bar.
        /// If the basePoint = (0, 0, 50)and m_ringEmuFaces[0] starts at (0,0,0), m_ringEmuFaces[0] ends at (0,0,50).
        /// This method would return vector (0, 0, -50), though the correct residual stress direction should be from (0,0,0) to (0,0,50).
        /// From basePoint, the direction of residual stress for this m_ringEmuFaces[0] should be -(0,0,-50) = (0,0,50).
        /// The validation function works when the middle point of the bar, rather than the end point of the bar, is closer to the basePoint.
        /// </summary>
        /// <returns></returns>
        public EmuVector CalcTanVecByEndPoints(EmuEdge e)
        {
            // If Start lies within 2% of the edge length of this vertex, this vertex counts as the
            // start, and the vector points from it along the edge. Otherwise the vector runs from
            // End to Start. For example, for a 50-long edge starting 0.5 away, 0.5 < 1, so End -
            // Start is returned.
            if (e.Start.Point.DistanceTo(m_point) < e.Length * 0.02)
            {
                return e.End.Point - e.Start.Point;
            }
            return e.Start.Point - e.End.Point;
        }

        /// <summary>
        /// Calculates node normal using average of all EmuFaces normals.
        /// </summary>
        public void CalculateNormal()
        {
            // The normal is zeroed first so repeated calls don't pile up. The result is the plain
            // sum of face normals, so callers that need a unit normal must unitize it.
            m_normal.Zero();
            for (int i = 0; i < m_ringEmuFaces.Count; i++)
            {
                m_normal += m_ringEmuFaces[i].Normal;
            }
        }

        public void CalNodeInitialArea()
        {
            double totalArea = 0;
            foreach (EmuFace f in this.m_ringEmuFaces)
            {
                // Face areas are refreshed before use, so the share below reflects current
                // geometry.
                f.CalcCentriodAndArea();
                if (f.Type == 3)
                {
                    // A triangle gives a third of its area to each corner and a quad a quarter.
                    // Faces of any other Type add nothing. For example, two triangles of area 6
                    // and one quad of area 8 give 2 + 2 + 2 = 6.
                    totalArea += (f.Area / 3);
                }
                if (f.Type == 4)
                {
                    totalArea += (f.Area / 4);
                }
            }
            this.m_initialArea = totalArea;


        }

        /// <summary>
        /// Changes the order of the ring edges so that it follows clockwise direction around a normal direction.
        /// </summary>
        public void ClockwiseEdgesAroundNormal()
        {
            EmuVector t1, t2;
            t1 = new EmuVector();     // tangent vectors of two edges with the smallest angle
            t2 = new EmuVector();

            // Find two edges m_ringEdges[i] and m_ringEdges[i+1] that have the smallest angle of all pairs
            double min = 360;
            // Steps through consecutive edge pairs, wrapping the last edge back to the first, and
            // keeps the pair with the smallest anticlockwise angle around the current Normal,
            // which is not recomputed here.
            for (int i = 0; i < m_ringEdges.Count; i++)
            {
                EmuVector tVc, tNv;
                if (i != m_ringEdges.Count - 1)
                {
                    tVc = CalcTanVecByEndPoints(m_ringEdges[i]);
                    tNv = CalcTanVecByEndPoints(m_ringEdges[i + 1]);
                }
                else
                {
                    tVc = CalcTanVecByEndPoints(m_ringEdges[i]);
                    tNv = CalcTanVecByEndPoints(m_ringEdges[0]);
                }
                double angle = CalcAngleAntiClockwise(tVc, tNv, this.Normal);
                if (angle < min)
                {
                    min = angle;
                    t1 = tVc;
                    t2 = tNv;
                }
            }
            EmuVector v = EmuVector.CrossProduct(t1, t2);
            var angle2 = EmuVector.VectorAngle(v, this.Normal);
            // The cross product of the closest pair points along the normal when the ring runs one
            // way. An angle above π/2 between them means the ring runs the other way, so the list
            // is reversed.
            if (angle2 > Math.PI / 2)
            {
                m_ringEdges.Reverse();
            }
        }

        public virtual bool CopyVertex(EmuVertex vert)
        {
            // Only coordinates and index are copied, and the coordinates still go through
            // SetCoord's bound check. Rings, normal and area are left as they are, and the result
            // is always true.
            SetCoord(vert.X, vert.Y, vert.Z);
            _index = vert.Index;
            return true;
        }

        /// <summary>
        /// Initializes the node by resetting its normal, coordinates and ring lists.
        /// This method should be run every time node coordinates and ID are changed and need to be reset 
        /// </summary>
        protected void Initialize()
        {
            // Replaces the normal, point and all three ring lists with fresh objects, so any
            // earlier ring data is dropped rather than cleared in place.
            m_normal = new EmuVector();
            _isSet = false;

            m_ringEdges = new List<EmuEdge>();
            m_ringEmuFaces = new List<EmuFace>();
            m_ringVertices = new List<EmuVertex>();
            m_point = new EmuPoint();

        }
  

        public void MergeEmuVertex(EmuVertex emuVertexToMerge)
        {
            //Get all the edges from emuVertexToMerge
            for (int i = 0; i < emuVertexToMerge.RingEdges.Count; i++)
            {
                EmuEdge edge = emuVertexToMerge.RingEdges[i];
                // Edges that are not set are skipped. Each adopted edge is passed both vertices
                // through ReplaceEnd. The merged vertex's own lists, and all ring vertices, are
                // left unchanged.
                if (edge.IsSet)
                {
                    this.m_ringEdges.Add(edge);
                    edge.ReplaceEnd(this, emuVertexToMerge);
                }
            }
            //Get all the Faces from emuVertexToMerge
            for (int i = 0; i < emuVertexToMerge.RingFaces.Count; i++)
            {
                EmuFace f = emuVertexToMerge.RingFaces[i];
                // Every face is adopted, with no IsSet filter.
                this.m_ringEmuFaces.Add(f);
                f.ReplaceCorner(this, emuVertexToMerge);
            }

        }

        /// <summary>
        /// Removes the input EmuFace from the m_ringEmuFaces list of the EmuVertex.
        /// </summary>
        /// <param name="f"></param>
        public void RemoveEmuFace(EmuFace f)
        {
            // List.Remove drops only the first matching face and does nothing if the face is
            // absent.
            this.m_ringEmuFaces.Remove(f);
        }

        /// <summary>
        /// Resets the vertex: clears the ring edges, faces and vertices and marks the vertex as not set.
        /// </summary>
        public void Reset()
        {
            // Point, normal, index and area survive a reset. Only the rings and the set flag are
            // cleared.
            m_ringEdges.Clear();
            m_ringEmuFaces.Clear();
            m_ringVertices.Clear();

            _isSet = false;
        }

        /// <summary>
        /// Sets the coordinates of teh EmuVertex and assumes Node is ready. 
        /// There for initializing the node is inevitable if necessary, meaning that nodes are not yet set.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        public void SetCoord(double X, double Y, double Z)
        {
            // The point changes only when all three magnitudes are at most 10e9. Otherwise the
            // call changes nothing, not even IsSet. NaN fails these comparisons, so NaN
            // coordinates are also ignored.
            if (Math.Abs(X) <= 10e9 && Math.Abs(Y) <= 10e9 && Math.Abs(Z) <= 10e9)
            {
                m_point.X = X;
                m_point.Y = Y;
                m_point.Z = Z;
                _isSet = true;
            }
            return;
        }

        public void SetRingEdge(EmuEdge emuEdge)
        {
            this.m_ringEdges.Add(emuEdge);
        }

        /// <summary>
        /// Sets list of bars around the EmuVertex according to directions of the input list.
        /// </summary>
        /// <param name="emuEdges">List of EmuEdge that are ordered along an edge direction</param>
        public void SetRingEdges(List<EmuEdge> emuEdges)
        {
            // The caller's list is stored by reference, so later changes through either side
            // affect this ring.
            this.m_ringEdges = emuEdges;
        }

        /// <summary>
        /// Adds a EmuFace of Mesh to the list of m_ringEmuFaces of the EmuVertex.
        /// </summary>
        /// <param name="emuFace">A EmuFace of Mesh</param>
        public void SetRingFace(EmuFace emuFace)
        {
            this.m_ringEmuFaces.Add(emuFace);
        }

        public void SetRingVertex(EmuVertex emuVertex)
        {
            m_ringVertices.Add(emuVertex);
        }

        public void SetRingVerticesFromEdges()
        {
            for (int i=0; i<this.RingEdges.Count; i++)
            {
                EmuVertex startV = RingEdges[i].Start;
                EmuVertex endV = RingEdges[i].End;
                // The neighbour is whichever end lies more than 0.01 from this point. The list is
                // appended to and never cleared, so calling this twice adds every neighbour twice.
                if (this.Point.DistanceTo(startV.Point) > 0.01)
                {
                    this.SetRingVertex(startV);
                }
                else
                {
                    this.SetRingVertex(endV);
                }

            }

        }

        /// <summary>
        /// Sets the EmuVertex valence according to the number of ring edges.
        /// </summary>
        public void SetValence()
        {
            m_valence = this.RingEdges.Count;
        }

        /// <summary>
        /// Sorts the order of the bars around the EmuVertex according to the input list of indices.
        /// </summary>
        /// <param name="indices">List of indices that define new order of the bars</param>
        private void ReArrangeRingEdges(List<int> indices)
        {
            // Edge 0 stays first, and the others follow in the order given by indices, which must
            // hold Valence - 1 entries.
            List<EmuEdge> newStructurals = new List<EmuEdge>{m_ringEdges[0]};
            for (int i = 0; i < Valence - 1; i++)
                newStructurals.Add(m_ringEdges[indices[i]]);
            m_ringEdges = newStructurals;
        }

        public bool SortEmuEdgeRing()
        {
            // With no ring edges, nothing happens and true is returned. With one edge, no plane
            // can be fitted, so the ring is also left as it is and the result is true.
            m_valence = m_ringEdges.Count;
            if (m_valence != 0)
            {
                int i;
                var barAngles = new double[m_valence - 1];
                var orderedAngles = new double[m_valence - 1];
                var outerVertices = new List<EmuVertex>(m_valence);
                for (i = 0; i < m_valence; i++)
                    outerVertices.Add(GetOtherEnd(m_ringEdges[i], this));
                //Project the vertices in outerVertices to an avg plane
                if (outerVertices.Count > 1)
                {
                    EmuPlane avgPlane = new EmuPlane();
                    // Fits an average plane through this vertex and the far ends of its edges.
                    // Both the bar angles and the ordering angles are measured in that plane.
                    GeometryUtilities.CalcAvrgPlane(this, outerVertices, ref avgPlane);

                    // If the angle calculation fails, false is returned before any reordering, so
                    // the ring keeps its old order.
                    if (!GeometryUtilities.CalcAngles(this, outerVertices, ref barAngles, avgPlane)) return false;
                    for (i = 0; i < m_ringEdges.Count - 1; i++)
                    {
                        var tExci = CalcTanVecByEndPoints(m_ringEdges[0]);
                        var tNvci = CalcTanVecByEndPoints(m_ringEdges[i + 1]);

                        // Each edge's angle is measured from edge 0 in the plane and converted
                        // from radians to degrees. For example, π/2 becomes 90.
                        orderedAngles[i] = EmuVector.VectorAngle(tExci, tNvci,
                            avgPlane, true) * 180 / Math.PI;
                    }

                    // Edges are reordered by these angles. EdgeAngles then stores barAngles, which
                    // was computed before the reorder.
                    GeometryUtilities.SortBarsByAngle(m_ringEdges, orderedAngles);
                    EdgeAngles = barAngles;
                    return true;
                }
            }
            return true;
        }

        /// <summary>
         /// Returns the distance between this EmuVertex and the other EmuVertex
         /// </summary>
         /// <param name="other">the other EmuVertex</param>
         /// <returns></returns>
        public double DistanceTo(EmuVertex other)
        {
            return this.Point.DistanceTo(other.Point);
        }

        /// <summary>
        /// Returns a string representation of this EmuVertex
        /// can be used to print the value of this EmuVertex to the 
        /// console via, e.g. Console.WriteLine(vertex)
        /// </summary>
        /// <returns>a string representation of this EmuVertex</returns>
        override public string ToString()
        {
            return string.Format("ID: {0}, Point: {1}", this.Index, this.Point.ToString());
        }

        #endregion

        public double GetCoordinate(int axis)
        {
            return GeometryUtilities.GetCoordinate(this, axis);
        }

        public EmuVertex CloneVertex()
        {
            return this.Clone() as EmuVertex;
        }

        public override Geometry Clone()
        {
            // The clone carries only point and index. Its rings, normal and area start empty, and
            // IndexIsSet is true even when the index is -1.
            return new EmuVertex(this.Point, this.Index);
        }

        public override EmuBoundingBox GetBoundingBox()
        {
            return new EmuBoundingBox(new List<EmuPoint> { this.Point }) ;
        }

        public override void Transform(Transform xform)
        {
            // Only the point is transformed. The normal and the ring geometry are left as they
            // are.
            this.m_point.Transform(xform);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing.
            unchecked
            {
                int hash = 13;
                hash = hash * 7 + Point.GetHashCode();
                hash = hash * 7 + Index.GetHashCode();
                // Valence is the ring edge count, so adding or removing edges changes both the
                // hash and Equals. A vertex kept in a hash-based collection must not have its ring
                // edges changed while it is there.
                hash = hash * 7 + Valence.GetHashCode();
                return hash;
            }
        }

        public override bool Equals(object obj)
        {
           // Only another EmuVertex can be equal. Null and other types return false.
           if(!(obj is EmuVertex eVertex))return false;
           return this.Point == eVertex.Point &&
                  this.Index == eVertex.Index &&
                  this.Valence == eVertex.Valence;
        }

    }
}
