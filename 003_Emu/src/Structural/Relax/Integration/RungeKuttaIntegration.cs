/*
 * Advances node positions and rotations by one step with a Runge–Kutta style update on top of the
 * IIntegrator base, which supplies TimeStep and Damping. Each call divides internal plus external
 * load by the node's fictitious mass to get an acceleration, updates the velocity, then derives
 * the displacement from the new velocity. The displacement passes through the node's stability
 * control before it is applied. The rotational path also records the step's increment in NewRot.
 */
using Emu.Geometry.Structs;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Relax.Integration
{
    public class RungeKuttaIntegration : IIntegrator
    {
        public RungeKuttaIntegration(IntegrationProperties prop)
            : base(prop)
        {
        }
        /// <summary>
        /// Uses the node's own rotational DOF set. The overload below integrates any given set
        /// against this node's angular mass.
        /// </summary>
        public override void IntegrateRotationalDofs(RelaxNode6Dof node)
        {
            RotationalDofs rotDof = node.RotDof;
            IntegrateRotationalDofs(rotDof, node);
        }
        public override void IntegrateRotationalDofs(RotationalDofs rotDofs, RelaxNode6Dof node)
        {
            double h = TimeStep;
            double damping = Damping;
            EmuVector k1;
            EmuVector k2;
            EmuVector k3;
            EmuVector k4;
            EmuVector k5;
            double fact = 1;

            EmuVector moment = (rotDofs.InternalMoment + rotDofs.ExternalMoment) / node.MassFictRot;
            rotDofs.AccelerationAngular = new EmuVector(moment.X, moment.Y, moment.Z);

            EmuVector acceleration = rotDofs.AccelerationAngular;

            k1 = rotDofs.VelocityAngular;
            k2 = acceleration;
            // Acceleration is held constant over the step, so the stages reduce to powers of h.
            // The weighted sum times h/6 equals a·(h + h²/2 + h³/6 + h⁴/24), which for h 0.1 and a
            // 1 is about 0.10517.
            k3 = acceleration + (h / 2) * k2;
            k4 = acceleration + (h / 2) * k3;
            k5 = acceleration + h * k4;
            // Damping scales only the previous velocity. With damping 0.9, velocity 1 and a stage
            // term of 0.105, the new velocity is 1.005.
            k1 = k1 * damping + (h / 6) * (k2 + 2 * k3 + 2 * k4 + k5);

            rotDofs.VelocityAngular = k1 * fact;

            // The displacement stages restart from the updated velocity, so the increment is v·(h
            // + h²/2 + h³/6 + h⁴/24) using the new velocity.
            k2 = k1;
            k3 = k1 + (h * k2) / 2.0f;
            k4 = k1 + (h * k3) / 2.0f;
            k5 = k1 + h * k4;
            EmuVector deltaTeta = (h / 6) * (k2 + 2 * k3 + 2 * k4 + k5);


            // Numerical Stability Control
            deltaTeta = node.StabilityControlRotation(deltaTeta);

            rotDofs.NewRot[0] = deltaTeta.X;
            rotDofs.NewRot[1] = deltaTeta.Y;
            rotDofs.NewRot[2] = deltaTeta.Z;

            // NewRot keeps only this step's increment, while CurrentRotation accumulates all of
            // them.
            rotDofs.CurrentRotation = rotDofs.CurrentRotation + deltaTeta;
        }
        public override void IntegrateTranslationalDofs(RelaxNode3Dof node)
        {
            double h = TimeStep;
            double damping = Damping;
            EmuVector k1;
            EmuVector k2;
            EmuVector k3;
            EmuVector k4;
            EmuVector k5;
            EmuPoint newPosition = node.CurrentPosition;
            EmuVector acc = (node.InternalForce + node.ExternalForce) / node.MassFictTrans;
            node.AccelerationTranslational = acc;

            k1 = node.VelocityTranslational;
            k2 = node.AccelerationTranslational;
            k3 = node.AccelerationTranslational + (h / 2) * k2;
            k4 = node.AccelerationTranslational + (h / 2) * k3;
            k5 = node.AccelerationTranslational + h * k4;

            k1 = k1 * damping + (h / 6) * (k2 + 2 * k3 + 2 * k4 + k5);
            node.VelocityTranslational = k1;
            k2 = k1;
            k3 = k1 + (h * k2) / 2.0f;
            k4 = k1 + (h * k3) / 2.0f;
            k5 = k1 + h * k4;
            EmuVector deltaUi = (h / 6) * (k2 + 2 * k3 + 2 * k4 + k5);


            // Numerical Stability Control
            deltaUi = node.StabilityControlTranslation(deltaUi);

            // The position moves by the controlled increment. The velocity stored above is left as
            // computed.
            newPosition += deltaUi;
            node.CurrentPosition = newPosition;
        }
    }
}
