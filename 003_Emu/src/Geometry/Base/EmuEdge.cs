/*
 * Models a mesh edge between two vertices, kept in the two-item list _ends, together with the
 * faces that border it. Start, End, MidPoint, Length, the twist and the bounding box are all read
 * from _ends, so SetEnds, ReplaceEnd and Flip are the ways to change them. Faces add themselves
 * through SetNeighbour, and the neighbour count then decides whether CalculateKickAngle yields a
 * real angle. MergeEmuEdge lets one edge absorb a duplicate by taking over its faces and unhooking
 * it from its end vertices. Equality and hashing use the ordered ends plus the index.
 */
using System.Collections.Generic;

namespace Emu.Geometry.Base
{
  public class EmuEdge : Geometry
  {
    /// <summary>
    /// Holds two vertices once set, position 0 being the start and 1 the end; most members index
    /// both without checking the count.
    /// </summary>
    List<EmuVertex> _ends;
    /// <summary>
    /// Signed angle between the two neighbour faces, filled by CalculateKickAngle or the setter; 0
    /// when it cannot be computed.
    /// </summary>
    double _kickAngle;
    double _length;
    /// <summary>
    /// Faces sharing this edge; CalculateKickAngle computes an angle only when exactly two are
    /// listed.
    /// </summary>
    List<EmuFace> _neighbours;
    EmuVertex _start;
    EmuVertex _end;

    public EmuEdge()
    {
      Initialize();
      _isSet = false;
    }

    /// <summary>
    /// Shares the source edge's end and neighbour lists instead of copying them, so adding or
    /// removing items through either edge changes both.
    /// </summary>
    public EmuEdge(EmuEdge eEdge)
    {
      _index = eEdge._index;
      _length = eEdge._length;
      _ends = eEdge._ends;
      _neighbours = eEdge._neighbours;
    }

    /// <summary>
    /// The only constructor that sets _isSet to true; the parameterless one leaves it false until
    /// the caller fills the edge.
    /// </summary>
    public EmuEdge(EmuVertex v1, EmuVertex v2, int index)
    {
      Initialize();
      _start = v1;
      _end = v2;
      _ends.Add(v1);
      _ends.Add(v2);
      _index = index;
      _isSet = true;
    }

    public Structs.EmuPoint MidPoint { 
      get 
      {
        // Starts at the first end and adds half the offset to the second, coordinate by
        // coordinate; ends at (0,0,0) and (2,4,6) give (1,2,3).
        var mp = new Structs.EmuPoint()
        {
          X = (_ends[0].Point.X + (_ends[1].Point.X - _ends[0].Point.X) / 2),
          Y = (_ends[0].Point.Y + (_ends[1].Point.Y - _ends[0].Point.Y) / 2),
          Z = (_ends[0].Point.Z + (_ends[1].Point.Z - _ends[0].Point.Z) / 2),
        };
        return mp;
      } 
    }

    public void CalcLength()
    {
      _length = (_ends[0].Point.DistanceTo(_ends[1].Point));
    }

    /// <summary>
    /// Assumes the emuEdge stems from Start EmuVertex to End EmuVertex.
    /// </summary>
    public void CalculateKickAngle()
    {
      // With any other number of faces there is no single pair of normals to measure between, so
      // the angle is 0.
      if (_neighbours.Count == 2)
      {
        // Angle from the first normal to the bisector n0 + n1, measured anticlockwise about the
        // edge direction; it tells which way round the shorter turn to the second normal runs.
        double CounterClockWiseAngle = GeometryUtilities.CalcAngleAntiClockwise(_neighbours[0].Normal, _neighbours[0].Normal + _neighbours[1].Normal, _ends[1].Point - _ends[0].Point);

        _kickAngle = GeometryUtilities.CalcAngleAntiClockwise(_neighbours[0].Normal, _neighbours[1].Normal, _ends[1].Point - _ends[0].Point);

        // If the bisector lies anticlockwise past the second normal, the short turn runs the other
        // way, so 360 is subtracted to make the angle negative: an anticlockwise 270 with the
        // bisector at 315 becomes -90.
        if (CounterClockWiseAngle > _kickAngle)
        {
          _kickAngle = _kickAngle - 360;
        }
        // NaN passes the comparison above unchanged and is stored as 0, so readers of KickAngle
        // always get a number.
        if (double.IsNaN(_kickAngle))
        {
          _kickAngle = 0;
          return;
        }
      }
      else
      {
        _kickAngle = 0;
      }
    }

