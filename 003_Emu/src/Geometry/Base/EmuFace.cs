/*
 * Represents a polygon face of a mesh as an ordered corner list whose count, kept in _type, picks
 * the formula used by nearly every calculation: triangles and quads are handled throughout, with
 * an extra pentagon case in CalculateNormalAndArea. Constructors that take corners run
 * InitialiseCalc, which fills the centroid, normal, area and longest-edge length; the other
 * metrics (aspect ratio, angles, planarity, skew, slope) are computed on demand and cached in
 * fields read by the properties. Several methods reorder the corners in place, rotating with
 * SwapNodes or reversing, to match a reference face or direction. The face links into the mesh by
 * registering itself on its vertices and edges and keeping a list of neighbour faces.
 */
using System;
using System.Collections.Generic;

namespace Emu.Geometry.Base
{
  public class EmuFace : Geometry
  {
    List<double> _angles;
    double _area;
    double _aspectRatio;
    Structs.EmuPoint _centroid;
    List<EmuVertex> _corners;
    List<EmuEdge> _edges;
    bool _isFlipped;
    double _length;
    double _maxAngle;
    double _minAngle;
    List<EmuFace> _neighbours;
    Structs.EmuVector _normal;
    double _planarity;
    double _regularAngle;
    double _skewAngle;
    double _slope;
    /// <summary>
    /// Number of corners; set from the corner list by the constructors and corner setters, and
    /// compared with 3, 4 and 5 to choose formulas.
    /// </summary>
    int _type;

    public EmuFace() : base()
    {
      Initialize();
      _isSet = false;
    }

    public EmuFace(int index, int type) : base()
    {
      Initialize();
      _index = index;
      _type = type;
    }

    /// <summary>
    /// Adopts the given list itself as the corner list; with no edges supplied, the longest-edge
    /// length computed here is 0.
    /// </summary>
    public EmuFace(List<EmuVertex> nodes, int index)
    {
      Initialize();
      _corners = nodes;
      _index = index;
      _type = nodes.Count;
      _isSet = true;

      InitialiseCalc();
    }

    /// <summary>
    /// Adopts both given lists directly, so the caller's lists and the face's stay the same
    /// objects.
    /// </summary>
    public EmuFace(List<EmuVertex> nodes, List<EmuEdge> bars, int index)
    {
      Initialize();

      _corners = nodes;
      _type = nodes.Count;
      _edges = bars;
      _index = index;
      _isSet = true;

      InitialiseCalc();
    }


    /// <summary>
    /// Gives a shape ratio whose meaning depends on the corner count: for triangles height over
    /// longest side, for quads the mean of one pair of opposite sides over the other folded to at
    /// most 1, and otherwise longest side over shortest, which is 1 or more.
    /// </summary>
    public void CalcAspectRatio()
    {
      if (_type == 3)
      {
        double h = 0;
        Structs.EmuLine l = new Structs.EmuLine();
        int opposingPoint = 0;

        // Finds the longest side and the corner opposite it, which for side j to j+1 is corner
        // j+2.
        for (int j = 0; j < _corners.Count; j++)
        {
          Structs.EmuLine edge = new Structs.EmuLine(_corners[j].Point, _corners[(j + 1) % 3].Point);
          if (edge.Length > h)
          {
            h = edge.Length;
            l = edge;
            opposingPoint = (j + 2) % 3;
          }
        }

        Structs.EmuPoint pointOnTriangleSide = l.ClosestPoint(_corners[opposingPoint].Point, true);
        double distance = _corners[opposingPoint].Point.DistanceTo(pointOnTriangleSide);
        // Height over base: an equilateral triangle gives about 0.866, a right triangle with legs
        // 3 and 4 gives 2.4 / 5 = 0.48.
        _aspectRatio = distance / l.Length;

      }
      else if (_type == 4)
      {
        double dist01 = _corners[0].Point.DistanceTo(_corners[1].Point);
        double dist23 = _corners[3].Point.DistanceTo(_corners[2].Point);
        double dist12 = _corners[1].Point.DistanceTo(_corners[2].Point);
        double dist30 = _corners[0].Point.DistanceTo(_corners[3].Point);

        // Sides 0-1 and 2-3 are averaged against 1-2 and 3-0; a 2 by 1 rectangle gives 2, inverted
        // to 0.5, so the result is the same whichever pair is longer.
        _aspectRatio = ((dist01 + dist23) / 2) / ((dist12 + dist30) / 2);
        if (_aspectRatio > 1)
          _aspectRatio = 1 / _aspectRatio;
      }
      else
      {
        double head = 0;
        double tail = 1000000000;
        int numCorners = _corners.Count;

        for (int i = 0; i < numCorners; i++)
        {
          double edgelength = _corners[i].Point.DistanceTo(_corners[(i + 1) % numCorners].Point);
          if (edgelength > head)
          {
            head = edgelength;
          }
          if (edgelength < tail)
          {
            tail = edgelength;
          }
        }
        // A regular polygon gives 1; a pentagon with sides ranging from 1 to 3 gives 3.
        _aspectRatio = head / tail;
      }
    }

