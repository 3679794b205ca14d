/*
 * Maps a ProjectionMethod value to a projector. Vertical and custom both become a VectorProjection
 * and differ only in direction, while closest-point becomes a ClosestPointProjection.
 */
using System;
using Emu.Geometry.Structs;

namespace Emu.Structural.Relax.Projection
{
    public static class ProjectionFactory
    {
        public static IProjection CreateProjection(ProjectionMethod method, EmuVector optionalVector)
        {
            switch (method)
            {
                case ProjectionMethod.Vertical:
                    return new VectorProjection(new EmuVector(0,0,1));
                case ProjectionMethod.ClosestPoint:
                    return new ClosestPointProjection();
                // optionalVector is used only in this case; the other cases ignore it.
                case ProjectionMethod.Custom:
                    return new VectorProjection(optionalVector);
                default:
                    // Any other enum value throws, and the message gives its numeric value. The
                    // exception derives from NotImplementedException, so handlers for that type
                    // catch it too.
                    throw new ProjectionMethodNotImplementedException((int)method);
            }
        }
    }
    public class ProjectionMethodNotImplementedException : NotImplementedException
    {
        public ProjectionMethodNotImplementedException(int i) : base(string.Format("The projecttion method No. {0} has not been implemented",i))
        { }
    }
}
