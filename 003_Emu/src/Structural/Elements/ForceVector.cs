/*
 * A load record pairing a force and a moment with a location, its own index, and the index of the
 * model node it acts on, which the force-density solver uses to sum loads per node.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.MatrixStiffness;
using System;

namespace Emu.Structural.Elements
{
  /// <summary>
  /// A force and a moment acting at a location.
  /// </summary>
  public class ForceVector : IIndexable
  {
    EmuPoint _location;
    int _indexInModel;
    EmuVector _force;
    EmuVector _moment;
    int _index;
    bool _local;

    /// <summary>
    /// Without an index the load gets -1 and a default-constructed moment.
    /// </summary>
    public ForceVector(EmuPoint location, EmuVector force)
      : this(-1, location, force)
    { }

    public ForceVector(int index, EmuPoint location, EmuVector force)
      : this(index, location, force, new EmuVector())
    { }

    public ForceVector(int index, EmuPoint location, EmuVector force, EmuVector moment)
    {
      this.Index = index;
      this._location = location;
      this.Force = force;
      this.Moment = moment;
    }
    /// <summary>
    /// No constructor sets this, so it stays 0 until assigned.
    /// </summary>
    public int IndexInModel
    {
      get { return this._indexInModel; }
      set { this._indexInModel = value; }
    }
    public EmuVector Force
    {
      get
      { return this._force; }
      set
      { this._force = value; }
    }
    public EmuVector Moment
    {
      get
      { return this._moment; }
      set
      { this._moment = value; }
    }
    public int Index
    {
      get
      { return this._index; }
      private set
      { this._index = value; }
    }
    public EmuPoint Location
    {
      get
      { return _location; }
    }

    /// <summary>
    /// Component numbers 0 to 2 read Force, and 3 and up read Moment at i − 3; a DofType of value 4
    /// gives the moment's second entry.
    /// </summary>
    public double GetVectorComponent(DofType type)
    {
      int i = (int)type;
      if (i < 3)
      {
        return Force.ToArray()[i];
      }
      else
      {
        return Moment.ToArray()[i - 3];
      }
    }

    public override string ToString()
    {
      return string.Format(g.ax.yb(), Force.ToString(), Moment.ToString(), Location.ToString());
    }

    public bool Local
    {
      get
      {
        return _local;
      }

      set
      {
        _local = value;
      }
    }
  }
}
