/*
 * Lets a list of EmuPoint be transformed with extension syntax, delegating to
 * Transform.TransformPointCollection.
 */
using Emu.Geometry.Structs;
using System.Collections.Generic;


namespace Emu.Geometry {
  public static class GeometryExtensions {
    public static List<EmuPoint> Transform(this List<EmuPoint> list, Transform xform) {
      return Emu.Geometry.Transform.TransformPointCollection(list, xform); }
  }
}