    public void CalcCentriodAndArea()
    {
      _area = 0;
      // A triangle's area is half the cross product of two sides, a quad's half that of its
      // diagonals. The vertex areas are added to, not reset, so repeated calls accumulate.
      _area = _type == 3
        ? GeometryUtilities.MyCrossProductAbs(_corners[1].Point, _corners[0].Point, _corners[2].Point) / 2
        : Structs.EmuVector.CrossProduct(_corners[2].Point - _corners[0].Point, _corners[3].Point - _corners[1].Point).Length / 2;

      for (int k = 0; k < _corners.Count; k++)
      {
        // Each corner gets an equal share, a third for a triangle and a quarter for a quad.
        _corners[k].Area += _area / _type;
      }
    }

    /// <summary>
    /// Plain mean of the corner points, not area weighted: a square on (0,0), (2,0), (2,2), (0,2)
    /// gives (1,1).
    /// </summary>
    public void CalcCentroid()
    {
      _centroid.Zero();
      foreach (EmuVertex n in _corners)
      {
        _centroid += n.Point;
      }
      _centroid /= _corners.Count;
    }

    /// <summary>
    /// Measures how far a quad is from flat as the shortest distance between its two diagonals,
    /// which is 0 when they cross; triangles give 0 and other corner counts NaN.
    /// </summary>
    public double CalcDiagonalPlanarity(bool percent)
    {
      if (_type == 3)
      {
        return 0;
      }

      if (_type == 4)
      {
        Structs.EmuLine diag0 = new Structs.EmuLine(_corners[0].Point, _corners[2].Point);
        Structs.EmuLine diag1 = new Structs.EmuLine(_corners[1].Point, _corners[3].Point);

        return diag0.MinimumDistanceTo(diag1);
      }
      return double.NaN;
    }

    /// <summary>
    /// Takes the longest of the listed edges, each re-measured from its end points; with no edges
    /// it is 0.
    /// </summary>
    public void CalcLength()
    {
      double l = 0;

      foreach (EmuEdge e in _edges)
      {
        if (e.Length > l)
        {
          l = e.Length;
        }
      }
      _length = l;
    }

