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

        /// <summary>
        /// Clamped like the internal force: a slack cable carries no compression.
        /// </summary>
        public override double NormalForce => Math.Max(base.NormalForce, 0);
    }
}
