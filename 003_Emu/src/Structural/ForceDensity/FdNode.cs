using Emu.Structural.Elements;

namespace Emu.Structural.ForceDensity
{
  /// <summary>
  /// Wraps a model node for the force density method; coordinates and index are those of the model
  /// node, only the column in the connectivity matrix is its own.
  /// </summary>
  public class FdNode : IFdNode
  {
    INode _node;

    public FdNode(INode node)
    {
      this._node = node;
    }

    public int ColumnInCMatrix { get; set; }

    public int Index => this._node.Index;

    public double X { get => this._node.X; set => this._node.X = value; }

    public double Y { get => this._node.Y; set => this._node.Y = value; }

    public double Z { get => this._node.Z; set => this._node.Z = value; }

    public double Length => this._node.Length;

    public double GetCoordinate(int axis)
    {
      return this._node.GetCoordinate(axis);
    }
  }
}