    public void CalcMaxAngle()
    {
      _maxAngle = CalcAngles(true);
    }
    /// <summary>
    /// Walks every corner i+1 with its neighbours i and i+2 and keeps the largest or smallest
    /// angle; the smallest search starts at 360 so any real corner angle replaces it.
    /// </summary>
    private double CalcAngles(bool max)
    {
      double Angle = 0;
      if (max)
        Angle = 0;
      if (!max)
        Angle = 360;

      for (int i = 0; i < _type; i++)
      {
        // Both directions start at the middle corner, so the angle measured is the one at that
        // corner.
        Structs.EmuVector direction1 = _corners[i].Point - _corners[(i + 1) % _type].Point;
        Structs.EmuVector direction2 = _corners[(i + 2) % _type].Point - _corners[(i + 1) % _type].Point;
        double angle = GeometryUtilities.CalcAngle(direction1, direction2);

        if (angle < Angle && !max)
        {
          Angle = angle;
        }
        if (angle > Angle && max)
        {
          Angle = angle;
        }
      }
      return Angle;
    }
    public void CalcMinAngle()
    {
      _minAngle = CalcAngles(false);
    }

    /// <summary>
    /// Triangles use one cross product; quads add the cross products at corners 0 and 2, blending
    /// the two halves of a bent quad, before unitizing.
    /// </summary>
    public void CalcNormal()
    {
      _normal.Zero();
      if (_type == 3)
      {
        Structs.EmuVector l0 = (_corners[1].Point - _corners[0].Point);
        Structs.EmuVector l1 = (_corners[2].Point - _corners[0].Point);
        _normal = Structs.EmuVector.CrossProduct(l0, l1);
      }
      else if (_type == 4)
      {
        Structs.EmuVector l0 = (_corners[1].Point - _corners[0].Point);
        Structs.EmuVector l1 = (_corners[3].Point - _corners[0].Point);

        Structs.EmuVector l2 = (_corners[3].Point - _corners[2].Point);
        Structs.EmuVector l3 = (_corners[1].Point - _corners[2].Point);

        _normal += Structs.EmuVector.CrossProduct(l0, l1);
        _normal += Structs.EmuVector.CrossProduct(l2, l3);
      }
      _normal.Unitize();
    }

    /// <summary>
    /// Fits a plane through each run of three consecutive corners and records the largest distance
    /// of any remaining corner from it; triangles are flat by definition and get 0.
    /// </summary>
    public void CalcPlanarity(bool percent)
    {
      if (_type == 3)
      {
        _planarity = 0;
        return;
      }
      double MaxOffset = 0;

      foreach (EmuVertex p in _corners)
      {
        for (int j = 0; j < _type; j++)
        {
          Structs.EmuPlane plane = new Structs.EmuPlane(_corners[j].Point, _corners[(j + 1) % _type].Point, _corners[(j + 2) % _type].Point);
          for (int k = 3; k < _type; k++)
          {
            double offset = plane.DistanceTo(_corners[(k + j) % _type].Point);
            if (offset > MaxOffset)
              MaxOffset = offset;
          }
        }
      }

      if (percent)
      {
        CalcLength();
      }

      // With percent the offset is divided by the longest edge, so 0.05 on a quad whose longest
      // edge is 2 gives 0.025; CalcLength is rerun first so that length reflects the current edge
      // list.
      _planarity = percent ? MaxOffset / _length : MaxOffset;
    }
    private void CalcRegularAngle()
    {
      // Interior angle of a regular polygon in whole degrees, worked in integer arithmetic before
      // storing: 60 for 3, 90 for 4, 108 for 5; for 7 the exact 128.57 is truncated to 128.
      _regularAngle = ((_type - 2) * 180) / _type;
    }

    public void CalcSkewAngle()
    {
      CalcMinAngle();
      CalcRegularAngle();
      // How far the sharpest corner falls short of the regular angle; a quad whose smallest angle
      // is 80 gets 10.
      _skewAngle = _regularAngle - _minAngle;
    }

    public void CalcSlope()
    {
      Structs.EmuVector zUnit = new Structs.EmuVector(0, 0, 1);
      // Uses the stored normal, so CalcNormal or CalculateNormalAndArea must run first; a face
      // whose normal points straight up gets 0.
      _slope = GeometryUtilities.CalcAngle(_normal, zUnit);
    }

