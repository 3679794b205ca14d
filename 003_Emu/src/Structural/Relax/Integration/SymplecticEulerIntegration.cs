/*
 * Advances nodes by semi-implicit (symplectic) Euler: velocity is updated first from the current
 * acceleration, then the position or rotation moves by the new velocity times TimeStep. Damping
 * multiplies the previous velocity each step, so with no load a factor of 0.9 leaves 0.81 of the
 * velocity after two steps. Translational increments pass through the node's stability control.
 * Rotational increments go straight into NewRot and CurrentRotation.
 */
using Emu.Geometry.Structs;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Relax.Integration
{
    public class SymplecticEulerIntegration : IIntegrator
    {
        public SymplecticEulerIntegration(IntegrationProperties prop)
            : base(prop)
        {
        }
        public override void IntegrateTranslationalDofs(RelaxNode3Dof node)
        {
            EmuVector acc = (node.InternalForce + node.ExternalForce) / node.MassFictTrans;
            node.AccelerationTranslational = acc;
            // Velocity must be updated before the displacement below. Using the old velocity
            // instead would turn this into explicit Euler.
            node.VelocityTranslational = node.VelocityTranslational * Damping + node.AccelerationTranslational * TimeStep;

            // Numerical Stability Control
            EmuVector deltaX = node.VelocityTranslational * TimeStep;
            deltaX = node.StabilityControlTranslation(deltaX);

            node.CurrentPosition = node.CurrentPosition + deltaX;
        }

        public override void IntegrateRotationalDofs(RelaxNode6Dof node)
        {
            RotationalDofs rotDof = node.RotDof;
            IntegrateRotationalDofs(rotDof, node);
        }
        public override void IntegrateRotationalDofs(RotationalDofs rotDof, RelaxNode6Dof node)
        {
            EmuVector acc = (rotDof.InternalMoment + rotDof.ExternalMoment) / node.MassFictRot;
            rotDof.AccelerationAngular = new EmuVector(acc.X, acc.Y, acc.Z);
            rotDof.VelocityAngular = rotDof.VelocityAngular * Damping + rotDof.AccelerationAngular * TimeStep;
            EmuVector deltaTeta = rotDof.VelocityAngular * TimeStep;
            rotDof.NewRot[0] = deltaTeta.X;
            rotDof.NewRot[1] = deltaTeta.Y;
            rotDof.NewRot[2] = deltaTeta.Z;
            // NewRot holds only this step's increment, while CurrentRotation accumulates it.
            rotDof.CurrentRotation = rotDof.CurrentRotation + deltaTeta;
        }
    }
}