    /// <summary>
    /// Measures how far the vertex normals at the two ends turn about the edge: each normal is
    /// stripped of its component along the edge and the angle between the two remainders is
    /// returned, in radians as the 90-degree tests imply.
    /// </summary>
    public double CalculateTwist()
    {
      EmuVertex p0 = _ends[0];
      EmuVertex p1 = _ends[1];
      Structs.EmuVector tangentA = p0.Normal;
      Structs.EmuVector tangentB = p1.Normal;


      //handling cases for angle >90
      Structs.EmuVector diff;
      diff = _ends[1].Point - _ends[0].Point;

      if (Structs.EmuVector.VectorAngle(tangentA, diff) > Emu.Mathematics.EmuMath.ConvertToRadians(90))
      {
        diff.Reverse();
      }

      double dot, diffdot;
      dot = Structs.EmuVector.DotProduct(tangentA, diff);
      diffdot = Structs.EmuVector.DotProduct(diff, diff);
      // d0 = (a·d / d·d) d is the part of the start normal along the edge; for a = (0,1,1) and d =
      // (0,0,2) it is (0,0,1), leaving X = (0,1,0).
      Structs.EmuVector d0 = (dot / diffdot) * diff;

      Structs.EmuVector X = tangentA - d0;


      if (Structs.EmuVector.VectorAngle(tangentB, diff) > Emu.Mathematics.EmuMath.ConvertToRadians(90))
      {
        diff.Reverse();
      }
      double dot1, diffdot1;
      dot1 = Structs.EmuVector.DotProduct(tangentB, diff);
      diffdot1 = Structs.EmuVector.DotProduct(diff, diff);
      Structs.EmuVector d1 = Structs.EmuVector.Multiply((dot1 / diffdot), diff);

      // Y is the end normal's part perpendicular to the edge, so X and Y can be compared as turns
      // about the edge.
      Structs.EmuVector Y = tangentB - d1;


      return Structs.EmuVector.VectorAngle(X, Y);
    }

    /// <summary>
    /// Reverses the list in place, so Start and End swap and the direction used by
    /// CalculateKickAngle and CalculateTwist turns around.
    /// </summary>
    public void Flip()
    {
      _ends.Reverse();
    }

    public EmuVertex Start { get { return _ends[0]; } }

    public EmuVertex End { get { return _ends[1]; } }

    public List<EmuVertex> GetEnds()
    {
      return _ends;
    }

    public List<EmuFace> GetNeigborFaces()
    {
      return _neighbours;
    }

    public void Initialize()
    {
      _ends = new List<EmuVertex>();
      _neighbours = new List<EmuFace>();
    }

    /// <summary>
    /// Takes over a duplicate edge: its faces are appended here and each face's edge list is
    /// repointed to this edge, then the duplicate is removed from its end vertices' RingEdges. This
    /// edge's own ends are left as they are.
    /// </summary>
    public void MergeEmuEdge(EmuEdge emuEdgeToMerge)
    {
      for (int j = 0; j < emuEdgeToMerge.Neighbours.Count; j++)
      {
        EmuFace face = emuEdgeToMerge.Neighbours[j];
        _neighbours.Add(face);
        // IndexOf finds the duplicate through the overridden Equals, so each of those faces must
        // hold an edge equal to it by start, end and index.
        face.GetEdges()[face.GetEdges().IndexOf(emuEdgeToMerge)] = this;
      }

      for (int m = 0; m < emuEdgeToMerge.GetEnds().Count; m++)
      {
        emuEdgeToMerge.GetEnds()[m].RingEdges.Remove(emuEdgeToMerge);
      }
    }