    /// <summary>
    /// Splits the face into triangles, summing their halved cross-product lengths for the area and
    /// their cross products for the normal, which is unitized at the end.
    /// </summary>
    public void CalculateNormalAndArea()
    {
      _normal.Zero();
      _area = 0;

      if (_type == 3)
      {
        Structs.EmuVector l0 = (_corners[1].Point - _corners[0].Point);
        Structs.EmuVector l1 = (_corners[2].Point - _corners[0].Point);

        _normal = Structs.EmuVector.CrossProduct(l0, l1);

        _area = _normal.Length / 2;
      }
      else if (_type == 4)
      {
        Structs.EmuVector l0 = (_corners[1].Point - _corners[0].Point);
        Structs.EmuVector l1 = (_corners[3].Point - _corners[0].Point);

        Structs.EmuVector l2 = (_corners[3].Point - _corners[2].Point);
        Structs.EmuVector l3 = (_corners[1].Point - _corners[2].Point);

        // The quad is cut along diagonal 1-3 into triangles at corners 0 and 2; a 2 by 1 rectangle
        // gives 1 + 1 = 2.
        _normal += Structs.EmuVector.CrossProduct(l0, l1);
        _area = _normal.Length / 2;

        Structs.EmuVector cross23 = Structs.EmuVector.CrossProduct(l2, l3);
        _area += cross23.Length / 2;

        _normal = _normal + cross23;
      }
      else if (_type == 5)
      {
        Structs.EmuVector l0 = (_corners[1].Point - _corners[0].Point);
        Structs.EmuVector l1 = (_corners[3].Point - _corners[0].Point);

        Structs.EmuVector l2 = (_corners[3].Point - _corners[2].Point);
        Structs.EmuVector l3 = (_corners[1].Point - _corners[2].Point);

        _normal += Structs.EmuVector.CrossProduct(l0, l1);
        _area = _normal.Length / 2;

        Structs.EmuVector cross23 = Structs.EmuVector.CrossProduct(l2, l3);
        _area += cross23.Length / 2;

        _normal = _normal + cross23;

        // For a pentagon a third triangle at corner 4, with corners 0 and 3, covers the piece left
        // after the quad 0-1-2-3.
        l0 = (_corners[4].Point - _corners[0].Point);
        l1 = (_corners[4].Point - _corners[3].Point);
        Structs.EmuVector cross41 = Structs.EmuVector.CrossProduct(l0, l1);
        _area += cross41.Length / 2;

        _normal = _normal + cross41;
      }
      _normal.Unitize();
    }

    /// <summary>
    /// Tries to line this face's corners up with a reference face by corner angle: every cyclic
    /// shift is tried, then all again with the corner order reversed. On success it returns true
    /// with the corners already rotated or reversed to match; on failure the full rotations and the
    /// two reversals leave the corners as they began.
    /// </summary>
    public bool CheckAngles(EmuFace refemuFace, double angleTol)
    {
      List<double> RefemuFaceAngles = refemuFace.GetAngles();
      _angles = GetAngles();
      if (RefemuFaceAngles.Count == _angles.Count)
      {
        for (int j = 0; j < 2; j++)
        {
          for (int l = 0; l < _angles.Count; l++)
          {
            // Shift l compares _angles[k + l] with the reference's k-th angle; after l failed
            // shifts SwapNodes has rotated the corners l times, so corner k now is the one whose
            // angle was compared.
            for (int k = 0; k < _angles.Count; k++)
            {
              // A corner angle further than angleTol from the reference, either way, is a mismatch.
              if (Math.Abs(_angles[(k + l) % _angles.Count] - RefemuFaceAngles[k]) > angleTol)
              {
                SwapNodes();
                break;
              }
              else
              {
                if (k == _angles.Count - 1)
                {
                  // Every angle matched within tolerance, so the current corner order fits the
                  // reference.
                  return true;
                }
              }
            }
          }
          // The corners are reversed with their angles, so a match in this pass also lines the
          // corners up with the reference face.
          _angles.Reverse();
          _corners.Reverse();
        }
      }
      return false;
    }

