/*
 * Declares in-place geometric operations that an implementer applies to itself: mirroring,
 * projection, rotation, scaling, translation and a general Transform. Every member returns void,
 * so the only visible result is the changed object.
 */
using Emu.Geometry.Structs;

namespace Emu.Geometry.Base
{
    public interface ITransformable
    {
        void MirrorAbout(EmuLine line);
        void MirrorAbout(EmuPlane plane);

        void ProjectOn(EmuPlane plane);

        /// <summary>
        /// This overload takes a center but no axis, so the axis is left to the implementer.
        /// </summary>
        void Rotate(double angleRadians, EmuPoint rotationCenter);
        void Rotate(double angleRadians, EmuVector rotationAxis, EmuPoint rotationCenter);

        void Scale(double scaleFactor);
        void Scale(EmuPoint anchor, double scaleFactor);
        /// <summary>
        /// This overload takes three separate factors together with a plane, which allows scaling
        /// that is not uniform.
        /// </summary>
        void Scale(EmuPlane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor);

        void Translate(double x, double y, double z);
        void Translate(EmuVector translationVector);

        void Transform(Transform xform);
    }
}