    /// <summary>
    /// Replaces only the first end that compares equal with == to the old vertex; if none does,
    /// nothing changes.
    /// </summary>
    public void ReplaceEnd(EmuVertex newEmuVertex, EmuVertex oldEmuVertex)
    {
      for (int i = 0; i < _ends.Count; i++)
      {
        if (_ends[i] == oldEmuVertex)
        {
          _ends[i] = newEmuVertex;
          return;
        }
      }
    }

    public void Reset()
    {
      _ends.Clear();
      _neighbours.Clear();
      _isSet = false;
    }

    /// <summary>
    /// Takes the first two items of nodes; it needs at least two, and any further items are
    /// ignored.
    /// </summary>
    public void SetEnds(List<EmuVertex> nodes)
    {
      _ends.Clear();
      _ends.Add(nodes[0]);
      _ends.Add(nodes[1]);
    }

    public void SetEnds(EmuVertex start, EmuVertex end)
    {
      _ends.Clear();
      _ends.Add(start);
      _ends.Add(end);
    }

    public void SetNeighbour(EmuFace neighbour)
    {
      _neighbours.Add(neighbour);
    }

    /// <summary>
    /// Adopts the caller's list rather than copying it, so later changes to either list show in
    /// both.
    /// </summary>
    public void SetNeighbours(List<EmuFace> emuFaces)
    {
      _neighbours = emuFaces;
    }

    public double KickAngle { get { return _kickAngle; } set { _kickAngle = value; } }

    /// <summary>
    /// Recomputed from the end points on every read, so it follows a moved vertex without a
    /// separate call.
    /// </summary>
    public double Length { get { CalcLength(); return _length; } }

    public List<EmuFace> Neighbours { get { return _neighbours; } set { _neighbours = value; } }

    #region Object overrides and implicit interfaces
    /// <summary>
    /// Custom to string method for emuEdge class, has custom formatting returns [Start End]
    /// </summary>
    public override string ToString()
    {
      return string.Format(@"[{0} {1}]", Start.ToString(), End.ToString());
    }

    public EmuEdge CloneEdge()
    {
      return Clone() as EmuEdge;
    }

    /// <summary>
    /// Custom get hash code method for emuEdge class, combines the hash codes of the end vertices and the index.
    /// </summary>
    public override int GetHashCode()
    {
      // Mixes each end's hash in order and then the index, matching Equals, which also compares
      // the ends in order; a flipped copy is therefore unequal.
      int HashCode = 13;
      foreach (EmuVertex v in _ends)
      {
        HashCode = (HashCode * 7) + v.GetHashCode();
      }

      HashCode = (HashCode * 7) + _index.GetHashCode();

      return HashCode;
    }

    public override bool Equals(object obj)
    {
      EmuEdge eEdge = obj as EmuEdge;

      //Check for null and compare run-time types.
      if ((eEdge == null))
      {
        return false;
      }

      return (this.Start.Equals(eEdge.Start))
        && (this.End.Equals(eEdge.End))
        && (this.Index == eEdge.Index);
    }

    #endregion


    /// <summary>
    /// Builds a fresh, set edge over cloned copies of both ends with the same index; neighbours and
    /// kick angle are not carried over.
    /// </summary>
    public override Geometry Clone()
    {
        EmuVertex start = this.Start.CloneVertex();
        EmuVertex end = this.End.CloneVertex();
        int i = this.Index;

        return new EmuEdge(start, end, i);
    }

    public override Structs.EmuBoundingBox GetBoundingBox()
    {
      return new Structs.EmuBoundingBox(_ends);
    }

    /// <summary>
    /// Applies the transform to each end vertex in turn; derived values such as the kick angle keep
    /// their old values until recomputed.
    /// </summary>
    public override void Transform(Transform xform)
    {
      foreach (EmuVertex v in _ends)
        v.Transform(xform);
    }
  }
}
