/*
 * Exception whose message gives the X, Y and Z coordinates of the point where no nodal support was
 * found.
 */
using Emu.Geometry.Base;
using System;

namespace Emu.Structural.Exceptions
{
    public class NodalSupportNotFoundException : Exception
    {
        public NodalSupportNotFoundException(ICartesian pt) : base($"The Nodal support was not found at the point X:{pt.X},Y:{pt.Y},Z:{pt.Z}")
        {
        }
    }
}