    public void ClockwiseEdgesAroundNormal()
    {
      // Takes the cross product of the first two corners' offsets from the centroid; when it
      // points more than 90 degrees away from the stored normal the corner order is reversed, so
      // the winding agrees with the normal by the right-hand rule.
      Structs.EmuVector cross = Structs.EmuVector.CrossProduct(new Structs.EmuVector(_corners[0].Point - this.Centroid), new Structs.EmuVector(_corners[1].Point - this.Centroid));

      if (Structs.EmuVector.VectorAngle(cross, this.Normal) > Math.PI / 2)
      {
        _corners.Reverse();
      }
    }

    public void FixOrientation(Structs.EmuVector refDirection)
    {
      Structs.EmuVector zUnit = new Structs.EmuVector(0, 0, 1);

      // A face whose normal points below the horizontal has its corners and edges reversed.
      if (Structs.EmuVector.DotProduct(_normal, zUnit) < 0)
      {
        _corners.Reverse();
        _edges.Reverse();
      }

      int indexToMoveToBeginning = 0;
      // Starting at 180 means a side pointing exactly opposite refDirection is never chosen over
      // side 0.
      double minAngle = 180;
      // Find the EmuEdge whose direction is closest to refDirection
      for (int i = 0; i < _type; i++)
      {
        // Side i runs from corner i to corner i+1, wrapping at the end.
        var dir = _corners[(i + 1) % _type].Point - _corners[(i)].Point;
        if (GeometryUtilities.CalcAngle(dir, refDirection) < minAngle)
        {
          indexToMoveToBeginning = i;
          minAngle = GeometryUtilities.CalcAngle(dir, refDirection);
        }
      }

      // Rotate _corners cyclically so that this EmuEdge comes first (order preserved)
      for (; indexToMoveToBeginning > 0; indexToMoveToBeginning--)
      {
        // Each SwapNodes moves the first corner to the back, so with four corners and index 2 the
        // order [a, b, c, d] becomes [c, d, a, b].
        SwapNodes();
      }
    }

    public List<double> GetAngles()
    {
      List<double> Angles = new List<double>();
      for (int j = 0; j < _type; j++)
      {
        // Angle at corner j between its next and previous corners; adding _type before subtracting
        // 1 keeps the index for j = 0 from going negative.
        Angles.Add(GeometryUtilities.CalcAngle(_corners[j], _corners[(1 + j) % _type], _corners[((j + _type) - 1) % _type]));
      }
      return Angles;
    }

    public int[] GetCornerIndices()
    {
      int[] cornerIndices = new int[_corners.Count];
      for (int c = 0; c < _corners.Count; c++)
      {
        cornerIndices[c] = _corners[c].Index;
      }
      return cornerIndices;
    }

    public List<EmuVertex> GetCorners()
    {
      return _corners;
    }

    /// <summary>
    /// Returns the live list, not a copy, so edits by callers change the face; EmuEdge.MergeEmuEdge
    /// writes into it this way.
    /// </summary>
    public List<EmuEdge> GetEdges()
    {
      return _edges;
    }

    public List<EmuFace> GetNeighbours()
    {
      return _neighbours;
    }

    public void Initialize()
    {
      _corners = new List<EmuVertex>();
      _edges = new List<EmuEdge>();
      _neighbours = new List<EmuFace>();
      _centroid = new Structs.EmuPoint();
      _normal = new Structs.EmuVector();
    }

    public void InitialiseCalc()
    {
      // Needs at least three corners; below that nothing is computed and the face stays unset.
      if (_type > 2)
      {
        CalcCentroid();
        CalculateNormalAndArea();
        CalcLength();

        _isSet = true;
      }
    }

