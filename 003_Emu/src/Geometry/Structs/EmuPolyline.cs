/*
 * Stores a polyline as an ordered list of EmuLine segments, each joining two consecutive corners,
 * and rebuilds the corner list from the segment start points. A polyline counts as closed when it
 * has at least three segments and the first start equals the last end. Distance and closest-point
 * queries take the best result over the segments, and area and inside tests first require the
 * polyline to be closed and planar.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Geometry.Structs
{
  public class EmuPolyline
  {
    internal List<EmuLine> m_segments;
    internal List<EmuLine> Segments { get { return m_segments; } }
    #region constructors
    public EmuPolyline()
    {
      Initialize();
    }
    
    /// <summary>
    /// n points give n-1 segments; a single point gives an empty polyline.
    /// </summary>
    public EmuPolyline(List<EmuPoint> pts)
    {
      this.Initialize();
      for (int i = 0; i < (pts.Count - 1); i++)
      {
        EmuLine L = new EmuLine(pts[i], pts[i + 1]);
        m_segments.Add(L);
      }
    }

    public EmuPolyline(List<EmuPoint> pts, bool closeLine)
    {
      this.Initialize();
      for (int i = 0; i < (pts.Count - 1); i++)
      {
        EmuLine L = new EmuLine(pts[i], pts[i + 1]);
        m_segments.Add(L);
      }
      // The closing segment joins the last point back to the first.
      if (closeLine)
      {
        EmuLine L = new EmuLine(pts[pts.Count - 1], pts[0]);
        m_segments.Add(L);
      }
    }
    #endregion

    #region methods
    /// <summary>
    /// Needs an already valid polyline, so it cannot add the first segment to an empty one. The new
    /// segment starts at the current last end point.
    /// </summary>
    public bool AddCorner(EmuPoint pt)
    {
      if (!IsValid)
        return false;

      EmuLine Line = new EmuLine(m_segments[m_segments.Count - 1].m_end, pt);
      m_segments.Add(Line);

      return true;
    }

    /// <summary>
    /// Needs at least two segments. Adding the closing one brings the count to three or more, which
    /// IsClosed requires.
    /// </summary>
    public bool ClosePolyline()
    {
      if (!IsClosed)
      {
        if (m_segments.Count < 2)
          return false;
        
        EmuLine Line = new EmuLine(m_segments[m_segments.Count - 1].m_end, m_segments[0].m_start);
        m_segments.Add(Line);
      }

      return true;
    }
    
    /// <summary>
    /// Keeps the segment result nearest to testPoint; on a tie the earlier segment wins because the
    /// comparison is strict.
    /// </summary>
    public EmuPoint ClosestPoint(EmuPoint testPoint)
    {
      if (!IsValid || !testPoint.IsValid)
        return EmuPoint.Unset;

      double MinDistance = double.MaxValue;
      EmuPoint ClosestPoint = new EmuPoint();
      foreach (EmuLine Line in m_segments)
      {
        EmuPoint cPt = Line.ClosestPoint(testPoint, true);
        double d = cPt.DistanceTo(testPoint);
        if (d < MinDistance)
        {
          MinDistance = d;
          ClosestPoint = cPt;
        }
      }

      return ClosestPoint;
    }

    public double DistanceTo(EmuPoint testPoint)
    {
      if (!IsValid || !testPoint.IsValid)
        return double.NaN;
      
      double MinDis = double.MaxValue;
      foreach (EmuLine Line in m_segments)
      {
        double dis = Line.DistanceTo(testPoint, true);
        if (dis < MinDis)
          MinDis = dis;
      }

      return MinDis;
    }

    private void Initialize()
    {
      m_segments = new List<EmuLine>();
    }

    public bool IsPlanar()
    {
      return IsPlanar(Configuration.DoubleZeroTolerance);
    }

    /// <summary>
    /// Fewer than three segments counts as planar. Otherwise a plane is built through the first
    /// three corners and every later corner must lie within tolerance of it.
    /// </summary>
    public bool IsPlanar(double tolerance)
    {
      if (m_segments.Count >= 3)
      {
        List<EmuPoint> pts = this.Corners;
        EmuPlane testPlane = new EmuPlane(pts[0], pts[1], pts[2]);
        for (int i = 3; i < pts.Count; i++)
        {
          if (testPlane.DistanceTo(pts[i]) > tolerance)
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Parity test: a ray of length 1e6 times the first segment's direction is cast from pt. An odd
    /// number of crossings means inside, so one crossing gives true and two give false.
    /// </summary>
    public bool IsPointInside(EmuPoint pt)
    {
      if (!IsClosed || !IsPlanar())
        return false;

      List<double> x1, x2;
      double k = 1e6;
      EmuVector V = m_segments[0].m_end - m_segments[0].m_start;
      EmuLine line = new EmuLine(pt, pt + V * k);
      int nintersect = Intersection.PolyLineLineIntersection(this, line, out x1, out x2);
      if (nintersect % 2 == 0)
        return false;
      return true;
    }

    /// <summary>
    /// Projects the corners and pt onto the given plane, so no planarity check is needed, then runs
    /// the same parity ray test on the projected closed polyline.
    /// </summary>
    public bool IsPointInside(EmuPoint pt, EmuPlane plane)
    {
      if (!IsClosed)
        return false;

      List<EmuPoint> PolyCorners = this.Corners;

      List<double> x1, x2;
      List<EmuPoint> cornersOnPlane = new List<EmuPoint>();
      EmuPoint ptOnPlane = plane.ClosestPoint(pt);
      foreach (EmuPoint i in PolyCorners)
      {
        cornersOnPlane.Add(plane.ClosestPoint(i));
      }
      EmuPolyline polyOnPlane = new EmuPolyline(cornersOnPlane, true);
      double k = 1e6;
      EmuVector V = polyOnPlane.m_segments[0].m_end - polyOnPlane.m_segments[0].m_start;
      EmuLine line = new EmuLine(ptOnPlane, ptOnPlane + V * k);
      int nintersect = Intersection.PolyLineLineIntersection(polyOnPlane, line, out x1, out x2);
      if (nintersect % 2 == 0)
        return false;
      return true;
    }

    /// <summary>
    /// The integer part selects the segment and the fractional part is that segment's local
    /// parameter; for example 2.25 gives segment 2 at 0.25. A parameter at or past the segment
    /// count returns Unset.
    /// </summary>
    public EmuPoint PointAt(double param)
    {
      int index = (int)Math.Floor(param);
      param -= index;
      if (index > (m_segments.Count - 1))
        return EmuPoint.Unset;

      return m_segments[index].PointAt(param);
    }
    #endregion

    #region properties
    /// <summary>
    /// A closed polyline's last end repeats its first start, so only segment starts are listed; an
    /// open one also adds the final end point.
    /// </summary>
    public List<EmuPoint> Corners
    {
      get
      {
        List<EmuPoint> pts = new List<EmuPoint>();

        if (m_segments.Count > 0)
        {
          foreach (EmuLine Line in m_segments)
          {
            pts.Add(Line.m_start);
          }

          if (!IsClosed)
          {
            pts.Add(m_segments[m_segments.Count - 1].m_end);
          }
        }

        return pts;
      }
    }

    public bool IsClosed
    {
      get
      {
        if (m_segments.Count < 3) return false;
        return (m_segments[0].m_start == m_segments[m_segments.Count - 1].m_end);
      }
    }

    public bool IsValid
    {
      get
      {
        if (m_segments.Count < 1)
          return false;

        foreach (EmuLine Line in m_segments)
        {
          if (!Line.IsValid)
            return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Sum of segment lengths; empty gives 0.
    /// </summary>
    public double Length
    {
      get
      {
        return m_segments.Sum(x => x.Length);
      }
    }

    /// <summary>
    /// Returns -1 as a failure marker when the polyline is open or non-planar; an area is never
    /// negative, whichever way the corners run.
    /// </summary>
    public double TryGetArea()
    {
      if (!IsClosed || !IsPlanar())
        return -1;

      List<EmuPoint> corners = this.Corners;
      return Math.Abs(TryGetArea(corners));
    }

    private double SignedArea(double px1, double py1, double px2, double py2)
    {
      return (((px1 * py2) - (px2 * py1)));
    }

    /// <summary>
    /// Shoelace formula on X and Y only, ignoring Z. For the square (0,0),(1,0),(1,1),(0,1) the
    /// terms are 0, 0, 1, 1, summing to 2, and halving gives 1. Fewer than three corners give 0.
    /// </summary>
    private double TryGetArea(IList<EmuPoint> ptLst)
    {
      int n = ptLst.Count;
      if (n < 3)
        return 0;
      double area = SignedArea(ptLst[n - 1].X, ptLst[n - 1].Y, ptLst[0].X, ptLst[0].Y);
      for (int i = 1; i < n; i++)
      {
        area += SignedArea(ptLst[i - 1].X, ptLst[i - 1].Y, ptLst[i].X, ptLst[i].Y);
      }
      return area / 2.0;
    }

    /// <summary>
    /// Passes a copy of the corner list to GeometryUtilities.AreaCentroid.
    /// </summary>
    public EmuPoint GetCentroid()
    {
      List<EmuPoint> listOfPoints = new List<EmuPoint>(Corners);
      return (GeometryUtilities.AreaCentroid(listOfPoints));
    }
    #endregion
  }
}
