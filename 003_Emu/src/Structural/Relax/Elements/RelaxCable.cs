using System;
using Emu.Structural.Elements;

namespace Emu.Structural.Relax.Elements
{
    public class RelaxCable : RelaxBar
    {
        public RelaxCable(Cable innerCable)
            : base(innerCable)
        {
        }
        /// <summary>
        /// Tension only: shortening is clamped to zero, so a slack cable pushes no force.
        /// </summary>
        public override void CalcInternalForce()
        {
            double deltaLength = CalcDeltaLength();
            deltaLength = Math.Max(deltaLength, 0);
            AxialForce = CalInternalForceVector(deltaLength);
        }
    }
}