    /// <summary>
    /// Removes at most one corner per call, the first whose following corner (wrapping to corner 0)
    /// lies closer than tol, so clearing several takes repeated calls; dropping below three corners
    /// unsets the face.
    /// </summary>
    public void RemoveCloseCorners(double tol)
    {
      for (int i = 0; i < _corners.Count; i++)
      {
        if (_corners[i].Point.DistanceTo(_corners[(i + 1) % _corners.Count].Point) < tol)
        {
          _corners.RemoveAt(i);
          _type--;

          if (_type < 3)
          {
            _isSet = false;
          }
          break;
        }
      }
    }
    public void RemoveUnsetCorners()
    {
      for (int i = 0; i < _corners.Count; i++)
      {
        if (_corners[i].IsSet == false)
        {
          _corners.RemoveAt(i);
          // Stepping back rechecks slot i, which now holds the corner that followed the removed
          // one.
          i--;
        }
      }
      _type = _corners.Count;

      if (_type < 3)
      {
        _isSet = false;
      }
    }

    /// <summary>
    /// Replaces only the first corner that compares equal with == to the old vertex; if none does,
    /// nothing changes.
    /// </summary>
    public void ReplaceCorner(EmuVertex newEmuVertex, EmuVertex oldEmuVertex)
    {
      for (int i = 0; i < _corners.Count; i++)
      {
        if (_corners[i] == oldEmuVertex)
        {
          _corners[i] = newEmuVertex;
          return;
        }
      }
    }

    public void Reset()
    {
      _corners.Clear();
      _edges.Clear();
      _neighbours.Clear();
      _isSet = false;
    }

    /// <summary>
    /// Flips the normal and the corner order together so the winding stays consistent with it.
    /// </summary>
    public void ReverseNormal()
    {
      _normal.Reverse();
      _corners.Reverse();
    }

    public void SetCorner(EmuVertex emuVertex)
    {
      _corners.Add(emuVertex);
      _type = _corners.Count;
    }

    /// <summary>
    /// Shares the stored area evenly among the corners, so Area must be computed first; a quad of
    /// area 2 gives each corner 0.5.
    /// </summary>
    public void SetCornerArea()
    {
      if (_type == 3)
      {
        foreach (EmuVertex n in _corners)
        {
          n.AddArea(_area / 3);
        }
      }
      else
      {
        foreach (EmuVertex n in _corners)
        {
          // Every face other than a triangle splits its area evenly among its corners.
          n.AddArea(_area / _type);
        }
      }
    }

    public void AssociateVertexWithFace()
    {
      foreach (EmuVertex emuVertex in _corners)
      {
        emuVertex.SetRingFace(this);
      }
    }

    public void AssociateEdgesWithFace()
    {
      foreach (EmuEdge emuEdge in _edges)
      {
        // Appends this face to each edge's neighbour list without a duplicate check, so calling it
        // twice lists the face twice on every edge and changes the count CalculateKickAngle tests.
        emuEdge.SetNeighbour(this);
      }
    }

    /// <summary>
    /// Unsets the face below three corners but never sets it; each vertex is also told it belongs
    /// to this face.
    /// </summary>
    public void SetCorners(List<EmuVertex> vertices)
    {
      _corners.Clear();
      _type = vertices.Count;

      if (_type < 3)
      {
        _isSet = false;
      }

      foreach (EmuVertex vertex in vertices)
      {
        vertex.SetRingFace(this);
        _corners.Add(vertex);
      }
    }

    public void SetEdge(EmuEdge emuEdge)
    {
      _edges.Add(emuEdge);
    }

    /// <summary>
    /// Copies the items into the face's own list, unlike SetNeighbours, which adopts the caller's
    /// list.
    /// </summary>
    public void SetEdges(List<EmuEdge> emuEdges)
    {
      _edges.Clear();
      foreach (EmuEdge emuEdge in emuEdges)
      {
        _edges.Add(emuEdge);
      }
    }

    public void SetNeighbour(EmuFace neighbour)
    {
      _neighbours.Add(neighbour);
    }

