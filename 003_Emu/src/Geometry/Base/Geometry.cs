/*
 * Abstract base shared by mesh elements such as edges and faces: it holds an index and a set flag,
 * and turns mirror, projection, rotation, scale and translation requests into a Transform that
 * each subclass applies to its own points. Subclasses also supply their bounding box and a Clone.
 */
namespace Emu.Geometry.Base
{
  public abstract class Geometry : ITransformable, IIndexable
  {
    protected int _index;
    /// <summary>
    /// True once a subclass holds enough points to be valid, as faces do with three or more
    /// corners; the base class only stores it.
    /// </summary>
    protected bool _isSet;

    public bool IsSet { get { return _isSet; } set { _isSet = value; } }

    public int Index { get { return _index; } set { _index = value; } }

    public abstract Structs.EmuBoundingBox GetBoundingBox();

    public abstract Geometry Clone();
        
    public abstract void Transform(Transform xform);

    public void MirrorAbout(Structs.EmuLine line)
    {
      // The mirror plane passes through the line's midpoint with normal direction × Z, so it is
      // the vertical plane containing the line.
      Structs.EmuVector normal = Structs.EmuVector.CrossProduct(line.Direction, Structs.EmuVector.ZAxis);
      Structs.EmuPlane plane = new Structs.EmuPlane(line.Mid, normal);
      MirrorAbout(plane);
    }

    public virtual void MirrorAbout(Structs.EmuPlane plane)
    {
      // Every helper here ends in the subclass's Transform, which changes the object's own points
      // rather than returning a new object.
      Transform mirror = Emu.Geometry.Transform.Mirror(plane);
      Transform(mirror);
    }

    public virtual void ProjectOn(Structs.EmuPlane plane)
    {
      Transform projection = Emu.Geometry.Transform.PlanarProjection(plane);
      Transform(projection);
    }

    public void Rotate(double angleRadians, Structs.EmuPoint rotationCenter)
    {
      // Rotation about the vertical axis through rotationCenter.
      Rotate(angleRadians, new Structs.EmuVector(0, 0, 1), rotationCenter);
    }

    public virtual void Rotate(double angleRadians, Structs.EmuVector rotationAxis, Structs.EmuPoint rotationCenter)
    {
      Transform rot = Emu.Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter);
      Transform(rot);
    }

    public void Scale(double scaleFactor)
    {
      Scale(Structs.EmuPoint.Origin, scaleFactor);
    }

    public void Scale(Structs.EmuPoint anchor, double scaleFactor)
    {
      // Uniform scaling about anchor, with a plane aligned to world X and Y and the same factor on
      // all three axes.
      Scale(new Structs.EmuPlane(anchor, new Structs.EmuVector(1, 0, 0), new Structs.EmuVector(0, 1, 0)), scaleFactor, scaleFactor, scaleFactor);
    }

    public virtual void Scale(Structs.EmuPlane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
    {
      Transform scaling = Emu.Geometry.Transform.Scale(plane, xScaleFactor, yScaleFactor, zScaleFactor);
      Transform(scaling);
    }

    public void Translate(double x, double y, double z)
    {
      Translate(new Structs.EmuVector(x, y, z));
    }

    public virtual void Translate(Structs.EmuVector translationVector)
    {
      Transform translation = Emu.Geometry.Transform.Translation(translationVector);
      Transform(translation);
    }
  }
}
