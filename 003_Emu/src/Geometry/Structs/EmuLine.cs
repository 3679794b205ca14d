using System;

namespace Emu.Geometry.Structs
{
  /// <summary>
  /// A straight segment from m_start to m_end. A struct, so array elements and copies are
  /// independent values.
  /// </summary>
  public struct EmuLine
  {
    #region members
    internal EmuPoint m_start, m_end;
    #endregion
    #region create (public constructor)
    public EmuLine(EmuPoint from, EmuPoint to)
    {
      m_start = from;
      m_end = to;
    }

    public EmuLine(double fromX, double fromY, double fromZ, double toX, double toY, double toZ)
    {
      m_start = new EmuPoint(fromX, fromY, fromZ);
      m_end = new EmuPoint(toX, toY, toZ);
    }
    #endregion

    #region properties
    public EmuPoint From
    {
      get { return m_start; }
      set { m_start = value; }
    }

    public EmuPoint To
    {
      get { return m_end; }
      set { m_end = value; }
    }

    public double FromX { get { return m_start.m_x; } set { m_start.m_x = value; } }
    public double FromY { get { return m_start.m_y; } set { m_start.m_y = value; } }
    public double FromZ { get { return m_start.m_z; } set { m_start.m_z = value; } }
    public double ToX { get { return m_end.m_x; } set { m_end.m_x = value; } }
    public double ToY { get { return m_end.m_y; } set { m_end.m_y = value; } }
    public double ToZ { get { return m_end.m_z; } set { m_end.m_z = value; } }

    public double Length
    {
      get { return m_start.DistanceTo(m_end); }
    }

    /// <summary>
    /// To - From, not unitized, so its length is the line length.
    /// </summary>
    public EmuVector Direction
    {
      get { return m_end - m_start; }
    }

    public EmuPoint Mid
    {
      get { return PointAt(0.5); }
    }

    public bool IsValid
    {
      get { return m_start.IsValid && m_end.IsValid; }
    }
    #endregion

    #region methods
    /// <summary>
    /// t is normalised: 0 gives From, 1 gives To; values outside 0..1 lie on the extension.
    /// </summary>
    public EmuPoint PointAt(double t)
    {
      return m_start + t * Direction;
    }

    /// <summary>
    /// Projects p on the line; with limitToFiniteSegment the parameter is clamped to 0..1. A line
    /// of zero length returns From.
    /// </summary>
    public EmuPoint ClosestPoint(EmuPoint p, bool limitToFiniteSegment)
    {
      EmuVector d = Direction;
      double dd = d * d;
      double t = dd > 0.0 ? ((p - m_start) * d) / dd : 0.0;
      if (limitToFiniteSegment)
        t = Math.Max(0.0, Math.Min(1.0, t));
      return PointAt(t);
    }

    public double DistanceTo(EmuPoint p, bool limitToFiniteSegment)
    {
      return ClosestPoint(p, limitToFiniteSegment).DistanceTo(p);
    }

    /// <summary>
    /// Shortest distance between the two finite segments. s (on this line) starts at the closest
    /// approach of the infinite lines (0 when parallel) and is clamped, t (on other) is the clamped
    /// closest parameter for s, then s is recomputed as the clamped closest parameter for t.
    /// </summary>
    public double MinimumDistanceTo(EmuLine other)
    {
      EmuVector u = Direction;
      EmuVector v = other.Direction;
      EmuVector w = m_start - other.m_start;
      double a = u * u, b = u * v, c = v * v, d = u * w, e = v * w;
      double denominator = a * c - b * b;
      double s = denominator > 0.0 ? Math.Max(0.0, Math.Min(1.0, (b * e - c * d) / denominator)) : 0.0;
      double t = c > 0.0 ? Math.Max(0.0, Math.Min(1.0, (b * s + e) / c)) : 0.0;
      s = a > 0.0 ? Math.Max(0.0, Math.Min(1.0, (b * t - d) / a)) : 0.0;
      return PointAt(s).DistanceTo(other.PointAt(t));
    }
    #endregion
  }
}
