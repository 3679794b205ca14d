namespace Emu.Geometry.Structs {
   public partial struct EmuPlane {
   /// <summary>
   /// Rotates the plane about the given axis through the given center.
   /// </summary>
   /// <param name="sinAngle">Sine of the angle.</param>
   /// <param name="cosAngle">Cosine of the angle.</param>
   /// <param name="axis">Axis of rotation.</param>
   /// <param name="centerOfRotation">Center of rotation.</param>
   /// <returns>True if the rotated plane is valid, false otherwise.</returns>
   public bool Rotate(double sinAngle, double cosAngle, EmuVector axis, EmuPoint centerOfRotation) {
      Transform(Emu.Geometry.Transform.Rotation(sinAngle, cosAngle, axis, centerOfRotation));
      return IsValid;
   }
   }
}
