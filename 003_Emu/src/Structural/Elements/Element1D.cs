/*
 * Base for two-node line elements: it holds the start and end nodes, a cached length, a local
 * frame at each end, and the edge whose Index becomes the element's index. Constructors and the
 * point setters measure the length and rebuild default frames with CreateDefualtCoords, which
 * takes z from the line vector and picks x perpendicular to a global axis.
 */
using System; using System.Text;

namespace Emu.Structural.Elements
{
  public abstract class Element1D :
          Element, ILineElement<INode>
  {
    #region Private Variables
    /// <summary>
    /// Must be set by the derived constructor before Index is read.
    /// </summary>
    protected Emu.Geometry.Base.EmuEdge _innerEdge;
    protected double _initialLength;
    protected Emu.Geometry.Structs.EmuPlane _cs1;
    protected Emu.Geometry.Structs.EmuPlane _cs2;
    #endregion

    #region Constructors



    protected Element1D(INode node1, INode node2) :
      this(node1, node2, 0)
    { }
    protected Element1D(INode node1, INode node2, int group)
    {
      // Adding the same node twice throws, so an element cannot start and end at one node.
      AddNode(node1);
      AddNode(node2);
      // Length and InitialLength both return this length; moving an end point measures it anew.
      _initialLength = Nodes[0].Location.DistanceTo(Nodes[1].Location);
      _cs1 = CreateDefualtCoords(Nodes[0].Location.Point, LineVector);
      _cs2 = CreateDefualtCoords(Nodes[1].Location.Point, LineVector);
      Group = group;
    }

    /// <summary>
    /// Here both end frames are copies of the given plane, not derived from the line.
    /// </summary>
    protected Element1D(INode node1, INode node2, int group, Emu.Geometry.Structs.EmuPlane plane)
    {
      AddNode(node1);
      AddNode(node2);
      this._initialLength = Nodes[0].Location.DistanceTo(Nodes[1].Location);

      this._cs1 = new Emu.Geometry.Structs.EmuPlane(plane);
      this._cs2 = new Emu.Geometry.Structs.EmuPlane(plane);

      this.Group = group;
    }

    #endregion
    public double InitialLength
    {
      get
      {
        return this._initialLength;
      }
    }

    public Emu.Geometry.Structs.EmuVector LineVector
    {
      get
      {
        INode start = this.Nodes[0];

        return (this.Nodes[1].Location.Point - start.Location.Point);
      }
    }

    public INode Start
    {
      get { return Nodes[0]; }
    }
    public INode End
    {
      get { return Nodes[1]; }
    }

    public override int Index
    {
      get
      { return _innerEdge.Index; }
    }
    public Emu.Geometry.Structs.EmuPoint StartPoint
    {
      get { return this.Start.Location.Point; }
      set
      {
        // Only this element's length and start frame are refreshed; other elements sharing the
        // node keep their cached values.
        this.Start.Location.Point = new Emu.Geometry.Structs.EmuPoint(value);
        this._initialLength = Nodes[0].Location.DistanceTo(Nodes[1].Location);

        this._cs1 = CreateDefualtCoords(Nodes[0].Location.Point, LineVector);
      }
    }
    public Emu.Geometry.Structs.EmuPoint EndPoint
    {
      get { return this.End.Location.Point; }
      set
      {
        this.End.Location.Point = new Emu.Geometry.Structs.EmuPoint(value);
        this._initialLength = Nodes[0].Location.DistanceTo(Nodes[1].Location);

        // The start frame follows the line too, as when the element is built anew.
        this._cs1 = CreateDefualtCoords(Nodes[0].Location.Point, LineVector);
        this._cs2 = CreateDefualtCoords(Nodes[1].Location.Point, LineVector);
      }
    }
    public Emu.Geometry.Structs.EmuPlane CoordStart
    {
      get { return this._cs1; }
      set { this._cs1 = value; }
    }
    public Emu.Geometry.Structs.EmuPlane CoordEnd
    {
      get { return this._cs2; }
      set { this._cs2 = value; }
    }

    public Emu.Geometry.Structs.EmuLine Geometry
    {
      get { return new Emu.Geometry.Structs.EmuLine(StartPoint, EndPoint); }
    }
    public double Length
    {
      get { return this._initialLength; }
    }

    /// <summary>
    /// x is the cross product of (0,0,-1) with z, and y is x × z. For a vertical line such as
    /// (0,0,5) the first product is zero whatever its sign, so (0,-1,0) is used and x lies along
    /// the global X axis.
    /// </summary>
    public static Emu.Geometry.Structs.EmuPlane CreateDefualtCoords(Emu.Geometry.Structs.EmuPoint origin, Emu.Geometry.Structs.EmuVector zVec)
    {
      zVec.Reverse();

      Emu.Geometry.Structs.EmuVector xVec = Emu.Geometry.Structs.EmuVector.CrossProduct(new Emu.Geometry.Structs.EmuVector(0, 0, -1), zVec);

      if (xVec.IsTiny())
        xVec = Emu.Geometry.Structs.EmuVector.CrossProduct(new Emu.Geometry.Structs.EmuVector(0, -1, 0), zVec);

      Emu.Geometry.Structs.EmuVector vecy1 = Emu.Geometry.Structs.EmuVector.CrossProduct(xVec, zVec);

      return new Emu.Geometry.Structs.EmuPlane(origin, xVec, vecy1);
    }


    /// <summary>
    /// For l = 3, a = 0.002 and rho = 500 the weight is 3.
    /// </summary>
    public static double CalcWeight(double l, double a, double rho)
    {
      return l * a * rho;
    }
  }
}