    public void SetNeighbours(List<EmuFace> emuFaces)
    {
      _neighbours = emuFaces;
    }

    /// <summary>
    /// Adds only faces not already listed, and does nothing if the neighbour list has been set to
    /// null.
    /// </summary>
    public void SetNeighbourSafe(EmuFace neighbour)
    {
      if (_neighbours != null && !_neighbours.Contains(neighbour)) _neighbours.Add(neighbour);
    }

    /// <summary>
    /// Rotates the corners one step to the left, [a, b, c] to [b, c, a]; the list must hold at
    /// least one corner.
    /// </summary>
    public void SwapNodes()
    {
      //Save the head node 
      EmuVertex temp = _corners[0];
      for (int i = 0; i < _corners.Count - 1; i++)
      {
        //Shift each of the subsequent _corners
        _corners[i] = _corners[i + 1];
      }
      //Attach the head node to the rear.
      _corners[_corners.Count - 1] = temp;
    }

    public double Area { get { return _area; } set { _area = value; } }

    public Structs.EmuPoint Centroid { get { return _centroid; } set { _centroid = value; } }

    public bool IsFlipped { get { return _isFlipped; } set { _isFlipped = value; } }

    public double Length { get { return _length; } }

    public double MaxAngle { get { return _maxAngle; } }

    public double MinAngle { get { return _minAngle; } }

    public Structs.EmuVector Normal { get { return _normal; } set { _normal = value; } }

    public double Planarity { get { return _planarity; } }

    public double RegularAngle { get { return _regularAngle; } }

    public double SkewAngle { get { return _skewAngle; } }

    public double Slope { get { return _slope; } }

    public int Type { get { return _type; } set { _type = value; } }


    #region Object overrides and implicit interfaces
    public override int GetHashCode()
    {
      int HashCode = 13;
      foreach (EmuVertex v in _corners)
      {
        HashCode = (HashCode * 7) + v.GetHashCode();
      }
      // This adds HashCode * 7 to itself, so the running value is multiplied by 8 before the index
      // is added; corner order counts, as in Equals.
      HashCode += HashCode * 7 + Index;
      return HashCode;
    }

    /// <summary>
    /// Equal faces have the same corners in the same order and the same index; the same face with
    /// its corners rotated is not equal.
    /// </summary>
    public override bool Equals(object obj)
    {

      EmuFace face = obj as EmuFace;
      if (face == null)
      {
        return false;
      }

      if (_corners.Count != face._corners.Count)
      {
        return false;
      }

      for (int j = 0; j < _corners.Count; j++)
      {
        if (!_corners[j].Equals(face._corners[j]))
        {
          return false;
        }
      }

      if (this.Index != face.Index)
      {
        return false;
      }
      return true;
    }

    public EmuFace CloneFace()
    {
      return Clone() as EmuFace;
    }
    #endregion

    /// <summary>
    /// Deep copy: corners and edges are cloned separately, so the copy's edges hold their own
    /// vertex clones rather than the copy's corners; the new face reruns InitialiseCalc and has no
    /// neighbours.
    /// </summary>
    public override Geometry Clone()
    {
        List<EmuEdge> newEdges = new List<EmuEdge>();
        List<EmuVertex> newCorners = new List<EmuVertex>();

    foreach (EmuVertex v in _corners){
      newCorners.Add(v.CloneVertex());
    }

    foreach (EmuEdge e in _edges){
      newEdges.Add(e.CloneEdge());
    }

        return new EmuFace(newCorners, newEdges, this.Index);
    }

    public override Structs.EmuBoundingBox GetBoundingBox()
    {
      return new Structs.EmuBoundingBox(_corners);
    }

    /// <summary>
    /// Moves only the corners; cached values such as normal, centroid and area keep their old
    /// values until the Calc methods run again.
    /// </summary>
    public override void Transform(Transform xform)
    {
      foreach(EmuVertex v in _corners)
        v.Transform(xform);
    }
  }
}
